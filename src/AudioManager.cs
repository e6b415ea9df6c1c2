/*
 * Plays the game's sound through one music AudioSource and a pool of five effect AudioSources, all
 * added to this object in Awake. An effect takes a source from the available list and moves it to
 * the used list. Update returns finished sources every frame, and when none is free the source
 * taken earliest is reused. Music plays by resource path, either looping or once, and a one-off
 * track can hand back to the last looping track. Stepping to the next or previous track, and the
 * track name, work from the number at the end of the playing clip's name.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AudioManager : Singleton<AudioManager>
{
    /// <summary>
    /// Size of the effect pool, so at most this many pooled effects sound at once.
    /// </summary>
    const int SFX_SOURCES = 5;

    AudioSource m_MusicSource;
    AudioClip m_LastLoopingMusic;
    AudioClip[] m_MusicTracks;
    int currentMusicTrackIndex;

    /// <summary>
    /// Every pooled source is in exactly one of these two lists, and GetAvailaleAudioSource and
    /// FreeSources move sources between them.
    /// </summary>
    List<AudioSource> m_SFXSourcesAvailable = new List<AudioSource>();
    List<AudioSource> m_SFXSourcesUsed = new List<AudioSource>();

    protected override void Awake() {
        base.Awake();

        // add music channel
        m_MusicSource = gameObject.AddComponent<AudioSource>();
        m_MusicSource.volume = 0.5f;

        // add sfx channels
        for (int i = 0; i < SFX_SOURCES; i++) {
            m_SFXSourcesAvailable.Add(gameObject.AddComponent<AudioSource>());
        }

        // PlayMusicPrev uses the count of loaded tracks to wrap from the first track to the last,
        // so the tracks are taken to be numbered 1 to N.
        m_MusicTracks = Resources.LoadAll<AudioClip>("Audio/Music/GameTracks/");
        UpdateCurrentMusicTrackIndex();

        print("Loaded " + m_MusicTracks.Length + " music tracks");
    }

    void Update() {
        FreeSources();
    }

    public void PlaySFX(AudioClip _audio) {
        AudioSource source = GetAvailaleAudioSource();

        if (source == null)
            return;

        source.clip = _audio;
        source.Play();
    }

    public void PlaySFX(string resource) {
        PlaySFX(Resources.Load<AudioClip>(resource));
    }

    /// <summary>
    /// Uses a temporary one-shot source at the position, outside the pool, so it takes no pool slot
    /// and StopSFX cannot stop it.
    /// </summary>
    public void PlaySFX3D(AudioClip _audio, Vector3 position) {
        AudioSource.PlayClipAtPoint(_audio, position);
    }

    public void PlaySFX3D(string resource, Vector3 position) {
        PlaySFX3D(Resources.Load<AudioClip>(resource), position);
    }

    public void StopSFX(AudioClip _audio)
    {
        // Stopped sources stay in the used list until the next Update, where FreeSources returns
        // them.
        foreach(AudioSource source in m_SFXSourcesUsed)
        {
            if(source.clip == _audio)
            {
                source.Stop();
            }
        }
    }

    public void PlayMusic(string _path, bool isLoop = true, bool playOldMusic = true) {
        m_MusicSource.clip = Resources.Load<AudioClip>(_path);

        // Only looping tracks are remembered as the music to return to, so a one-off track with
        // playOldMusic false plays once and then leaves silence.
        if (isLoop) {
            m_LastLoopingMusic = m_MusicSource.clip;
        }
        else if (playOldMusic) {
            StartCoroutine(WaitAndPlayOldMusic());
        }

        m_MusicSource.loop = isLoop;
        m_MusicSource.Play();
    }

    public void PlayMusicPrev() 
    {
        UpdateCurrentMusicTrackIndex();

        // If the track below does not load, this wraps to the highest number, taken as the count
        // of loaded tracks. With three tracks and track 1 playing, GameTrack00 is missing, so
        // track 3 plays.
        var prevTrackIndex = (Resources.Load("Audio/Music/GameTracks/GameTrack0" + (currentMusicTrackIndex - 1).ToString()) != null)
                             ? (currentMusicTrackIndex - 1)
                             : m_MusicTracks.Length;

        currentMusicTrackIndex = prevTrackIndex;

        PlayMusic("Audio/Music/GameTracks/GameTrack0" + currentMusicTrackIndex.ToString());
    }

    public void PlayMusicNext() 
    {
        UpdateCurrentMusicTrackIndex();

        // Wraps to track 1 when the next number does not load, e.g. from track 3 of 3 back to 1.
        var nextTrackIndex = (Resources.Load("Audio/Music/GameTracks/GameTrack0" + (currentMusicTrackIndex + 1).ToString()) != null)
                             ? (currentMusicTrackIndex + 1)
                             : 1;

        currentMusicTrackIndex = nextTrackIndex;

        PlayMusic("Audio/Music/GameTracks/GameTrack0" + currentMusicTrackIndex.ToString());
    }

    void UpdateCurrentMusicTrackIndex()
    {
        // The number is read by trimming the characters of "GameTrack" from the front of the clip
        // name, e.g. "GameTrack02" gives 2. When nothing or another clip plays the index is -1, so Next goes to
        // track 0 if it exists, or else to 1.
        int index;
        currentMusicTrackIndex = m_MusicSource.isPlaying && int.TryParse(m_MusicSource.clip.name.TrimStart("GameTrack".ToCharArray()), out index)
                            ? index
                            : -1;
    }

    public string GetCurrentMusicTrackName()
    {
        UpdateCurrentMusicTrackIndex();

        if(currentMusicTrackIndex <= 0)
            return string.Empty;

		switch(currentMusicTrackIndex)
		{
			case 1:
				return "Digital Showdown";
			case 2:
				return "Transistor";
			case 3:
				return "Silicon Sparks";

			default:
				Debug.LogWarning("No track name returned for track " + currentMusicTrackIndex);
				return string.Empty;
		}
    }

    private IEnumerator WaitAndPlayOldMusic() {
        // The clip length is read when the coroutine starts, after PlayMusic has already set the
        // one-off clip, so the wait lasts that clip's length before the looping track resumes.
        yield return new WaitForSeconds(m_MusicSource.clip.length);

        m_MusicSource.clip = m_LastLoopingMusic;
        m_MusicSource.loop = true;
        m_MusicSource.Play();
    }

    private AudioSource GetAvailaleAudioSource() {
        // When no source is free, the used list's first entry, the one taken longest ago, is taken
        // again. Remove then Add moves it to the end, so the next steal takes the following one.
        var sourcesBin = (m_SFXSourcesAvailable.Count > 0) ? m_SFXSourcesAvailable : m_SFXSourcesUsed;

        AudioSource source = sourcesBin[0];
        sourcesBin.Remove(source);
        m_SFXSourcesUsed.Add(source);

        return source;
    }

    private void FreeSources() {
        // Sources are collected first and removed after the loop, because removing from a list
        // while foreach walks it throws.
        List<AudioSource> tempList = new List<AudioSource>();

        foreach (AudioSource source in m_SFXSourcesUsed) {
            if (source.clip == null || source.isPlaying == false) {
                source.clip = null;
                tempList.Add(source);
                m_SFXSourcesAvailable.Add(source);
            }
        }

        foreach (AudioSource source in tempList) {
            m_SFXSourcesUsed.Remove(source);
        }
    }

}
