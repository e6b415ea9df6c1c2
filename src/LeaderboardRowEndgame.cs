/*
 * Fills an end-of-game result row with avatar icon, formatted time and shortened name in the same
 * way as LeaderboardRow, plus zero-padded global and local ranks.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class LeaderboardRowEndgame : MonoBehaviour
{
	public const string TIME_FORMAT = "{0:D2}:{1:D2}.{2:D3}";

	public Text PlayerName;
	public Text Score;
	public Text GlobalRank;
	public Text FriendRank;
	public Text LocalRank;
	public MeshRenderer AvatarIcon;

	public void Initialize(uint playerID, int msClear, string name, int global, int local)
	{
		AvatarIcon.material.mainTexture = Resources.Load<Texture2D>(AvatarUtils.GetAvatarIconPath(playerID, true));
		System.TimeSpan timeSpan = new System.TimeSpan(0, 0, 0, 0, msClear);
		Score.text = string.Format(TIME_FORMAT, timeSpan.Minutes, timeSpan.Seconds, timeSpan.Milliseconds);
		PlayerName.text = name.Length > 10 ? name.Substring(0, 10) : name;
		// A rank of zero or less leaves that text unchanged; 42 is shown as "000042".
		if (global > 0)
		{
			GlobalRank.text = string.Format("{0:d6}", global);
		}
		if (local > 0)
		{
			LocalRank.text = string.Format("{0:d6}", local);
		}
	}
}
