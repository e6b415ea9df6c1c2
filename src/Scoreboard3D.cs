/*
 * Shows each side's score by hiding all of that side's digit objects and then activating the one
 * whose index equals the score. A side's star object is shown once that side has won at least one
 * game. Awake starts the display at 0 to 0.
 */
using UnityEngine;
using UnityEngine.UI;



public class Scoreboard3D : MonoBehaviour {

    [SerializeField] GameObject m_GameStars01;
    [SerializeField] GameObject m_GameStars02;
    [SerializeField] GameObject[] m_Score01;
    [SerializeField] GameObject[] m_Score02;
 

    void Awake()
    {
        SetScore(0, 0, 0, 0);
    }

    public void SetScore(int score01, int score02, int games01, int games02)
    {

        foreach (GameObject score in m_Score01)
        {
            score.SetActive(false);
        }
        foreach (GameObject score in m_Score02)
        {
            score.SetActive(false);
        }

        // Scores are used as array indices, so each must lie between 0 and its array's length
        // minus one.
        m_Score01[score01].SetActive(true);
        m_Score02[score02].SetActive(true);

        m_GameStars01.SetActive(games01 >= 1);
        m_GameStars02.SetActive(games02 >= 1);
    }
}
