/*
 * Polls the matchmaker every five seconds for matches in the quick domain and shows a text mesh
 * only while at least one match exists.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Networking.Match;
using UnityEngine.Networking;
using System.Collections.Generic;

public class NetworkChecker : NetworkLobbyManager {

    public TextMesh PlayerCountTM;

	void Awake ()
    {
        // The host must be set here in Awake, because StartMatchMaker in Start connects to
        // matchHost.
        matchHost = ServerSelectMenu.GetServer();        
    }

    void Start ()
    {
        StartMatchMaker();
        StartCoroutine(CheckForPlayers());
    }

    IEnumerator CheckForPlayers()
    {
        while(true)
        {
            matchMaker.ListMatches(0, -1, "", true, 0, MultiplayerLobbyManager.QUICK_DOMAIN, OnMatchList);

            yield return new WaitForSeconds(5);
        }
    }

    public override void OnMatchList(bool success, string extendedInfo, List<MatchInfoSnapshot> matchList)
    {
        if(success == true && matchList != null)
        {
            Debug.Log("Player Count:" + matchList.Count);

            if (PlayerCountTM != null)
            {
                // A failed query or a null list leaves the text mesh as it was.
                PlayerCountTM.gameObject.SetActive(matchList.Count > 0);
            }
        }
    }
}
