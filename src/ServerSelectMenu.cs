/*
 * Lets the player pick a matchmaking region, stored in PlayerPrefs as the enum's integer.
 * GetServer maps the stored choice to a matchmaker host name.
 */
using UnityEngine;

public class ServerSelectMenu : MonoBehaviour
{
    public enum MultiplayerServer
    {
        Americas,
        Europe,
        Asia
    }

    public const string SERVER_PREFKEY = "server_prefkey";

    /// <summary>
    /// Indexed by the same integer as MultiplayerServer, so their order must match the enum.
    /// </summary>
    public GameObject[] CheckMarks;

    public static string GetServer()
    {
        // A missing key reads as 0, and any value outside the enum falls to default, so both give
        // Americas.
        MultiplayerServer server = (MultiplayerServer)PlayerPrefs.GetInt(SERVER_PREFKEY);

        switch (server)
        {
            default:
            case MultiplayerServer.Americas:
                return "us1-mm.unet.unity3d.com";
            case MultiplayerServer.Europe:
                return "eu1-mm.unet.unity3d.com";
            case MultiplayerServer.Asia:
                return "ap1-mm.unet.unity3d.com";
        }
    }

    void Awake()
    {
        // The menu starts hidden until ToggleVisible. Only a saved choice gets a checkmark.
        gameObject.SetActive(false);
        foreach (GameObject go in CheckMarks)
        {
            go.SetActive(false);
        }
        if (PlayerPrefs.HasKey(SERVER_PREFKEY))
        {
            CheckMarks[PlayerPrefs.GetInt(SERVER_PREFKEY)].SetActive(true);
        }
    }

    public void SetServer(int intServer)
    {
        PlayerPrefs.SetInt(SERVER_PREFKEY, intServer);

        foreach (GameObject go in CheckMarks)
        {
            go.SetActive(false);
        }

        CheckMarks[intServer].SetActive(true);
    }

    public void ToggleVisible()
    {
        gameObject.SetActive(!gameObject.activeInHierarchy);
    }
}
