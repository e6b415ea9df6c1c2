/*
 * Shows a ten-row leaderboard in one of three scopes: Global and Friend rows come from Steam
 * through SteamManager, and Local rows from LocalLeaderboard. Awake sets the titles and then
 * LoadEntries builds the rows and starts the load. A Steam load is a coroutine that finds the
 * board, retries the download request, then polls for the entries; Global adds a second pass for
 * the player's own row. The static LOADING flag makes Steam loads wait for each other across all
 * instances, and each instance clears it only if it set it.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Steamworks;
using System.Collections.Generic;

public class Leaderboard : MonoBehaviour
{
	private const int LEVELS = 5;
	private const int ENTRY_COUNT = 10;
	/// <summary>
	/// Row i sits i × -6 units along up from the prefab, so row 3 is 18 units below.
	/// </summary>
	private const float Y_OFFSET = -6.0f;

	public enum Scope
	{
		Global,
		Friend,
		Local,
	}

	/// <summary>
	/// Shared by every instance; a Steam load waits while another instance holds it.
	/// </summary>
	public static bool LOADING = false;
	// Whether this instance is the one that set LOADING.
	private bool m_Loading = false;

	public Scope LeaderboardScope;
	public GameObject RowPrefab;
	public GameObject PersonalRow;
	public GameObject GlobalTitle;
	public GameObject FriendTitle;
	public GameObject LocalTitle;
	
	private int m_Level;
	private LeaderboardRow[] m_Rows = new LeaderboardRow[ENTRY_COUNT];

	void Awake()
	{
		GlobalTitle.SetActive(LeaderboardScope == Scope.Global);
		FriendTitle.SetActive(LeaderboardScope == Scope.Friend);
		LocalTitle.SetActive(LeaderboardScope == Scope.Local);
		// The personal row shows only for Global, the only scope that runs LoadMyScore.
		PersonalRow.transform.parent.gameObject.SetActive(LeaderboardScope == Scope.Global);
		LoadEntries(0);
	}

	// Leaving the scene or hiding the board during a load stops it too, so LOADING is given up.
	void OnDisable()
	{
		if (m_Loading)
		{
			LOADING = m_Loading = false;
		}
	}

	private void LoadEntries(int level)
	{
		for (int i = 0; i < ENTRY_COUNT; i++)
		{
			// Row 0 reuses the prefab itself, so ten rows exist in all.
			GameObject newRow = (i == 0 ? RowPrefab : Instantiate(RowPrefab, RowPrefab.transform.position, RowPrefab.transform.rotation));
			newRow.transform.SetParent(RowPrefab.transform.parent);
			newRow.transform.position += Vector3.up * Y_OFFSET * (float)i;
			m_Rows[i] = newRow.GetComponent<LeaderboardRow>();
		}

		m_Level = level;
		if (LeaderboardScope == Scope.Local)
		{
			LoadLocalLeaderboards();
		}
		else
		{
			StartCoroutine(LoadLeaderboards());
		}
	}

	private SteamManager.Leaderboard GetLeaderboardForLevel(int level)
	{
		return SteamManager.Leaderboard.BEST_TIME_ENDLESS;
	}

	private IEnumerator LoadLeaderboards()
	{
		// Waits frame by frame for another instance's load to finish before claiming the flag.
		while (LOADING)
		{
			yield return null;
		}

		LOADING = m_Loading = true;
		SteamManager.Instance.FindLeaderboard(GetLeaderboardForLevel(m_Level));
		// Short pauses give SteamManager time between finding the board, requesting and reading
		// results.
		yield return new WaitForSeconds(0.1f);

		int attempts = 0;
		// ENTRY_COUNT doubles as the retry limit: up to ten requests, 0.15 s apart.
		while (attempts < ENTRY_COUNT)
		{
			if (SteamManager.Instance.DownloadScores(LeaderboardScope == Scope.Global ? ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobal : ELeaderboardDataRequest.k_ELeaderboardDataRequestFriends, 0, ENTRY_COUNT, 1))
			{
				Debug.Log("Downloading scores..");
				break;
			}
			yield return new WaitForSeconds(0.15f);
			attempts++;
		}

		// attempts reaches the limit only when no request succeeded; polling still follows.
		if (attempts == ENTRY_COUNT)
		{
			Debug.LogError("Failed to download scores!");
		}

		yield return new WaitForSeconds(0.1f);

		attempts = 0;
		while (attempts < ENTRY_COUNT)
		{
			if (SteamManager.Instance.DownloadedLeaderboardEntries != null)
			{
				// An empty result fills no rows but still ends polling.
				if (SteamManager.Instance.DownloadedLeaderboardEntries.Length > 0)
				{
					for (int i = 0; i < m_Rows.Length; i++)
					{
						// With fewer than ten entries, the remaining rows keep what they held.
						if (i < SteamManager.Instance.DownloadedLeaderboardEntries.Length)
						{
							LeaderboardEntry_t entry = SteamManager.Instance.DownloadedLeaderboardEntries[i];
							// The first detail value of each entry is passed to the row as the
							// player id after clamping to 0–4.
							int entryPlayerID = SteamManager.Instance.DownloadedLeaderboardEntryDetails[i][0];

							Debug.Log(entry.m_steamIDUser + ": " + entry.m_nScore + " | " + entry.m_nGlobalRank + " | " + entryPlayerID);
							m_Rows[i].Initialize((uint)Mathf.Clamp(entryPlayerID, 0, 4), entry.m_nScore, SteamManager.Instance.GetUsername(entry.m_steamIDUser), entry.m_nGlobalRank);
						}
					}
				}
				break;
			}
			else
			{
				yield return new WaitForSeconds(0.1f);
				attempts++;
			}
		}

		if (attempts == ENTRY_COUNT)
		{
			Debug.Log("Scores are null!");
		}

		// For Global, LOADING stays held through LoadMyScore, which releases it at its end.
		if (LeaderboardScope == Scope.Global)
		{
			StartCoroutine(LoadMyScore());
		}
		else
		{
			LOADING = m_Loading = false;
		}
	}

	private IEnumerator LoadMyScore()
	{
		SteamManager.Instance.FindLeaderboard(GetLeaderboardForLevel(m_Level));
		yield return new WaitForSeconds(0.1f);

		int attempts = 0;
		while (attempts < ENTRY_COUNT)
		{
			// Range 0 to 0 around the user asks for the user's own entry alone, read from index 0
			// below.
			if (SteamManager.Instance.DownloadScores(ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobalAroundUser, 0, 0, 1))
			{
				Debug.Log("Downloading scores..");
				break;
			}
			yield return new WaitForSeconds(0.15f);
			attempts++;
		}

		if (attempts == ENTRY_COUNT)
		{
			Debug.LogError("Failed to download scores!");
		}

		yield return new WaitForSeconds(0.1f);

		attempts = 0;
		while (attempts < ENTRY_COUNT)
		{
			if (SteamManager.Instance.DownloadedLeaderboardEntries != null)
			{
				if (SteamManager.Instance.DownloadedLeaderboardEntries.Length > 0)
				{
					LeaderboardEntry_t entry = SteamManager.Instance.DownloadedLeaderboardEntries[0];
					int entryPlayerID = SteamManager.Instance.DownloadedLeaderboardEntryDetails[0][0];

					Debug.Log(entry.m_steamIDUser + ": " + entry.m_nScore + " | " + entry.m_nGlobalRank + " | " + entryPlayerID);
					PersonalRow.GetComponent<LeaderboardRow>().Initialize((uint)Mathf.Clamp(entryPlayerID, 0, 4), entry.m_nScore, SteamManager.Instance.GetUsername(entry.m_steamIDUser), entry.m_nGlobalRank);
				}
				break;
			}
			else
			{
				yield return new WaitForSeconds(0.1f);
				attempts++;
			}
		}

		if (attempts == ENTRY_COUNT)
		{
			Debug.Log("Scores are null!");
		}

		LOADING = m_Loading = false;
	}

	/// <summary>
	/// Fills rows at once with rank i+1 and ignores entries past the tenth; LOADING is not
	/// involved.
	/// </summary>
	void LoadLocalLeaderboards()
	{
		List<LocalLeaderboard.LocalLeaderboardEntry> entries = LocalLeaderboard.GetEntries();
		for (int i = 0; i < m_Rows.Length && i < entries.Count; i++)
		{
			m_Rows[i].GetComponent<LeaderboardRow>().Initialize((uint)entries[i].avatarID, entries[i].score, entries[i].name, i+1);
		}
	}

	/// <summary>
	/// Steps the level by levelMod and wraps it into 0–4: from 0 with -1, -1 % 5 is -1 and adding 5
	/// gives 4; from 4 with +1, 5 % 5 gives 0.
	/// </summary>
	public void OnLevelButtonPressed(int levelMod)
	{
		// A load stopped partway gives LOADING up, so later loads do not wait forever.
		StopAllCoroutines();
		if (m_Loading)
		{
			LOADING = m_Loading = false;
		}
		m_Level += levelMod;
		m_Level %= LEVELS;
		if (m_Level < 0)
		{
			m_Level += LEVELS;
		}
		if (LeaderboardScope == Scope.Local)
		{
			LoadLocalLeaderboards();
		}
		else
		{
			StartCoroutine(LoadLeaderboards());
		}
	}
}
