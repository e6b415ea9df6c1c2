/*
 * Displays one leaderboard entry: avatar icon, a millisecond time shown as minutes, seconds and
 * milliseconds, a name cut to ten characters, and the rank. The icon stays hidden until Initialize
 * fills the row.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class LeaderboardRow : MonoBehaviour
{
	public const string TIME_FORMAT = "{0:D2}:{1:D2}.{2:D3}";

	public Text PlayerName;
	public Text Score;
	public Text Rank;
	public MeshRenderer AvatarIcon;

	void Awake()
	{
		AvatarIcon.gameObject.SetActive(false);
	}

	public void Initialize(uint playerID, int msClear, string name, int rank)
	{
		AvatarIcon.material.mainTexture = Resources.Load<Texture2D>(AvatarUtils.GetAvatarIconPath(playerID, true));
		AvatarIcon.gameObject.SetActive(true);
		// 83,456 ms gives 1 minute, 23 seconds and 456 ms, shown as "01:23.456".
		System.TimeSpan timeSpan = new System.TimeSpan(0, 0, 0, 0, msClear);
		Score.text = string.Format(TIME_FORMAT, timeSpan.Minutes, timeSpan.Seconds, timeSpan.Milliseconds);
		PlayerName.text = name.Length > 10 ? name.Substring(0, 10) : name;
		Rank.text = rank.ToString();
	}
}
