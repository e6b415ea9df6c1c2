/*
 * Plays a list of instruction clips in order on this object's AudioSource. It starts with the
 * first clip in Awake and moves to the next on each controller trigger press or left mouse click.
 */
using UnityEngine;
using System.Collections.Generic;

public class RobotInstructor : MonoBehaviour {

    public GameObject Controller;
    SteamVR_TrackedObject trackedObj;

    public List<AudioClip> Instructions;
    private AudioSource aSource;

    private int currentClip = 0;

    public float DelayBetweenInstructions = 1f;

    void Awake()
    {
        if(Controller != null)
            trackedObj = Controller.GetComponent<SteamVR_TrackedObject>();
        
        aSource = GetComponent<AudioSource>();
        PlayNextClip();
    }

    void Update()
    {
        if (Controller != null && Controller.activeSelf)
        {
            var device = SteamVR_Controller.Input((int)trackedObj.index);
            if (device.GetPressDown(SteamVR_Controller.ButtonMask.Trigger))
            {
                currentClip++;
                PlayNextClip();
            }
        }

        if (Input.GetMouseButtonDown(0))
        {
            currentClip++;
            PlayNextClip();
        }
    }


    void PlayNextClip()
    {
        // After the last clip the index keeps rising with each press, and nothing more plays.
        if (Instructions == null || currentClip >= Instructions.Count)
            return;

        aSource.clip = Instructions[currentClip];
        aSource.Play();
    }
}
