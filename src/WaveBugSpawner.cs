/*
 * Spawns bugs in waves. Each Spawn call takes the count each WaveElement samples at the current
 * game progress, shuffles the resulting list, and queues its bugs from now onward with random
 * gaps. Update releases every entry that is due, through the base prefab spawn. Awake must run
 * first, since it collects the elements.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(WaveElement))]
public class WaveBugSpawner : BugSpawner {
	public float minSpawnInterval = 1f;
	public float maxSpawnInterval = 1.5f;

	private WaveElement[] waveElements;

	[System.Serializable]
	public class SpawnQueueEntry {
		public Bug prefab;
		public float spawnTime;
		
		public SpawnQueueEntry(Bug prefab, float spawnTime) {
			this.prefab = prefab;
			this.spawnTime = spawnTime;
		}
		
		public Bug Prefab { get { return prefab; } }
	
		public float SpawnTime { get { return spawnTime; } }
	}
	
	private List<SpawnQueueEntry> spawnQueue;
	
	private class SpawnQueueSorter : IComparer<SpawnQueueEntry> {
		public int Compare(SpawnQueueEntry x, SpawnQueueEntry y) {
			if (x.SpawnTime > y.SpawnTime) {
				return 1;
			} else if (x.SpawnTime < y.SpawnTime) {
				return -1;
			} else {
				return 0;
			}
		}
	}
	private SpawnQueueSorter queueSorter;

	protected override void Awake() {
		base.Awake();

		spawnQueue = new List<SpawnQueueEntry>();

		Component[] components = GetComponents(typeof(WaveElement));
		if (components.Length > 0) {
			waveElements = new WaveElement[components.Length];
			for (int i = 0; i < components.Length; i++) {
				waveElements[i] = components[i] as WaveElement;
			}
		}
	}
	
	private void Update() {
		// The loop lets several due bugs spawn in one frame, for example after a long frame.
		while (spawnQueue.Count > 0) {
			SpawnQueueEntry head = spawnQueue[0];
			if (head.SpawnTime > Time.time) {
				break;
			}
			Spawn(head.Prefab);
			spawnQueue.RemoveAt(0);
		}
	}

	private List<Bug> BuildWave() {
		List<Bug> waves = new List<Bug>();
		
		foreach (WaveElement element in waveElements) {
			int count = element.SampleCount(GameDirector.Instance.GameProgress);
			for (int i = 0; i < count; i++) {
				waves.Add(element.prefab);
			}
		}
		
		return Shuffle(waves);
	}
	
	private List<Bug> Shuffle(List<Bug> inputList) {
		// Draws random items out of a copy, leaving the input untouched; every order is equally
		// likely.
		List<Bug> copy = new List<Bug>(inputList);
		List<Bug> shuffled = new List<Bug>();
		while (copy.Count > 0) {
			int i = Random.Range(0, copy.Count);
			shuffled.Add(copy[i]);
			copy.RemoveAt(i);
		}
		return shuffled;
	}
	
	public override void Spawn() {
		List<Bug> wave = BuildWave();
		
		float t = Time.time;
		foreach (Bug bug in wave) {
			spawnQueue.Add(new SpawnQueueEntry(bug, t));
			// The first bug of a wave is due at once; each later one follows the previous by
			// minSpawnInterval to maxSpawnInterval.
			t += Random.Range(minSpawnInterval, maxSpawnInterval);
		}
		
		if (queueSorter == null) {
			// Create this later/here, since it can't be here definition-wise.
			queueSorter = new SpawnQueueSorter();
		}
		// Sorting merges the new wave with leftovers from earlier waves, so Update can stop at the
		// first entry that is not yet due.
		spawnQueue.Sort(queueSorter);
	}
}
