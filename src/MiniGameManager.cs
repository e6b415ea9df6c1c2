/*
 * Runs a catch mini game that switches on and off. StartMiniGame flips between running and
 * stopped. Starting swaps the laser pointer for the paddle and enables the shooters and
 * scoreboard. Stopping destroys every live BallVelocity object. While the game runs, Update counts
 * a timer down, fires one randomly chosen shooter each time it expires, and reloads the timer.
 * Scored and Missed change the shared score and rewrite the label.
 */
using System.Collections;
using UnityEngine;

public class MiniGameManager : MonoBehaviour
{
    public GameObject MiniGameButton;
    public GameObject Paddle;
    public GameObject LaserPointer;

    public BallShooter_MiniGame[] Shooters;

    public TextMesh ScoreTM;

    private int m_Score;

    private bool m_Started = false;

    private int randomCannon;

    private float timer;

    /// <summary>
    /// Seconds between shots. It is also the timer's first value, so the first shot comes one delay
    /// after start.
    /// </summary>
    private float m_DelayBetweenCannons = 1.0f;

    public void StartMiniGame()
    {
        if (!m_Started)
        {
            m_Started = true;
            m_Score = 0;

            timer = m_DelayBetweenCannons;

            //turn on game objs
            Paddle.SetActive(true);
            LaserPointer.SetActive(false);

            float desynch = 0.0f;
            foreach (BallShooter_MiniGame shooter in Shooters)
            {
                shooter.gameObject.SetActive(true);
                shooter.TurnOn(desynch);
            }

            ScoreTM.text = m_Score.ToString();
            ScoreTM.transform.parent.gameObject.SetActive(true);
        }
        else
        {
            m_Started = false;

            //turn off game objs
            Paddle.SetActive(false);
            LaserPointer.SetActive(true);

            foreach (BallShooter_MiniGame shooter in Shooters)
            {
                shooter.gameObject.SetActive(false);
            }

            //destroy running balls
            BallVelocity[] Balls = GameObject.FindObjectsOfType<BallVelocity>();
            foreach (BallVelocity item in Balls)
            {
                Destroy(item.gameObject);
            }
        }
    }

    void Update()
    {
        if (m_Started)
        {
            if (timer > 0)
            {
                timer -= Time.deltaTime;
            }
            else
            {
                // The int overload excludes the upper bound and gives 0 to 3, so Shooters needs at
                // least four entries.
                randomCannon = Random.Range(0, 4);

                StartCoroutine(Shooters[randomCannon].CoFire());


                StartCoroutine(CoDelayBetweenCannons());

                //reset the timer
                timer = m_DelayBetweenCannons;
            }
        }
    }

    public IEnumerator CoDelayBetweenCannons()
    {
        yield return new WaitForSeconds(m_DelayBetweenCannons);
    }


    public void StopMiniGame()
    {

    }

    public void Scored()
    {
        ScoreTM.text = (++m_Score).ToString();
    }
    public void Missed()
    {
        --m_Score;
        // The score never goes below zero: a miss at 0 gives -1, which is clamped back to 0.
        if (m_Score < 0)
            m_Score = 0;
        ScoreTM.text = m_Score.ToString();
    }
}
