/*
 * Gives the owned PlayerController the local player's controller id when this client's player
 * starts. Each frame, on the local player only, it updates its character's transform.
 */
using UnityEngine;
using UnityEngine.Networking;

public class PlayerNetworkBehaviour : NetworkBehaviour
{
	[SerializeField]
	private PlayerController m_PlayerController;


    public override void OnStartLocalPlayer()
    {
        m_PlayerController.PlayerNum = playerControllerId;
        print("OnStartLocalPlayer called");

    }

    void Update()
    {
        if (!isLocalPlayer)
        {
            return;
        }

        m_PlayerController.Character.UpdateTransform();
    }
}
