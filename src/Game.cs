/*
 * Persistent bootstrap object that exposes its sibling subsystems through static properties and
 * holds app-wide settings. Awake stores the instance and caches the managers found on the same
 * GameObject, so the static accessors return them only after that Awake has run. Start loads
 * m_levelToLoad when a different level is open. Bool settings are kept in PlayerPrefs as 1 or 0.
 */
using UnityEngine;
using System.Collections;

public class Game : MonoBehaviour {
	public bool m_showFPS;
	public bool m_cheats;

	public int m_levelToLoad = 1;

	private static Game s_instance;
	private static SoundManager soundMgr;
	private static PersistenceManager persistenceMgr;
	private static EventManager eventMgr;
	private static UIManager uiMgr;
	private static DynamicTextManager dynamicTextMgr;
	
	private static DifficultyMode difficulty
		= DifficultyMode.Normal;

	public static SoundManager SoundManager { get { return soundMgr; } }
	public static PersistenceManager Persistence { get { return persistenceMgr; } }
	public static EventManager EventManager { get { return eventMgr; } }
	public static UIManager UI { get { return uiMgr; } }
	public static DynamicTextManager DynamicTextManager { get { return dynamicTextMgr; } }

	public static DifficultyMode Difficulty {
		get { return difficulty; }
		set {
			difficulty = value;
			Debug.Log("GameApp.Difficulty set to " + value);
		}
	}
	
	public static bool ShowFPS {
		// ShowFPS and Cheats go through the instance, so they fail before Awake or after
		// OnApplicationQuit clears it.
		get { return s_instance.m_showFPS; }
		set { s_instance.m_showFPS = value; }
	}
	
	public static bool Cheats {
		get { return s_instance.m_cheats; }
		set { s_instance.m_cheats = value; }
	}
	
	void Awake() {
		s_instance = this;
		
		// Game objects created in the start scene will propogate to other scenes
		DontDestroyOnLoad(gameObject);
		
		// Cache subsystems
		soundMgr = GetComponent<SoundManager>();
		persistenceMgr= GetComponent<PersistenceManager>();
		eventMgr = GetComponent<EventManager>();
		uiMgr = GetComponent<UIManager>();
		dynamicTextMgr = GetComponent<DynamicTextManager>();
	}
	
	// Use this for initialization
	IEnumerator Start() {
		// Keep the debug build able to start in other levels.
		if (m_levelToLoad > 0 && Application.loadedLevel != m_levelToLoad) {
			// Runs only when m_levelToLoad is positive and differs from the loaded level; zero or
			// less keeps the current scene.
			Application.LoadLevel(m_levelToLoad);
		}
		
		yield return null;
	}
	
	public static void SaveBoolSetting(string name, bool val) {
		PlayerPrefs.SetInt("settings." + name, val ? 1 : 0);
	}
	
	public static bool GetBoolSetting(string name, bool defValue) {
		// Any stored value other than 1 reads as false; the default applies only when the key is
		// absent.
		return PlayerPrefs.GetInt("settings." + name, defValue ? 1 : 0) == 1;
	}
	
	private void OnApplicationQuit() {
		s_instance = null;
	}
	
	public enum DifficultyMode {
		Easy,
		Normal,
		Hard
	}
}
