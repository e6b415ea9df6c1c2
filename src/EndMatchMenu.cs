/*
 * Shows the end-of-match panel with a win or loss title, the avatar, and the clear time. It then
 * uploads that time to the endless best-time leaderboard, downloads entries into the score rows
 * and the best-time text, and finally grows the panel from Origin into place. Awake records the
 * panel's resting scale and position and collapses it onto Origin, which gives TweenIn its target.
 * CoInitialize runs the leaderboard load and then the tween strictly in sequence. Hide returns the
 * panel to Awake's collapsed pose and deactivates it, and both button handlers go through Hide.
 */
using UnityEngine;
using System.Collections;
using System;

public class EndMatchMenu : MonoBehaviour
{
    public const string DEFAULT_TIMESCORE = "--:--.--";
    public const string DEFAULT_RANK = "------";
    /// <summary>
    /// Two-digit minutes and seconds, three-digit milliseconds, so 83,456 ms gives Minutes 1,
    /// Seconds 23, Milliseconds 456 and the text "01:23.456".
    /// </summary>
    public const string TIME_FORMAT = "{0:D2}:{1:D2}.{2:D3}";
    public const string RANK_FORMAT = "{0:D6}";

    const string WIN_TITLE = "Level Cleared!";
    const string LOSE_TITLE = "Game Over";
    const string CLICK_ANIM = "point";
    const string HOVER_ANIM = "point";

    const SteamManager.Leaderboard LEADERBOARD = SteamManager.Leaderboard.BEST_TIME_ENDLESS;
    const float TWEEN_DURATION = 2.0f;

    public GameObject MainMenuButton;
    public GameObject RematchButton;

    public Renderer AvatarIcon;
    public ScoreRow[] ScoreRows;
    public TextMesh BestTimeTM, CurrentTimeTM;
    public TextMesh TitleTM;

    public Transform Origin;
    /// <summary>
    /// m_StartScale and m_StartPosn are the resting pose TweenIn moves toward; m_BestRowPosn lets a
    /// later Initialize restore the best-time row after a loss has moved it.
    /// </summary>
    Vector3 m_StartScale, m_StartPosn, m_BestRowPosn;

    void Awake()
    {
        m_BestRowPosn = BestTimeTM.transform.parent.localPosition;
        m_StartScale = transform.localScale;
        transform.localScale = Vector3.zero;

        m_StartPosn = transform.position;
        transform.position = Origin.position;
    }

    public void Initialize(uint playerID, bool won, int msClear)
    {
        StartCoroutine(CoInitialize(playerID, won, msClear));
    }

    // For resetting back to the main menu after game ends
    public void Hide()
    {
        // The string form of StopCoroutine matches TweenIn because CoInitialize starts it by name;
        // the lines below then restore the collapsed pose from Awake.
        StopCoroutine("TweenIn");
        transform.localScale = Vector3.zero;
        transform.position = Origin.position;
        gameObject.SetActive(false);
    }

    IEnumerator CoInitialize(uint playerID, bool won, int msClear) 
    {
        TitleTM.text = won ? WIN_TITLE : LOSE_TITLE;
        AvatarIcon.material.mainTexture = Resources.Load<Texture2D>(AvatarUtils.GetAvatarIconPath(playerID, won));

        if (won)
        {
            TimeSpan tsClear = new TimeSpan(0, 0, 0, 0, msClear);
            CurrentTimeTM.text = string.Format(TIME_FORMAT, tsClear.Minutes, tsClear.Seconds, tsClear.Milliseconds);
            CurrentTimeTM.transform.parent.gameObject.SetActive(true);
            // Restoring the recorded position undoes any midpoint shift a previous loss applied.
            BestTimeTM.transform.parent.localPosition = m_BestRowPosn;
        }
        else {
            // With no current time on a loss, the best-time row moves from its own place to the
            // midpoint of the two rows to fill the gap.
            CurrentTimeTM.transform.parent.gameObject.SetActive(false);
            BestTimeTM.transform.parent.localPosition = (m_BestRowPosn +
                                                        CurrentTimeTM.transform.parent.localPosition) / 2.0f;
        }
        

        // Yielding on the nested coroutine waits for the whole leaderboard load, including its
        // global retry, before the panel starts tweening in.
        yield return StartCoroutine(LoadLeaderboards(playerID, won, msClear));

        yield return StartCoroutine("TweenIn");
    }

    IEnumerator LoadLeaderboards(uint playerID, bool won, int msClear, bool loadGlobal = false) 
    {
        SteamManager.Instance.FindLeaderboard(SteamManager.Leaderboard.BEST_TIME_ENDLESS);

        yield return new WaitForSeconds(0.1f);

        int attempts = 0;
        if (won)
        {
            int[] details = {(int)playerID};
            // Up to 10 attempts, 0.1 s apart; a true return breaks out with attempts below 10, so
            // the error below fires only when all ten returned false. The details array carries
            // the player ID, which the download reads back as each row's avatar index.
            while (attempts < 10)
            {
                if (SteamManager.Instance.UploadScore(msClear, Steamworks.ELeaderboardUploadScoreMethod.
                                                        k_ELeaderboardUploadScoreMethodKeepBest, details, details.Length))
                {
                    Debug.Log("Uploading score..");
                    break;
                }

                yield return new WaitForSeconds(0.1f);
                attempts++;
            }
            if (attempts == 10){ Debug.LogError("Failed to upload score!"); }
        }

        yield return new WaitForSeconds(0.1f);

        attempts = 0;
        while (attempts < 10)
        {
            // The first pass asks for entries around the user; only the retry from the end of this
            // method asks for plain global entries.
            if (loadGlobal)
            {
                if (SteamManager.Instance.DownloadScores(Steamworks.ELeaderboardDataRequest.
                                                k_ELeaderboardDataRequestGlobal, 0, 3, 1))
                {
                    Debug.Log("Downloading scores..");
                    break;
                }
            }
            else { 
                if (SteamManager.Instance.DownloadScores(Steamworks.ELeaderboardDataRequest.
                                                k_ELeaderboardDataRequestGlobalAroundUser, -1, 1, 1))
                {
                    Debug.Log("Downloading scores..");
                    break;
                }
            }

            yield return new WaitForSeconds(0.15f);
            attempts++;
        }
        if (attempts == 10){ Debug.LogError("Failed to download scores!"); }

        yield return new WaitForSeconds(0.1f);
        attempts = 0;
        // Polls up to 10 times for the entry array; any non-null array ends the loop, even an
        // empty one, and rows beyond the downloaded count are reset with the parameterless
        // Initialize.
        while (attempts < 10)
        {
            if (SteamManager.Instance.DownloadedLeaderboardEntries != null)
            {
                if (SteamManager.Instance.DownloadedLeaderboardEntries.Length > 0) 
                {
                    for (int i=0; i<ScoreRows.Length; i++)
                    {
                        if (i < SteamManager.Instance.DownloadedLeaderboardEntries.Length)
                        {
                            Steamworks.LeaderboardEntry_t entry = SteamManager.Instance.DownloadedLeaderboardEntries[i];
                            int entryPlayerID = SteamManager.Instance.DownloadedLeaderboardEntryDetails[i][0];

                            Debug.Log(entry.m_steamIDUser + ": " + entry.m_nScore + " | " + entry.m_nGlobalRank + 
                                        " | " + entryPlayerID);
                        
                            // Clamping maps any stored detail outside 0..4 to an edge, e.g. 7
                            // becomes 4 and -1 becomes 0, before the cast to uint.
                            ScoreRows[i].Initialize((uint)Mathf.Clamp(entryPlayerID, 0, 4), 
                                                    entry.m_nScore, entry.m_nGlobalRank);
                            // The best-time text copies the row's formatted score only for the
                            // entry belonging to the local Steam user.
                            if (entry.m_steamIDUser == SteamManager.Instance.GetSteamID())
                            {
                                BestTimeTM.text = ScoreRows[i].ScoreTM.text;
                            }
                        }
                        else 
                        {
                            ScoreRows[i].Initialize();
                        }
                    }
                }
                break;
            }

            yield return new WaitForSeconds(0.1f);
            attempts++;
        }
        if (attempts == 10){ Debug.Log("Scores are null!"); }

        // With no entries, the best time falls back to the placeholder, and the first pass
        // recurses once with loadGlobal true; that flag stops further recursion. The same won flag
        // is passed, so a won match runs the upload loop again.
        if (SteamManager.Instance.DownloadedLeaderboardEntries == null || 
            SteamManager.Instance.DownloadedLeaderboardEntries.Length == 0)
        {
            BestTimeTM.text = DEFAULT_TIMESCORE; 
            if (!loadGlobal)
            {
                Debug.Log("No leaderboard entries, retrying with global");
                yield return StartCoroutine(LoadLeaderboards(playerID, won, msClear, true));
            }
        }
    }

    IEnumerator TweenIn()
    {
        float elapsedTime = 0.0f;
        while(elapsedTime < TWEEN_DURATION)
        {
            // Each frame lerps from the current value, not the starting one, with a growing
            // fraction, so the motion eases out; at fraction 0.5 the panel covers half its
            // remaining distance that frame.
            transform.localScale = Vector3.Lerp(transform.localScale, m_StartScale, elapsedTime/TWEEN_DURATION);
            transform.position = Vector3.Lerp(transform.position, m_StartPosn, elapsedTime/TWEEN_DURATION);
            elapsedTime += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// MainMenuPressed and ReplayPressed do the same work: hide the panel, then call
    /// SetMenuState(false).
    /// </summary>
    public void MainMenuPressed() 
    {
        Debug.Log("Main menu pressed.");
        Hide();
        MenuManager.Instance.SetMenuState(false);
    }

    public void ReplayPressed() 
    {
        Debug.Log("Rematch pressed.");
        Hide();
        MenuManager.Instance.SetMenuState(false);
    }

    /// <summary>
    /// The hover handlers only log; CLICK_ANIM and HOVER_ANIM are not read here.
    /// </summary>
    public void MainMenuHover() 
    {
        Debug.Log("Main menu hover.");
    }

    public void ReplayHover() 
    {
        Debug.Log("Rematch hover.");
    }
}
