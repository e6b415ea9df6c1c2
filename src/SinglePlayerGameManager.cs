/*
 * Runs a solo round's balls and score through the Singleton base. The first ball spawns four
 * seconds after Awake, the B key spawns one at any time, and AddPoint either scores or just serves
 * again. NewBall destroys the tracked ball before spawning and tracking its replacement.
 */
using UnityEngine;
using System.Collections;

public class SinglePlayerGameManager : Singleton<SinglePlayerGameManager>
{

    public int score = 0;
    public GameObject scoreboard;

    public GameObject ballTest;
    public float ballForce;

    GameObject m_CurrentBall;

    void Awake()
    {
        StartCoroutine("FirstBall");
    }

    IEnumerator FirstBall () {
        yield return new WaitForSeconds(4);
        NewBall();
    }

    void Update()
    {

        if (Input.GetKeyDown(KeyCode.B))
        {
            NewBall();
        }
    }

    IEnumerator ShowScoreboard()
    {
        yield return new WaitForSeconds(1);
        scoreboard.SetActive(true);
        scoreboard.GetComponent<Scoreboard>().SetScore(1, score);
        scoreboard.GetComponent<AudioSource>().Play();

        yield return new WaitForSeconds(scoreboard.GetComponent<Animation>().clip.length);
        scoreboard.SetActive(false);
        NewBall();
    }

    public void AddPoint(int goalNum)
    {
        // Only goal number 1 scores: a second later the scoreboard shows for the length of its
        // animation clip, and then the next ball spawns. Any other number serves a new ball at
        // once.
        if (goalNum == 1)
        {
            score++;
            StartCoroutine("ShowScoreboard");
        }
        else {
            NewBall();
        }
    }

    public void NewBall()
    {
        if (m_CurrentBall != null)
        {
            Destroy(m_CurrentBall);
        }
        m_CurrentBall = Instantiate(ballTest);
        // This is a single call with the default force mode, so ballForce acts for one physics
        // step along the new ball's forward axis.
        m_CurrentBall.GetComponent<Rigidbody>().AddForce(m_CurrentBall.transform.forward * ballForce);
    }
}
