/*
 * Shows the AudioManager's current track name on a TextMesh, optionally in upper case. The label
 * is refreshed at start and after each previous or next press.
 */
using UnityEngine;

public class MusicPlayerUI : MonoBehaviour
{
    public TextMesh m_TrackNameTxt;

    public bool UseUpperCase = false;

    void Start()
    {
        SetTrackNameUI(Singleton<AudioManager>.I.GetCurrentMusicTrackName());
    }

    public void OnClickPrev()
    {
        // The name is read back after switching, so the label shows the track that just started.
        Singleton<AudioManager>.I.PlayMusicPrev();
        SetTrackNameUI(Singleton<AudioManager>.I.GetCurrentMusicTrackName());
    }

    public void OnClickNext()
    {
        Singleton<AudioManager>.I.PlayMusicNext();
        SetTrackNameUI(Singleton<AudioManager>.I.GetCurrentMusicTrackName());
    }

    public void SetTrackNameUI(string trackName)
    {
        if (UseUpperCase)
        {
            trackName = trackName.ToUpper();
        }
        m_TrackNameTxt.text = trackName;
    }
}
