/*
 * Keeps a player skill score in PlayerPrefs, limited to -0.9999 to 0.9999, and uses it to choose a
 * Difficulty. Settings are held per PlayerType, and the player type comes from whether a purchase
 * was ever recorded. Init creates the Normal and Paid entries, and it must run before
 * InitDifficulties fills them from semicolon-separated strings. After each game
 * RecalculateSkillValue moves the score, and GetDifficultySetting returns the first difficulty
 * whose min..max range holds it.
 */
using System.Collections.Generic;
using System.Globalization;
using Common.Managers;
using UnityEngine;

public class SkillSettings
{
    public Values values;
	public Difficulty[] difficulties;
    /// <summary>
    /// Per-booster weights cached by GetBoosterValue.
    /// </summary>
    public Dictionary<string, float> namesToValues = new Dictionary<string, float>();
}

public class PlayerSkillManager : Manager
{
	private const string keyValue = "skill.value";
	private const string keyGamesWon = "skill.games.won";
	private const string keyPlayerEverBought = "player.ever.bought";

	public bool isEnabled = true;
	public Difficulty defaultDifficulty;

	private Dictionary<PlayerType, SkillSettings> skillSettings;
	private bool isDifficultyForced;
	private float difficultyForcedValue;

	/// <summary>
	/// The stored int becomes 1 or 0 and is cast to PlayerType, and the result is used as the
	/// skillSettings key. The first call with no key stored writes 0 and returns Normal.
	/// </summary>
	public PlayerType HasPlayerEverBoughtAnything()
	{
		if (PlayerPrefs.HasKey(keyPlayerEverBought))
			return (PlayerType)(PlayerPrefs.GetInt(keyPlayerEverBought) > 0 ? 1 : 0);
	
		PlayerPrefs.SetInt(keyPlayerEverBought, 0);
		return PlayerType.Normal;
	}

	public float GetBoosterValue(PlayerType playerType, string boosterName)
	{
        if (skillSettings[playerType].namesToValues.ContainsKey(boosterName))
        {
            return skillSettings[playerType].namesToValues[boosterName];
        }
        // The first lookup of a booster asks ModelManager, and later lookups use the cache.
        float value = Get<ModelManager>().skill.GetValue(playerType, boosterName);

        skillSettings[playerType].namesToValues[boosterName] = value;
        return value;
	}

	public override void Init()
	{
		skillSettings = new Dictionary<PlayerType, SkillSettings>(System.Enum.GetNames(typeof(PlayerType)).Length);
        skillSettings[PlayerType.Paid] = new SkillSettings();
        skillSettings[PlayerType.Normal] = new SkillSettings();

        Get<AbstractIAPManager>().onPurchaseSuccesful += OnPurchaseSuccesful;
	}

	void OnPurchaseSuccesful (object sender, AbstractIAPManager.ProductEvent e)
	{
		PlayerPrefs.SetInt(keyPlayerEverBought, 1);
	}

	public void InitDifficulties(bool isEnabled, string defaultDifficultyRaw, string[] normalDifficultiesRaw, Values values, string[] paidDifficultiesRaw, Values paidValues)
	{
		this.isEnabled = isEnabled;
		// The default is parsed first because ParseDifficulties uses it as the fallback for bad
		// entries.
		this.defaultDifficulty = GetDefaultDifficulty(defaultDifficultyRaw);
		var normalDifficulties = ParseDifficulties(normalDifficultiesRaw);
		var paidDifficulties = ParseDifficulties(paidDifficultiesRaw);

        skillSettings[PlayerType.Normal].difficulties = normalDifficulties;
        skillSettings[PlayerType.Normal].values = values;
        skillSettings[PlayerType.Paid].difficulties = paidDifficulties;
        skillSettings[PlayerType.Paid].values = paidValues;
	}

	/// <summary>
	/// Expects exactly six fields, "name;min;max;moves;automatch;bombs", such as
	/// "easy;-1;0;1.2;0;0.5". With any other count the current defaultDifficulty is kept. Floats
	/// are parsed with the invariant culture, so they use '.', and automatch is an int.
	/// </summary>
	private Difficulty GetDefaultDifficulty(string defaultDifficultyRaw)
	{
		var values = defaultDifficultyRaw.Trim().Split(';');
		if(defaultDifficultyRaw.IsNullOrEmpty() || values.Length != 6)
		{
			return defaultDifficulty;
		}

		return new Difficulty
		{
			name = values[0],
			min = float.Parse(values[1], CultureInfo.InvariantCulture),
			max = float.Parse(values[2], CultureInfo.InvariantCulture),
			moves = float.Parse(values[3], CultureInfo.InvariantCulture),
			automatch = int.Parse(values[4]),
			bombs = float.Parse(values[5], CultureInfo.InvariantCulture)
		};
	}

	/// <summary>
	/// The result has the same length as the input, and each malformed entry becomes
	/// defaultDifficulty.
	/// </summary>
	private Difficulty[] ParseDifficulties(string[] difficultiesRaw)
	{
		var difficulties = new Difficulty[difficultiesRaw.Length];

		for (int i = 0; i < difficultiesRaw.Length; ++i)
		{
			var values = difficultiesRaw[i].Trim().Split(';');
			if(difficultiesRaw[i].IsNullOrEmpty() || values.Length != 6)
			{
				difficulties[i] = defaultDifficulty;
				continue;
			}
			difficulties[i] = new Difficulty
			{
				name = values[0],
				min = float.Parse(values[1], CultureInfo.InvariantCulture),
				max = float.Parse(values[2], CultureInfo.InvariantCulture),
				moves = float.Parse(values[3], CultureInfo.InvariantCulture),
				automatch = int.Parse(values[4]),
				bombs = float.Parse(values[5], CultureInfo.InvariantCulture)
			};
		}
		return difficulties;
	}

	public Difficulty GetDifficultySetting()
	{
		if(isEnabled)
		{
			var skill = GetSkillValue();
		
			// A forced value replaces the stored score but does not change it.
			if(isDifficultyForced)
			{
				skill = difficultyForcedValue;
			}

			// Ranges are inclusive and the first match in array order wins, so with overlapping
			// ranges the earlier entry is used. If nothing matches, or the feature is off,
			// defaultDifficulty is returned.
			foreach (var difficulty in skillSettings[HasPlayerEverBoughtAnything()].difficulties)
			{
				if(skill >= difficulty.min && skill <= difficulty.max)
				{
					return difficulty;
				}
			}
		}

		return defaultDifficulty;
	}

	public float GetSkillValue()
	{
		if(!PlayerPrefs.HasKey(keyValue))
		{
			PlayerPrefs.SetFloat(keyValue, 0f);
			return 0f;
		}
		else
		{
			return PlayerPrefs.GetFloat(keyValue);
		}
	}

	/// <summary>
	/// The sum is clamped: 0.95 plus 0.2 is stored as 0.9999.
	/// </summary>
	public void ModifySkillValue(float amount)
	{
		PlayerPrefs.SetFloat(keyValue, Mathf.Clamp(GetSkillValue() + amount, -0.9999f, 0.9999f));
	}

	public int GetGamesWon()
	{
		return Get<MinigameManager>().currentData.winStreak;
	}

	public int GetWinStreak()
	{
		return Get<MinigameManager>().currentData.realWinStreak;
	}

	/// <summary>
	/// The change is wonGame or lostGame, plus boughtMoves times its weight, plus movesLeft times
	/// moves clamped to 0..10 (on a win only), plus the win streak times streak, plus the booster
	/// uses weighted, with that sign flipped on a loss. Example: a win with wonGame 0.1, 3 moves
	/// left at 0.01, a streak of 2 at 0.01 and 2 bombs at 0.05 gives 0.1 + 0.03 + 0.02 + 0.1 =
	/// 0.25.
	/// </summary>
	public void RecalculateSkillValue(PlayerType playerType, bool gameWon, int boughtMoves, int movesLeft, Dictionary<string, int> boostersUsed)
	{
        Values values = skillSettings [playerType].values;
		var victory = gameWon ? values.wonGame : values.lostGame;
		var extraMoves = boughtMoves * values.boughtMoves;
		var movesLeftValue = gameWon ? movesLeft * Mathf.Clamp(values.moves, 0, 10) : 0;
		var winStreakValue = GetWinStreak() * values.streak;

		float boostersValue = 0;
		foreach (var item in boostersUsed)
		{
            var skillValue = GetBoosterValue(playerType, item.Key);

			boostersValue += skillValue * item.Value;
		}
		boostersValue *= gameWon ? 1 : -1;

		ModifySkillValue(victory + extraMoves + movesLeftValue + winStreakValue + boostersValue);
	}

	public void ForceDifficulty(bool enabled, float value)
	{
		isDifficultyForced = enabled;
		difficultyForcedValue = value;
	}
}
