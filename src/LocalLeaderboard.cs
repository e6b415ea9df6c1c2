/*
 * Keeps endless-mode clear times in PlayerPrefs as a count key plus avatar, score and name keys
 * per position, highest score first. SaveEntry reads the whole list through GetEntries, inserts
 * the new time and rewrites every position and the count.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Endless-mode times kept on this machine in PlayerPrefs, longest run first.
/// </summary>
public static class LocalLeaderboard
{
    private const string COUNT_KEY = "local_leaderboard_count";
    /// <summary>
    /// Entry keys are this prefix, the 0-based position, then "_avatar", "_score" or "_name".
    /// </summary>
    private const string ENTRY_KEY = "local_leaderboard_";

    public class LocalLeaderboardEntry
    {
        public int avatarID;
        public int score;
        public string name;
    }

    /// <summary>
    /// Returns the new entry's 1-based rank; a time equal to a stored one ranks below it.
    /// </summary>
    public static int SaveEntry(string name, int avatarID, int msClear)
    {
        List<LocalLeaderboardEntry> entries = GetEntries();

        int index = 0;
        // Skips every stored score at or above the new one, so ties land after: scores 9000, 5000,
        // 5000 and msClear 5000 give index 3, rank 4.
        while (index < entries.Count && entries[index].score >= msClear)
        {
            index++;
        }

        LocalLeaderboardEntry entry = new LocalLeaderboardEntry();
        entry.avatarID = avatarID;
        entry.score = msClear;
        entry.name = name;
        entries.Insert(index, entry);

        // Every position is rewritten because the insert shifts each later entry down one.
        for (int i = 0; i < entries.Count; i++)
        {
            PlayerPrefs.SetInt(ENTRY_KEY + i + "_avatar", entries[i].avatarID);
            PlayerPrefs.SetInt(ENTRY_KEY + i + "_score", entries[i].score);
            PlayerPrefs.SetString(ENTRY_KEY + i + "_name", entries[i].name);
        }
        PlayerPrefs.SetInt(COUNT_KEY, entries.Count);

        return index + 1;
    }

    public static List<LocalLeaderboardEntry> GetEntries()
    {
        List<LocalLeaderboardEntry> entries = new List<LocalLeaderboardEntry>();
        // With no saved count GetInt returns 0, so nothing saved yet means an empty list.
        int count = PlayerPrefs.GetInt(COUNT_KEY);

        for (int i = 0; i < count; i++)
        {
            LocalLeaderboardEntry entry = new LocalLeaderboardEntry();
            entry.avatarID = PlayerPrefs.GetInt(ENTRY_KEY + i + "_avatar");
            entry.score = PlayerPrefs.GetInt(ENTRY_KEY + i + "_score");
            entry.name = PlayerPrefs.GetString(ENTRY_KEY + i + "_name");
            entries.Add(entry);
        }

        return entries;
    }
}
