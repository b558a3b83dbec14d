/*
 * Tracks minigame progress and resolves level numbers or names to level designs. Init loads saved
 * progress from PlayerPrefs and builds lookup tables from a level map JSON, preferring a copy in
 * persistent data over the bundled resource. Designs are loaded lazily through LevelAssistant and
 * cached in nameToDesign and indexToDesign. OnSuccess and OnFail update the level and streak
 * counters and save at once. LevelInfo describes one map entry and can render its goals, obstacles
 * and extensions as a CSV row.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Common.Managers;
using Newtonsoft.Json;
using UnityEngine;
using Yurowm.GameCore;

public class MinigameManager : Manager {
	public bool loadLevelsAtStart;

	public bool bagRandomization;

	public const string MINIGAME_SAVE_KEY = "minigame_save_key";

	public MinigameManager.MinigameData currentData;

	/// <summary>
	/// Level numbers above this make GetDesign return null.
	/// </summary>
	public int maxLevelNumber = 202;

	private int randomizableLevels = 140;

	public Dictionary<string, LevelDesign> nameToDesign = new Dictionary<string, LevelDesign> ();

	public Dictionary<int, LevelDesign> indexToDesign = new Dictionary<int, LevelDesign> ();

	public Dictionary<string, string> nameToFile = new Dictionary<string, string> ();

	public Dictionary<int, string> indexToFile = new Dictionary<int, string> ();

	private Dictionary<string, int> nameToIndex = new Dictionary<string, int> ();

	private Dictionary<int, string> indexToName = new Dictionary<int, string> ();

	public override void Init () {
		this.currentData = this.Load ();
		this.LoadLevelMap ();
	}

	/// <summary>
	/// All six tables are replaced, so designs cached from an earlier map are dropped.
	/// </summary>
	public void LoadLevelMap () {
		this.nameToDesign = new Dictionary<string, LevelDesign> ();
		this.indexToDesign = new Dictionary<int, LevelDesign> ();
		this.nameToFile = new Dictionary<string, string> ();
		this.indexToFile = new Dictionary<int, string> ();
		this.nameToIndex = new Dictionary<string, int> ();
		this.indexToName = new Dictionary<int, string> ();
		string json;
		string path = Path.Combine (Application.persistentDataPath, "levelMap");
		if (new FileInfo (path).Exists) {
			json = File.ReadAllText (path);
		} else {
			json = Resources.Load<TextAsset> ("levelMap").text;
		}
		List<MinigameManager.LevelInfo> levelInfos = JsonConvert.DeserializeObject<List<MinigameManager.LevelInfo>> (json);
		// Later entries with the same name or number overwrite earlier ones without error.
		foreach (MinigameManager.LevelInfo info in levelInfos) {
			this.nameToFile[info.levelName] = info.fileName;
			this.indexToFile[info.levelNumber] = info.fileName;
			this.nameToIndex[info.levelName] = info.levelNumber;
			this.indexToName[info.levelNumber] = info.levelName;
		}
	}

	public MinigameManager.MinigameData Load () {
		string json = PlayerPrefs.GetString (MINIGAME_SAVE_KEY, string.Empty);
		if (string.IsNullOrEmpty (json)) {
			// With nothing saved, play starts at level 1 with both streaks at zero.
			return new MinigameManager.MinigameData (1);
		}
		return JsonConvert.DeserializeObject<MinigameManager.MinigameData> (json);
	}

	public void Save () {
		string json = JsonConvert.SerializeObject (this.currentData);
		PlayerPrefs.SetString (MINIGAME_SAVE_KEY, json);
	}

	public void OnFail () {
		// winStreak is a plain counter that can go negative. realWinStreak instead resets: a
		// positive streak drops to 0 on a fail, and a zero or losing streak goes one lower, so 3
		// becomes 0 and then -1.
		this.currentData.winStreak--;
		this.currentData.realWinStreak = ((this.currentData.realWinStreak > 0) ? 0 : (this.currentData.realWinStreak - 1));
		this.Save ();
	}

	public void OnSuccess () {
		this.currentData.currentLevel++;
		this.currentData.winStreak++;
		// Mirrors OnFail: a losing streak such as -2 resets to 0, otherwise the streak rises by
		// one.
		this.currentData.realWinStreak = ((this.currentData.realWinStreak < 0) ? 0 : (this.currentData.realWinStreak + 1));
		this.Save ();
	}

	public LevelDesign GetDesignAt (int number) {
		// Sets the shared ChipBag flag from bagRandomization on every lookup, whether the design
		// is cached or not.
		ChipBag.active = this.bagRandomization;
		if (this.indexToDesign.ContainsKey (number)) {
			return this.indexToDesign[number];
		}
		return this.LoadByIndex (number);
	}

	public LevelDesign LoadByName (string name) {
		if (!this.nameToIndex.ContainsKey (name)) {
			return null;
		}
		return this.LoadByIndex (this.nameToIndex[name]);
	}

	public bool IsToHigh (int levelNumber) {
		return levelNumber > this.maxLevelNumber;
	}

	/// <summary>
	/// Caches the design under the name the design itself reports, which need not match the map's
	/// levelName, and under the number. Numbers missing from the map return null.
	/// </summary>
	public LevelDesign LoadByIndex (int number) {
		if (this.indexToFile.ContainsKey (number)) {
			LevelDesign designFromResources = MonoBehaviourAssistant<LevelAssistant>.main.LoadDesignFromResources (this.indexToFile[number]);
			this.nameToDesign[designFromResources.name] = designFromResources;
			this.indexToDesign[number] = designFromResources;
			return designFromResources;
		}
		return null;
	}

	public LevelDesign GetDesign () {
		int levelNumberToShow = this.GetLevelNumberToShow ();
		if (this.IsToHigh (levelNumberToShow)) {
			return null;
		}
		return this.GetDesignAt (this.GetLevelNumberToShow ());
	}

	public LevelDesign GetDesignWithName (string name) {
		if (this.nameToDesign.ContainsKey (name)) {
			return this.nameToDesign[name];
		}
		return this.LoadByName (name);
	}

	public int GetLevelNumberToShow () {
		return this.currentData.currentLevel;
	}

	public class MinigameData {
		public MinigameData () {
		}

		public MinigameData (int currentLevel) {
			this.currentLevel = currentLevel;
		}

		public int currentLevel;

		public int winStreak;

		public int realWinStreak;
	}

	public class LevelInfo {
		public string levelName;

		public int levelNumber;

		public string fileName;

		public HashSet<string> goals;

		public HashSet<string> extensions;

		public HashSet<string> obstacles;

		/// <summary>
		/// Excluded from serialization; lists names left out of every column of ToCSV.
		/// </summary>
		[NonSerialized]
		public List<string> filterNames = new List<string> {
			"SimpleChip",
			"Generator",
			"Dialogue",
			"Cake",
			"GeneratorExtended",
			"IngredientHolder"
		};

		public LevelInfo (string levelName, int levelNumber, string fileName) {
			this.levelName = levelName;
			this.levelNumber = levelNumber;
			this.fileName = fileName;
			this.goals = new HashSet<string> ();
			this.obstacles = new HashSet<string> ();
			this.extensions = new HashSet<string> ();
		}

		/// <summary>
		/// Builds number,name,goals,obstacles,extensions, with each set sorted and joined by |
		/// after dropping names in filterNames. The trailing | is trimmed only when something was
		/// written. For example, level 7 with goals {Cake, Ice} and no obstacles or extensions
		/// gives 7,Name,Ice,,
		/// </summary>
		public string ToCSV () {
			System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder ();
			stringBuilder.Append (this.levelNumber);
			stringBuilder.Append (",");
			stringBuilder.Append (this.levelName);
			stringBuilder.Append (",");
			List<string> goalNames = new List<string> (this.goals);
			goalNames.Sort ();
			bool anyWritten = false;
			foreach (string goal in goalNames) {
				if (!this.filterNames.Contains (goal)) {
					stringBuilder.Append (goal);
					stringBuilder.Append ("|");
					anyWritten = true;
				}
			}
			if (anyWritten) {
				stringBuilder.Length--;
			}
			stringBuilder.Append (",");
			List<string> obstacleNames = new List<string> (this.obstacles);
			obstacleNames.Sort ();
			anyWritten = false;
			foreach (string obstacle in obstacleNames) {
				if (!this.filterNames.Contains (obstacle)) {
					stringBuilder.Append (obstacle);
					stringBuilder.Append ("|");
					anyWritten = true;
				}
			}
			if (anyWritten) {
				stringBuilder.Length--;
			}
			stringBuilder.Append (",");
			List<string> extensionNames = new List<string> (this.extensions);
			extensionNames.Sort ();
			anyWritten = false;
			foreach (string extension in extensionNames) {
				if (!this.filterNames.Contains (extension)) {
					stringBuilder.Append (extension);
					stringBuilder.Append ("|");
					anyWritten = true;
				}
			}
			if (anyWritten) {
				stringBuilder.Length--;
			}
			return stringBuilder.ToString ();
		}
	}
}
