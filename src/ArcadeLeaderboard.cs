/*
 * Keeps an in-memory list of avatar id and score pairs, appending the chosen player's score on
 * RecordScore and writing every entry to PlayerPrefs keyed by avatar id on SaveLeaderboard.
 */
using UnityEngine;
using System.Collections.Generic;

public class ArcadeLeaderboard : Singleton<ArcadeLeaderboard> {

	public List<ArcadeScores> Leaderboard;

	public void SaveLeaderboard()
	{
		foreach(ArcadeScores AS in Leaderboard)
		{
			// Entries sharing an avatar id write the same key, so the last one in the list is what
			// remains stored.
			PlayerPrefs.SetInt(AS.avatar_id, AS.score);
		}
	}

	public void RecordScore(int score)
	{
		int chosenPlayerID = Datastore.Get<int>("chosen_playerID");

		Leaderboard.Add(new ArcadeScores(chosenPlayerID.ToString(),score));
	}

 }

 [System.Serializable]
 public struct ArcadeScores
 {
 	public string avatar_id;
 	public int score;

 	public ArcadeScores(string id, int s)
 	{
 		avatar_id = id;
 		score = s;
 	}
 }
