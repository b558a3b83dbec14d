/*
 * Reads player-skill difficulty settings and passes them to the player-skill manager once the
 * model downloads. For the paid and normal player groups it collects an indexed list of raw
 * difficulty strings and a set of float weights. These are passed along with the enabled flag and
 * the default difficulty. Raw strings are not parsed here.
 */
using System.Globalization;
using Common.Managers;
using Common.Model;
using UnityEngine;

public class PlayerSkillModel : ModelModule
{
    private const string        keyEnabled          = "skill.enabled";
    /// <summary>
    /// These prefixes end with a dot and have a group name, and sometimes an index, appended,
    /// giving keys such as "skill.intervals.paid".
    /// </summary>
    private const string        keyIntervals        = "skill.intervals.";
    private const string        keyDifficulty       = "skill.difficulty.";

    private const string        keyValue            = "skill.value.";

    private const string        paid                = "paid";
    private const string        normal              = "normal";

    public override void FillModelDescription(ModelDescription descriptions)
    {
        descriptions.AddDescription(keyEnabled, false);
        // By default each group has one difficulty interval.
        descriptions.AddDescription(keyIntervals + paid, 1);
        descriptions.AddDescription(keyIntervals + normal, 1);
    }

    public override void OnModelDownloaded()
    {
        string[]    paidDifficulties    = GetDifficultiesRaw(paid);
        string[]    normalDifficulties  = GetDifficultiesRaw(normal);

        Values      paidValues          = GetValues(PlayerType.Paid);
        Values      normalValues        = GetValues(PlayerType.Normal);

        Manager.Get<PlayerSkillManager>().InitDifficulties(IsEnabled(), GetDefaultDifficultyRaw(), normalDifficulties, normalValues, paidDifficulties, paidValues);
    }

    private Values GetValues(PlayerType playerType)
    {
        return new Values {
            boughtMoves = GetValue(playerType, "bought.moves"),
            wonGame     = GetValue(playerType, "won.game"),
            lostGame    = GetValue(playerType, "lost.game"),
            moves       = GetValue(playerType, "moves"),
            streak      = GetValue(playerType, "streak"),
        };
    }

    private string[] GetDifficultiesRaw(string key)
    {
        // For paid with a count of 2, this reads "skill.difficulty.paid.0" and
        // "skill.difficulty.paid.1"; missing entries become empty strings.
        int count       = settings.GetInt(keyIntervals + key);
        // A count of 0 gives an empty array; a negative count makes the array allocation throw.
        string[] ret    = new string[count];

        for(int i = 0; i < count; i++)
        {
            ret[i]      = settings.GetString(keyDifficulty + key + "." + i, string.Empty);
        }

        return ret;
    }

    private string GetDefaultDifficultyRaw()
    {
        return settings.GetString(keyDifficulty + "default", string.Empty);
    }

    public bool IsEnabled()
    {
        return settings.GetBool(keyEnabled);
    }

    public float GetValue(PlayerType playerType, string name)
    {
        // Builds keys like "skill.value.paid.won.game" from the lowercased enum name. It defaults
        // to "0.01" and parses with the invariant culture, so "0.5" reads the same whatever the
        // device locale.
        return float.Parse(settings.GetString(keyValue + playerType.ToString().ToLower() + "." + name, "0.01"), CultureInfo.InvariantCulture);
    }
}
