/*
 * Drives the Lobby scene through simulated clicks, headset typing, key presses and frame steps. It
 * checks the results in saved prefs, Datastore values, logged canvas output, the audio sources and
 * the active scene. Each test starts from StartLobby, so its world holds a saved name and a chosen
 * arcade level. Together the tests cover player setup, level unlocking, the music player, pooled
 * button sounds, and GameManager scene handling.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class LobbyTests
{
    // The lobby with a saved name, so LobbyMenu starts behind the Steam check.
    static void StartLobby(int arcadeLevel = 0)
    {
        World.Start();
        PlayerPrefs.SetString("player_name", "Ann");
        PlayerPrefs.SetInt("ArcadeLevel", arcadeLevel);
        SceneManager.LoadScene("Lobby");
        // Two frames pass after loading so the Lobby can start before any click.
        Host.Frames(2);
    }

    [Fact]
    public void NameAvatarAndSinglePlayerLoadTheChosenScene()
    {
        StartLobby();
        Assert.Equal("Ann", Object.FindObjectOfType<LobbyMenu>().NameField.text);

        World.Click("NameButton");
        // The trailing newline ends the typing; the saved name excludes it.
        SteamVR.instance.overlay.Type("Bartholomew-\n");
        World.Click("Singleplayer");
        // Avatar2 is picked, then Back, then Avatar3, so only the last pick is kept and
        // chosen_playerID is 3.
        World.Click("Avatar2", 110);
        World.Click("Back", 30);
        World.Click("Avatar3", 110);
        World.Click("Ready", 30);

        Assert.Equal("Bartholomew-", PlayerPrefs.GetString("player_name"));
        Assert.Equal(3, Datastore.Get<int>("chosen_playerID"));
        Assert.Contains("canvas shown: AvatarName3", Host.Output);
        Assert.Equal("Endless", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void LevelsOpenUpToTheSavedLevelAndNoSavedNameQuitsAtTheSteamCheck()
    {
        StartLobby(1);
        World.Click("Training");
        LevelButton[] levels = Object.FindObjectOfType<LobbyMenu>().LevelButtons;
        // With ArcadeLevel 1 saved, two of the five level buttons are enabled: Level1 and Level2.
        Assert.Equal(new[] { true, true, false, false, false }, System.Array.ConvertAll(levels, l => l.EnabledState.activeSelf));

        // A locked level stores no chosen_level and stays in the Lobby. An open level stores its
        // number and loads Arcade.
        World.Click("Level3", 130);
        Assert.False(Datastore.Has("chosen_level"));
        Assert.Equal("Lobby", SceneManager.GetActiveScene().name);
        World.Click("Level2", 130);
        Assert.Equal(2, Datastore.Get<int>("chosen_level"));
        Assert.Equal("Arcade", SceneManager.GetActiveScene().name);

        // The world is restarted without a saved player_name, so the first frame of the Lobby
        // requests quit.
        World.Start();
        SceneManager.LoadScene("Lobby");
        Host.Frame();
        Assert.True(Host.QuitRequested);
    }

    [Fact]
    public void MusicPlayerStepsThroughTheGameTracksAndWraps()
    {
        StartLobby();
        TextMesh name = Object.FindObjectOfType<MusicPlayerUI>().m_TrackNameTxt;
        World.Click("MusicNext");
        World.Click("MusicNext");
        World.Click("MusicNext");
        // Silicon Sparks is reached after the third Next; one more Next wraps to Digital Showdown,
        // and Prev wraps back.
        Assert.Equal("Silicon Sparks", name.text);
        World.Click("MusicNext");
        Assert.Equal("Digital Showdown", name.text);
        World.Click("MusicPrev");
        Assert.Equal("Silicon Sparks", name.text);
    }

    [Fact]
    public void UnderAMenuTrackOrEndTuneNextAndPrevStartTheFirstAndLastGameTrack()
    {
        StartLobby();
        MusicPlayerUI player = Object.FindObjectOfType<MusicPlayerUI>();
        AudioManager.I.PlayMusic("Audio/Music/MenuTrack01");
        // Under a menu track, Next starts the first game track. The one-shot end tune reports an
        // empty track name, so Prev then starts the last game track.
        player.OnClickNext();
        Assert.Equal("Digital Showdown", player.m_TrackNameTxt.text);
        AudioManager.I.PlayMusic("Audio/Music/Happy End Music V1", false);
        Assert.Equal(string.Empty, AudioManager.I.GetCurrentMusicTrackName());
        player.OnClickPrev();
        Assert.Equal("Silicon Sparks", player.m_TrackNameTxt.text);
    }

    [Fact]
    public void ButtonSoundsShareFivePooledSourcesAndAOneShotTrackFallsBackToTheLastLoop()
    {
        StartLobby();
        // Five hover sounds fill the pool; the click's sound takes over the oldest source.
        foreach (string button in new[] { "Singleplayer", "Multiplayer", "Training", "MusicPrev" })
        {
            InputScript.Hand("right").LookAt(World.Named(button).transform.position);
            Host.Frame();
        }
        World.Click("MusicNext");
        AudioManager audio = AudioManager.I;
        AudioSource[] sources = audio.GetComponents<AudioSource>();
        string hover = "CP_SFX_BlockHit_C_01";
        // Source 0 plays music and the five after it form the SFX pool. The click sound replaced
        // the oldest hover, in slot 1.
        Assert.Equal(new[] { "CP_SFX_PaddleInit_02", hover, hover, hover, hover }, System.Array.ConvertAll(sources[1..], s => s.clip?.name));
        // Stopping the hover clip stops every source holding it, leaving only the click playing.
        audio.StopSFX(sources[2].clip);
        Assert.Equal(new[] { true, false, false, false, false }, System.Array.ConvertAll(sources[1..], s => s.isPlaying));

        audio.PlayMusic("Audio/Music/GameTracks/GameTrack02");
        audio.PlayMusic("Audio/Music/Happy End Music V1", false);
        // After 2.1 seconds the one-shot has ended, and GameTrack02 loops again on source 0.
        Host.Seconds(2.1f);
        Assert.True(sources[0].isPlaying && sources[0].loop);
        Assert.Equal("GameTrack02", sources[0].clip.name);
    }

    [Fact]
    public void GameManagerStartsGameModesShowsTheHeadsetMessageAndReloadsScenes()
    {
        StartLobby();
        GameManager gm = GameManager.I;
        World.Click("StartSingleGame");
        // The single-player game is created as a child of the GameManager.
        Assert.Equal(gm.transform, Object.FindObjectOfType<SinglePlayerGame>().transform.parent);
        World.Click("ShowHMDMessage");
        World.Click("HideHMDMessage");
        World.Click("ShowHMDMessage");
        Assert.Equal(new[] { "canvas shown: RemoveHMDMessage(Clone)", "canvas hidden: RemoveHMDMessage(Clone)", "canvas shown: RemoveHMDMessage(Clone)" },
            Host.Output.FindAll(l => l.Contains("RemoveHMDMessage")));

        // Each key is held for one frame: F2 loads build index 1 and F1 loads index 0, and the
        // same GameManager survives both loads as the only one.
        Host.SetKey(KeyCode.F2, true);
        Host.Frame();
        Host.SetKey(KeyCode.F2, false);
        Host.Frame();
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Host.SetKey(KeyCode.F1, true);
        Host.Frame();
        Host.SetKey(KeyCode.F1, false);
        Host.Frame();
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        Assert.Same(gm, GameManager.I);
        Assert.Single(Object.FindObjectsOfType<GameManager>());

        World.Start();
        // A GameManager built with isNetworkedGame true creates a MultiplayerGame under itself
        // instead.
        Host.Build(() => Host.Set(new GameObject("GameManager").AddComponent<GameManager>(), "isNetworkedGame", true));
        Host.Frame();
        Assert.Equal(GameManager.I.transform, Object.FindObjectOfType<MultiplayerGame>().transform.parent);
    }
}
