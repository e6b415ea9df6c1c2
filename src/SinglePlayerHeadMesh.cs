/*
 * Shows the chosen character's head the first time SpectatorGUI reports a camera switch. OnEnable
 * reads a 1-based character id from Datastore, defaulting to 1, so id 2 activates
 * CharacterHeads[1]. HeadSet makes later switches do nothing.
 */
using UnityEngine;
using System.Collections.Generic;

public class SinglePlayerHeadMesh : MonoBehaviour {

    public List<GameObject> CharacterHeads;
    int characterSelected = 1;
    bool HeadSet = false;

    void OnEnable()
    {
        SpectatorGUI.cameraSwitched += UpdateHead;
        if (Datastore.Has("chosen_playerID"))
        {
            characterSelected = Datastore.Get<int>("chosen_playerID");
        }
    }

    void OnDisable()
    {
        SpectatorGUI.cameraSwitched -= UpdateHead;
    }

    void UpdateHead()
    {
            if (HeadSet) return;
                CharacterHeads[characterSelected - 1].SetActive(true);
            HeadSet = true;
    }
}
