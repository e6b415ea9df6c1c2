/*
 * Writes two integer scores into two UI Text fields as decimal strings.
 */
using UnityEngine;
using UnityEngine.UI;

public class Scoreboard : MonoBehaviour {

    [SerializeField] Text m_Score01;
    [SerializeField] Text m_Score02;

    public void SetScore(int score01, int score02)
    {
        m_Score01.text = score01.ToString();
        m_Score02.text = score02.ToString();
    }

}
