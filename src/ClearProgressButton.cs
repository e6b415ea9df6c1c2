/*
 * Deletes the saved ArcadeLevel preference when this button is selected.
 */
using UnityEngine;

public class ClearProgressButton : RaycastButtons {
    public override void Selected()
    {
        PlayerPrefs.DeleteKey("ArcadeLevel");
    }
}
