using UnityEngine;

public class HideFromPlayer : MonoBehaviour
{
    public int PlayerID;
    private bool found;

    /// <summary>
    /// Searches every frame until a local NetworkPlayer exists, then stops for good.
    /// </summary>
    void Update()
    {
        if (found == false)
        {
            // Searching all the Network Players in the scene
            foreach (NetworkPlayer player in FindObjectsOfType<NetworkPlayer>())
            {
                if (player.isLocalPlayer) // check if network player is myself
                {
                    if (player.PlayerID != this.PlayerID) // If the PlayerID is not the one I'm looking for
                    {
                        // The layer is changed once and is never restored.
                        gameObject.layer = LayerMask.NameToLayer("Default"); //Hiding
                    }
                    found = true;
                    break;
                }
            }
        }
    }
}
