/*
 * Collects the lines of the end-of-round score breakdown and keeps a running total. Each Entry
 * pairs its points with text chunks flagged as highlighted or normal, so the screen can style the
 * numbers.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FinalScoreData {

	public class Entry
	{
		public class TextChunk 
		{
			public bool highlighted;
			public string text;

			public TextChunk(string text, bool highlighted) {
				this.text = text;	
				this.highlighted = highlighted;
			}
		}

		public int points;
		
		public List<TextChunk> chunks = new List<TextChunk>();

		public void AppendHighlighted(string text) {
			chunks.Add(new TextChunk(text, true));
		}

		public void AppendNormal(string text) {
			chunks.Add(new TextChunk(text, false));
		}
	}

	int total = 0;
	List<Entry> entries = new List<Entry>();

	public int Total {
		get { return total; }
	}

	public IEnumerable<Entry> Entries {
		get { return entries; }
	}

	public void Add(Entry e) 
	{
		entries.Add(e);

		// Total is only updated here, so points changed on an entry after Add are not counted.
		total += e.points;
	}
}
