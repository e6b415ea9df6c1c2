/*
 * Spawns balls in one of three ways, checked in this order in SpawnBall. With a Cannon animation
 * it runs an in, shoot and out sequence that fires a ball toward the player's head, but only while
 * the arcade wave or endless game is running. With PaddleShoot it creates a ball held to the
 * paddle by a FixedJoint until the controller trigger releases it, and with AimShot it fires at
 * once. CurrentBallSpawn holds the running cannon coroutine so StopBallSpawn can cancel it.
 */
using UnityEngine;
using System.Collections;

public class SingleBallSpawner : MonoBehaviour {

    const string CANNONANIM_IN = "in";
    const string CANNONANIM_OUT = "out";
    const string CANNONANIM_SHOOT = "shoot";

    /// <summary>
    /// Waits between cannon steps, in seconds: the ball is fired 1.3 s after the in clip starts,
    /// and the out clip starts 0.5 s after that.
    /// </summary>
    const float CANNONANIM_IN_D = 1f;
    const float CANNONANIM_SHOOT_D = 0.3f;
    const float CANNONANIM_OUT_D = 0.5f;

    public bool Endless = false;
    public GameObject BallPrefab;
    public float ballSpeed = 400;
    public bool PaddleShoot = false;
    public bool AimShot = false;
    public float BodyOffset = 30;
    public GameObject PaddleJointPOS;
    public GameObject HeadObj;
    public Animation Cannon;
    public Transform CannonRotate;
    public AudioClip CannonSFX_IN;
    public bool DebugMode = false;
    public Coroutine CurrentBallSpawn;
    private bool DoLookAt = false;
    public bool BallFired = false;

    private GameObject CurrentBall;

    private FixedJoint joint;

    public GameObject Controller;
    private SteamVR_TrackedObject trackedObj;


    void Awake()
    {
        if(Controller != null)
            trackedObj = Controller.GetComponent<SteamVR_TrackedObject>();

        // The assigned head object is replaced by its first child, so it must have one, and all
        // aiming targets that child.
        HeadObj = HeadObj.transform.GetChild(0).gameObject;
    }

    void Update()
    {
        if (Controller != null && Controller.activeSelf && PaddleShoot)
        {
            
            var device = SteamVR_Controller.Input((int)trackedObj.index);
            if (device.GetPressDown(SteamVR_Controller.ButtonMask.Trigger) && joint != null)
            {
                // The joint is removed at once rather than at frame end, so the force below moves
                // a ball no longer held to the paddle. The joint check allows one release per
                // spawned ball.
                GameObject.DestroyImmediate(joint);
                joint = null;

                CurrentBall.GetComponent<Rigidbody>().AddForce(transform.forward * ballSpeed);
            }
        }

        if (Input.GetMouseButtonDown(0) && DebugMode)
        {
            SpawnBall();
        }

        if(DoLookAt)
            SpawnerLookAt();

    }

    public void SpawnBall()
    {
        if(Cannon != null)
        {
            // In arcade mode a shot needs a wave to be playing, and in endless mode a running
            // game; otherwise nothing happens.
            if((!Endless && Singleton<ArcadeMode>.I.PlayingWave) || (Endless && Singleton<ArcadeModeEndless>.I.InGame()))
                CurrentBallSpawn = StartCoroutine(CannonBallSpawning());
        }
        else if (PaddleShoot)
        {
            CurrentBall = Instantiate(BallPrefab, PaddleJointPOS.transform.position, PaddleJointPOS.transform.rotation);
            joint = CurrentBall.AddComponent<FixedJoint>();
            joint.connectedBody = PaddleJointPOS.GetComponent<Rigidbody>();
        }
        else if(AimShot)
        {
            AimShotBall();
        }

    }

    IEnumerator CannonBallSpawning()
    {
        BallFired = false;
        DoLookAt = true;
        SpawnerLookAt();

        Singleton<AudioManager>.I.PlaySFX("Audio/Sfx/DorreZa/CP_SFX_CannonIn");

        // Animation.Play returns a bool, and yielding it only waits one frame.
        yield return Cannon.Play(CANNONANIM_IN);

        yield return new WaitForSeconds(CANNONANIM_IN_D);
        Cannon.Play(CANNONANIM_SHOOT);

        yield return new WaitForSeconds(CANNONANIM_SHOOT_D);

        AimShotBall();

        yield return new WaitForSeconds(CANNONANIM_OUT_D);

        Singleton<AudioManager>.I.PlaySFX("Audio/Sfx/DorreZa/CP_SFX_CannonOut");

        DoLookAt = false;

        yield return Cannon.Play(CANNONANIM_OUT);

        CurrentBallSpawn = null;
    }

    void AimShotBall()
    {
        if(Singleton<AudioManager>.I != null)
            Singleton<AudioManager>.I.PlaySFX("Audio/Sfx/DorreZa/CP_SFX_CannonShoot_01");

        CurrentBall = Instantiate(BallPrefab, transform.position, transform.rotation);
        // The ball takes its start velocity from BallVelocity, ten units along the spawner's
        // forward axis; ballSpeed is used only for the paddle release.
        CurrentBall.GetComponent<BallVelocity>().StartVelocity = transform.forward * 10;

        // BallFired is cleared when a cannon sequence starts and set here once the ball exists.
        BallFired = true;

        if (CurrentBall.GetComponent<Ball>())
        {
            CurrentBall.GetComponent<Ball>().GameBall = true;
        }
    }

    void SpawnerLookAt()
    {
        transform.LookAt(HeadObj.transform);
        if(CannonRotate != null)
        {
            
            CannonRotate.LookAt(HeadObj.transform);
            // After pointing at the head, the cannon part is turned −90° about its own Y axis.
            CannonRotate.rotation *= Quaternion.Euler(0, -90, 0);
        }
    }

    /// <summary>
    /// Cancels a running cannon shot and sends the cannon out unless the out clip is already
    /// playing.
    /// </summary>
    public void StopBallSpawn()
    {
        if(CurrentBallSpawn != null)
        {
            StopCoroutine(CurrentBallSpawn);
            DoLookAt = false;
            if (!Cannon.IsPlaying(CANNONANIM_OUT))
                Cannon.Play(CANNONANIM_OUT);
            
            CurrentBallSpawn = null;
        }
    }


}
