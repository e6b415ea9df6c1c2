/*
 * Reads the EndMatchInfo that the networked end menu stored under "last_match" and fills the
 * offline results panel with title, avatar materials, shortened names and scores. It then removes
 * the record so the results show once. With no record, the panel destroys itself at once.
 */
using UnityEngine;

public class EndMatchMultiMenuOffline : MonoBehaviour
{
	private const string WIN_TITLE = "Victory!";
	private const string LOSE_TITLE = "Defeat...";

	private const float TWEEN_DURATION = 2.0f;
	
	private const int NAME_LENGTH = 11;

	private const string LOBBY_SCENE = "Lobby";

	public GameObject MainMenuButton;
	public GameObject RematchButton;

	public Renderer PlayerAvatarIcon;
	public Renderer OpponentAvatarIcon;

	public TextMesh PlayerScoreTM;
	public TextMesh OpponentScoreTM;
	public TextMesh PlayerNameTM;
	public TextMesh OpponentNameTM;

	public TextMesh TitleTM;

	public bool Showing { get; private set; }

	void Awake()
	{
		if (Datastore.Has("last_match"))
		{
			EndMatchMultiMenu.EndMatchInfo info = Datastore.Get<EndMatchMultiMenu.EndMatchInfo>("last_match");
			TitleTM.text = info.Won ? WIN_TITLE : LOSE_TITLE;
			// The player's avatar gets the win flag and the opponent's the opposite.
			PlayerAvatarIcon.material = Resources.Load<Material>(AvatarUtils.GetAvatarMaterialPath(info.PlayerID, info.Won));
			OpponentAvatarIcon.material = Resources.Load<Material>(AvatarUtils.GetAvatarMaterialPath(info.OpponentID, !info.Won));
			PlayerNameTM.text = ShortenName(info.PlayerName);
			OpponentNameTM.text = ShortenName(info.OpponentName);
			
			PlayerScoreTM.text = info.OpponentScore;
			if (info.OpponentScore == "DISCONNECT")
			{
				// "DISCONNECT" is drawn at 80 percent scale to fit where a score would go.
				PlayerScoreTM.transform.localScale *= 0.8f;
			}

			OpponentScoreTM.text = info.PlayerScore;
			if (info.PlayerScore == "DISCONNECT")
			{
				OpponentScoreTM.transform.localScale *= 0.8f;
			}

			// Removed here so a later load of this scene finds no record and dismisses.
			Datastore.Remove("last_match");

			// Win achievement!
			if (info.Won && info.PlayerScore == "0")
			{
				// Unlocks only on a win whose stored PlayerScore string is exactly "0"; a
				// disconnect record, with "DISCONNECT" there, never qualifies.
				SteamManager.Instance.UnlockAchievement(SteamManager.Achievement.MULTI_ACHIEVEMENT_02);
			}
		}
		else
		{
			Dismiss();
		}
	}

	/// <summary>
	/// Names of 11 characters or fewer pass through; longer ones keep their first 11, so a
	/// 14-character name loses its last three.
	/// </summary>
	private string ShortenName(string name)
	{
		if (name.Length > NAME_LENGTH)
		{
			name = name.Substring(0, NAME_LENGTH);
		}
		return name;
	}

	public void Dismiss()
	{
		Destroy(gameObject);
	}
}
