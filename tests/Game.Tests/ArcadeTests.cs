/*
 * Drives the arcade scene with scripted pointer and controller input, then checks level progress,
 * losing, power-up energy costs, pausing, wave loading, avatar choice, the energy bar and ball
 * speed limits. Every test calls World.Start, either directly or through Started, which also plays
 * the start-button script and returns the ArcadeMode. Time moves only through Host.Seconds,
 * Host.Frames and World.Run scripts, so each assertion depends on how much simulated time has
 * passed before it. Results are read from components, PlayerPrefs, Datastore and the lines
 * gathered in Host.Output.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class ArcadeTests
{
    // The arcade scene after the left pointer pressed start (as the avatar picked in the lobby),
    // with the right paddle put on the balls' line or left aside.
    static ArcadeMode Started(bool keep = true, int avatar = 0)
    {
        World.Start();
        // Only a positive avatar is written to chosen_playerID; the default 0 leaves that key as
        // World.Start left it.
        if (avatar > 0) Datastore.Set("chosen_playerID", avatar);
        // Each step starts with its time: the keep step at 3.32 is cancelled by "keep right off"
        // at 3.34, and the final wait at 3.4 ends the run, so callers carry on from that time.
        World.Play("Arcade", "0.4 point left StartButton", "0.5 press left trigger", "0.6 release left trigger",
            "3.32 keep right " + (keep ? "ball" : "off"), "3.34 keep right off", "3.4 wait");
        return Object.FindObjectOfType<ArcadeMode>();
    }

    // The right touchpad pressed where a power-up sits on its menu.
    static void Touchpad(string x, string y)
    {
        // The touch is scripted at the current Time.time so it takes effect now, before the press
        // that picks the power-up; callers read hand.ActivePowerUp only after the 0.2 s that
        // follow.
        World.Run(Time.time + " touch right " + x + " " + y);
        World.Press("right", "touchpad");
        Host.Seconds(0.2f);
    }

    [Fact]
    public void LevelOneIsWonThroughItsWavesAndSaved()
    {
        ArcadeMode mode = Started();
        // Twenty-five seconds from the start are enough to clear every wave of level one, so level
        // 1 is saved, CurrentLevel has moved on to 2 and no wave is current.
        Host.Seconds(25);

        Assert.Equal(1, PlayerPrefs.GetInt("ArcadeLevel"));
        Assert.Equal(2, mode.CurrentLevel);
        Assert.Null(mode.CurrentWave);
        Assert.True(Singleton<ArcadeUIManager>.I.GameOverMenu.activeSelf);
        Assert.Contains("anim WaveCleared: WaveCleared", Host.Output);
        Assert.Contains("audio: play Happy End Music V1 on AudioManager", Host.Output);
    }

    [Fact]
    public void BlocksReachingTheZoneLoseTheLevel()
    {
        ArcadeMode mode = Started(false);
        // With the paddle left aside no ball is returned, so after 42 s the blocks have reached
        // the zone; a negative ball count and no ArcadeLevel key show the loss and that nothing
        // was saved.
        Host.Seconds(42);

        Assert.False(mode.PlayingWave);
        Assert.True(Singleton<ArcadeUIManager>.I.GameOverMenu.activeSelf);
        Assert.True(Singleton<ArcadeScoreManager>.I.CurrentBalls < 0);
        Assert.False(PlayerPrefs.HasKey("ArcadeLevel"));
        Assert.Contains("audio: play Sad End Music V1 on AudioManager", Host.Output);
    }

    [Fact]
    public void PowerUpsSpendEnergyAndTheEmptyBigPaddleSwitchesBack()
    {
        Started();
        HandController hand = Object.FindObjectOfType<PlayerController>().GetRightPaddle();
        EnergyController energy = Singleton<EnergyController>.I;
        Assert.Equal(50, energy.m_CurrentEnergy);

        // On the right touchpad, (0,-1) selects LaserGun; further down, (1,0) selects BigPaddle
        // and (0,1) the rocket launcher.
        Touchpad("0", "-1");
        Assert.Equal(PowerUpTypes.LaserGun, hand.ActivePowerUp.Type);
        World.Press("right", "trigger");
        // The laser shot costs 10, taking the starting 50 to 40.
        Assert.Equal(40, energy.m_CurrentEnergy);
        Assert.NotEmpty(Object.FindObjectsOfType<Laser>());

        // An orb that reaches the paddle gives 20.
        World.Press("right", "grip");
        // The grip press puts the laser away, so no power-up is active when the orb is placed 0.3
        // ahead on z; it is caught within two frames, taking 40 to 60.
        Host.Seconds(0.2f);
        Assert.Null(hand.ActivePowerUp);
        Object.Instantiate(Resources.Load<GameObject>("InGame/Energy_Medium"), hand.transform.position + new Vector3(0, 0, 0.3f), Quaternion.identity);
        Host.Frames(2);
        Assert.Equal(60, energy.m_CurrentEnergy);

        // The BigPaddle drains 5 a second: with 2 left it grows, then runs out and switches back.
        energy.m_CurrentEnergy = 2;
        Touchpad("1", "0");
        Assert.Equal(PowerUpTypes.BigPaddle, hand.ActivePowerUp.Type);
        // At 5 a second, 2 units last 0.4 s, so after 0.6 s the energy has run out: the first
        // default paddle is active again and the big paddle's scale is back to one.
        Host.Seconds(0.6f);
        Assert.Null(hand.ActivePowerUp);
        Assert.True(hand.DefaultPaddles[0].activeSelf);
        Assert.Equal(Vector3.one, hand.BigPaddleObject.transform.localScale);

        // The rocket's template stays hidden beside the loaded one, and a second pull while the fired
        // one flies costs nothing.
        energy.m_CurrentEnergy = 100;
        Touchpad("0", "1");
        RocketLauncher launcher = (RocketLauncher)hand.ActivePowerUp;
        Assert.False(launcher.m_RocketPrototype.activeSelf);
        World.Press("right", "trigger");
        // The rocket leaves 100 at 0; the refill to 100 then shows that the second pull charges
        // nothing.
        Assert.Equal(0, energy.m_CurrentEnergy);
        energy.m_CurrentEnergy = 100;
        World.Press("right", "trigger");
        Assert.Equal(100, energy.m_CurrentEnergy);
    }

    [Fact]
    public void PauseStopsTheBallAndResumesItAfterTheCountdown()
    {
        ArcadeMode mode = Started();
        Host.Seconds(4);
        BallVelocity ball = Object.FindObjectOfType<BallVelocity>();
        // The velocity four seconds in is kept so it can be compared after the resume.
        Vector3 velocity = ball.Velocity;

        World.Press("right", "menu");
        // Half a second after the menu press the wave has stopped, the ball is inactive and a
        // PauseUIHandler exists.
        Host.Seconds(0.5f);
        Assert.False(mode.PlayingWave);
        Assert.False(ball.gameObject.activeSelf);
        Assert.NotNull(Object.FindObjectOfType<PauseUIHandler>());

        Object.FindObjectOfType<PauseUIHandler>().UnPause();
        // After UnPause a countdown runs: at 0.5 s the ball is still hidden, and by 1.1 s it is
        // back with the velocity it had before the pause.
        Host.Seconds(0.5f);
        Assert.False(ball.gameObject.activeSelf);
        Host.Seconds(0.6f);
        Assert.True(mode.PlayingWave);
        Assert.True(ball.gameObject.activeSelf);
        Assert.Equal(velocity, ball.Velocity);
    }

    [Fact]
    public void PauseTakesAControllerThatIsTurnedOnLate()
    {
        World.Start();
        SceneManager.LoadScene("Arcade");
        Host.Frame();
        GameObject right = InputScript.Hand("right").gameObject;
        // The right controller is off while the start script runs and is turned on only
        // afterwards, so the menu press comes from a controller enabled late.
        right.SetActive(false);
        World.Run("0.4 point left StartButton", "0.5 press left trigger", "0.6 release left trigger", "1 wait");
        right.SetActive(true);
        Host.Seconds(3);

        World.Press("right", "menu");
        Host.Seconds(0.5f);
        Assert.True(Singleton<PauseMenuSinglePlayer>.I.isPaused);
    }

    [Fact]
    public void LevelWavesLoadInNameOrderFromTheChosenLevel()
    {
        World.Start();
        Datastore.Set("chosen_level", 2);
        SceneManager.LoadScene("Arcade");
        Host.Frames(2);
        ArcadeMode mode = Object.FindObjectOfType<ArcadeMode>();

        // With chosen_level 2 the waves are 3 and 4 in name order; level 1 gives 1 and 2, and
        // level 9 also gives 1 and 2, with no next level after it.
        Assert.Equal(new[] { 3, 4 }, mode.Waves.ConvertAll(w => w.waveID));
        Assert.True(mode.CheckIfNextLevel());
        mode.CurrentLevel = 1;
        mode.LoadLevelWaves();
        Assert.Equal(new[] { 1, 2 }, mode.Waves.ConvertAll(w => w.waveID));
        mode.CurrentLevel = 9;
        mode.LoadLevelWaves();
        Assert.Equal(new[] { 1, 2 }, mode.Waves.ConvertAll(w => w.waveID));
        Assert.False(mode.CheckIfNextLevel());
    }

    [Fact]
    public void TheAvatarChosenInTheLobbyPicksTheDefaultPaddle()
    {
        Started(avatar: 3);
        // Avatar 3 turns on DefaultPaddles[2], one below the avatar number.
        Assert.True(Object.FindObjectOfType<PlayerController>().GetRightPaddle().DefaultPaddles[2].activeSelf);
    }

    [Fact]
    public void EnergyIsUsedDrainedGainedAndKeptWithinItsBar()
    {
        World.Start();
        SceneManager.LoadScene("Arcade");
        Host.Frame();
        EnergyController energy = Singleton<EnergyController>.I;
        Assert.Equal(50, energy.m_CurrentEnergy);

        energy.Use(30);
        Assert.Equal(20, energy.m_CurrentEnergy);
        // Use(100) with only 20 left spends nothing, so the energy stays at 20 and never goes
        // negative.
        energy.Use(100);
        Assert.Equal(20, energy.m_CurrentEnergy);

        // Stopping the right hand's drain leaves the left hand's running.
        energy.Drain(true, Hand_Vive.LEFT, 10);
        energy.Drain(false, Hand_Vive.RIGHT);
        Host.Seconds(1);
        energy.Drain(false, Hand_Vive.LEFT);
        Assert.Equal(10, energy.m_CurrentEnergy, 1);

        // Four large orbs are gained, and a frame later the bar reads 100, its upper end.
        energy.Gain(Energy.LARGE_ENERGY * 4);
        Host.Frame();
        Assert.Equal(100, energy.m_CurrentEnergy);
    }

    [Theory]
    [InlineData(0, 0, -5, 0, 0, -20)]
    [InlineData(0, 0, 100, 0, 0, 60)]
    [InlineData(30, 0, 1, 30, 0, 20)]
    public void BallSpeedIsHeldBetweenItsLimits(float x, float y, float z, float ex, float ey, float ez)
    {
        // The cases show z held between 20 and 60 in size with its sign kept while x is left
        // alone: -5 becomes -20, 100 becomes 60, and 1 becomes 20 beside an unchanged x of 30.
        World.Start();
        GameObject go = new GameObject("Ball");
        go.AddComponent<Rigidbody>().useGravity = false;
        BallVelocity ball = go.AddComponent<BallVelocity>();
        ball.StartVelocity = new Vector3(x, y, z);
        Host.Frames(2);

        Assert.Equal(ex, ball.Velocity.x, 3);
        Assert.Equal(ey, ball.Velocity.y, 3);
        Assert.Equal(ez, ball.Velocity.z, 3);
    }
}
