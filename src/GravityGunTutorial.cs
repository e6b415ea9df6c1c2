/*
 * Runs a gravity gun tutorial wave. It spawns one idle ball and steps the player through four text
 * prompts as the ball is pulled, brought near the left paddle and moved away again. Update reads
 * the ball's velocity and its distance to the left paddle each frame, sets BallPulled and
 * BallRelease, and starts ShowTextAnim to swap the visible prompt. The wave counts as cleared only
 * when both flags are set and the base wave check also passes. TutorialBall reports paddle hits,
 * which make the ball respawn before it has been pulled.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class GravityGunTutorial : ArcadeWave
{
    private static string PLAY_IN_ANIM = "in";
    private static string PLAY_OUT_ANIM = "out";
    private float BallResetTime = 2f;
    public bool BallPulled;
    public bool BallRelease;
    public Animation Text1;
    public Animation Text2;
    public Animation Text3;
    public Animation Text4;
    /// <summary>
    /// Prompt that was last played in; ShowTextAnim plays it out before bringing in a different
    /// one.
    /// </summary>
    private Animation _curText;
    public BallVelocity IdleBall;
    public GameObject BallPrefab;
    public Text UIText;
    public Transform BallSpawnPOS;
    private Transform Paddle;

    private void Start()
    {
        StartCoroutine(ShowTextAnim(Text1));
        SpawnIdleBall();
        GivePowerUps();
        // SpawnIdleBall has already run at this point, so the speed readout gets the first ball;
        // balls spawned later are not handed to it here.
        UIText = FindObjectOfType<Text>();
        UIText.transform.GetComponent<PrintBallSpeed>().CurrentBall = IdleBall;
        // Both distance checks in Update measure against this left paddle transform.
        Paddle = Singleton<ArcadeMode>.I.m_PC.GetLeftPaddle().transform;
    }

    public void SpawnIdleBall()
    {
        if (BallSpawnPOS == null)
        {
            Debug.LogError("Ball Spawn Transform has not be assigned");
            return;
        }
        var ball = Instantiate(BallPrefab, BallSpawnPOS.position, Quaternion.identity);
        IdleBall = ball.GetComponent<BallVelocity>();
    }

    public override bool Cleared()
    {
        return InstructionsCleared() && base.Cleared();
    }

    public bool InstructionsCleared()
    {
        return BallPulled && BallRelease;
    }

    protected override void Update()
    {
        base.Update();
        // A pull is detected when the ball has both nonzero y and nonzero z velocity; BallPulled
        // keeps the prompt from restarting every frame.
        if (IdleBall != null && IdleBall.Velocity.y != 0)
        {
            if (IdleBall.Velocity.z != 0)
            {
                if (!BallPulled)
                {
                    BallPulled = true;
                    StartCoroutine(ShowTextAnim(Text2));
                }
            }
        }

        // Release is marked on the first frame the pulled ball is within 9 units of the left
        // paddle, e.g. at 8.5 units.
        if(BallPulled && IdleBall != null && Vector3.Distance(IdleBall.transform.position, Paddle.position) < 9 && !BallRelease)
        {
            BallRelease = true;
            StartCoroutine(ShowTextAnim(Text3));
        }

        // This runs every frame while the released ball is more than 9 units away; ShowTextAnim
        // does nothing when asked for the prompt that is already current.
        if (BallPulled && BallRelease && IdleBall != null && Vector3.Distance(IdleBall.transform.position, Paddle.position) > 9)
        {
            StartCoroutine(ShowTextAnim(Text4));
        }


        if (BallPulled && !BallRelease)
        {
            // A pulled ball whose z velocity is exactly 20 before release resets this step: prompt
            // 1 returns and a fresh ball replaces the old one.
            if (IdleBall != null && IdleBall.Velocity.z == 20)
            {
                BallPulled = false;
                StartCoroutine(ShowTextAnim(Text1));
                Destroy(IdleBall.gameObject);
                SpawnIdleBall();
            }
        }

        if(IdleBall == null && !BallPulled && !BallRelease)
        {
            SpawnIdleBall();
        }

        // Before a pull, a ball that touched a paddle is replaced; the prefab must carry
        // TutorialBall for this lookup.
        if(IdleBall != null && !BallPulled && !BallRelease && IdleBall.gameObject.GetComponent<TutorialBall>().PaddleHit)
        {
            Destroy(IdleBall.gameObject);
            SpawnIdleBall();
        }
    }

    /// <summary>
    /// Only a text object that is inactive gets played in and becomes current; after Text4 comes
    /// in, it plays out again after one second.
    /// </summary>
    private IEnumerator ShowTextAnim(Animation currentText)
    {
        //play out the last animation
        if (currentText != _curText)
        {
            if (_curText != null)
            {
                yield return _curText.Play(PLAY_OUT_ANIM);
                _curText.gameObject.SetActive(false);
            }
            //play the next animation
            if (!currentText.gameObject.activeSelf)
            {
                currentText.gameObject.SetActive(true);
                yield return currentText.Play(PLAY_IN_ANIM);
                _curText = currentText;
            }

            if (_curText == Text4)
            {
                yield return new WaitForSeconds(1);
                _curText.Play(PLAY_OUT_ANIM);
            }
        }
    }

    /// <summary>
    /// Each paddle gets the gravity gun through its own coroutine.
    /// </summary>
    private void GivePowerUps()
    {
        StartCoroutine(Singleton<ArcadeMode>.I.m_PC.GetLeftPaddle().SetPowerUpEvent(PowerUpTypes.GravityGun));
        StartCoroutine(Singleton<ArcadeMode>.I.m_PC.GetRightPaddle().SetPowerUpEvent(PowerUpTypes.GravityGun));
    }
}
