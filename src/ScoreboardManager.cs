/*
 * Holds the four score values in one synced struct and shows them on every Scoreboard3D it
 * references. UpdateScores stores new values, marks the object dirty and refreshes the boards
 * locally. On receiving ends, OnDeserialize reads the struct and passes it to ScoresChanged, which
 * stores it and refreshes the boards the same way.
 */
using UnityEngine;
using UnityEngine.Networking;


public class ScoreboardManager : NetworkBehaviour {

    [SerializeField] Scoreboard3D[] m_Scoreboards;
    [SyncVar(hook = "ScoresChanged")] PlayerScores m_Scores;


    public struct PlayerScores
    {
        public int scoreOne;
        public int scoreTwo;
        public int gamesOne;
        public int gamesTwo;
    }

    /// <summary>
    /// Enabling shows whatever values are held, which are all zero until scores are set or
    /// received.
    /// </summary>
    void OnEnable()
    {
        UpdateDisplay();

	}

    public void UpdateScores(int score01, int score02, int games01, int games02)
    {
        PlayerScores scores;
        scores.scoreOne = score01;
        scores.scoreTwo = score02;
        scores.gamesOne = games01;
        scores.gamesTwo = games02;
        m_Scores = scores;
        SetDirtyBit(1u);

        UpdateDisplay();
    }

    void UpdateDisplay()
    {
        foreach (Scoreboard3D scoreboard in m_Scoreboards) {
            scoreboard.SetScore(m_Scores.scoreOne, m_Scores.scoreTwo, m_Scores.gamesOne, m_Scores.gamesTwo);
        }
    }

    /// <summary>
    /// Writes the whole struct whether or not forceAll is set. This matches OnDeserialize, which
    /// reads the whole struct whether or not initialState is set.
    /// </summary>
    public override bool OnSerialize(NetworkWriter writer, bool forceAll)
    {
        Unity.GeneratedNetworkCode._WritePlayerScores_ScoreboardManager(writer, m_Scores);
        return true;
    }

    public override void OnDeserialize(NetworkReader reader, bool initialState)
    {
        ScoresChanged(Unity.GeneratedNetworkCode._ReadPlayerScores_ScoreboardManager(reader));
    }

    void ScoresChanged(PlayerScores newScores)
    {
        m_Scores = newScores;
        UpdateDisplay();

    }
}
