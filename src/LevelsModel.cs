/*
 * Reads level settings: move counts per level and a comma-separated list of hard levels that is
 * parsed once the model downloads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Managers;
using Common.Model;
using Common.Utils;
using UnityEngine;

public class LevelsModel : ModelModule
{
    string keyLevelMoves => "level.moves";
    string keyLevelHard => "level.hard";

    string GetLevelMovesKey(string levelName) {
        return string.Format("{0}.{1}", keyLevelMoves, levelName);
    }

    public override void FillModelDescription(ModelDescription descriptions) {
        
    }

    public override void OnModelDownloaded() {
        ParseHardLevels();
    }

    /// <summary>
    /// Null until OnModelDownloaded runs, so IsLevelHard must not be called before then.
    /// </summary>
    HashSet<string> hardLevelSet;

    void ParseHardLevels() {
        hardLevelSet = new HashSet<string>();
        // An empty setting still splits into a single empty string, so the set holds "" and no
        // level names.
        string[] levelStringList = settings.GetString(keyLevelHard, string.Empty).Split(',');
        // Entries are trimmed and upper-cased; "a1, B2" becomes A1 and B2.
        Array.ForEach<string>(levelStringList, (string s) => hardLevelSet.Add(s.Trim().ToUpper()));
    }

    public int GetLevelMoves(string levelName) {
        int moves = 0;
        bool parsed = int.TryParse(settings.GetString(GetLevelMovesKey(levelName), string.Empty), out moves);
        // A missing or non-numeric value gives 0 moves.
        return parsed ? moves : 0;
    }

    public bool IsLevelHard(string levelName) {
        // Upper-casing on both sides makes the match case-insensitive, but the name itself is not
        // trimmed.
        return hardLevelSet.Contains(levelName.ToUpper());
    }
}
