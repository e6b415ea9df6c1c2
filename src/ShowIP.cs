/*
 * Draws the machine's IP address as a label on every GUI pass.
 */
using UnityEngine;
using UnityEngine.Networking;

public class ShowIP : MonoBehaviour {
	void OnGUI()
	{
		string ip = Network.player.ipAddress;

		GUI.Label(new Rect(140.0f, 20.0f, 250, 40), "IP Address:" + ip);
	}
}
