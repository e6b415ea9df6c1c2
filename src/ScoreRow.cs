/*
 * Fills one leaderboard row with an avatar icon, a clear time and a rank, or with placeholders.
 */
using System;
using UnityEngine;

public class ScoreRow : MonoBehaviour
{
    [SerializeField]
    public TextMesh ScoreTM;
    [SerializeField]
    public TextMesh RankTM;

    [SerializeField]
    public Renderer AvatarIcon;

    public void Initialize(uint playerID, int msClear, int rank)
    {

        AvatarIcon.material.mainTexture = Resources.Load<Texture2D>(AvatarUtils.GetAvatarIconPath(playerID, true));

        TimeSpan ts = new TimeSpan(0, 0, 0, 0, msClear);

        // Shows minutes, seconds and milliseconds: 83456 ms gives 01:23.456. Hours are not shown,
        // so 3723000 ms gives 02:03.000.
        ScoreTM.text = string.Format("{0:D2}:{1:D2}.{2:D3}", ts.Minutes, ts.Seconds, ts.Milliseconds);

        // Padded with zeros to six digits, so 42 becomes 000042.
        RankTM.text = string.Format("{0:D6}", rank);
    }

    public void Initialize()
    {
        AvatarIcon.material.mainTexture = Resources.Load<Texture2D>(AvatarUtils.GetAvatarIconPath(1, true));

        ScoreTM.text = "--:--.--";

        RankTM.text = "------";
    }


}
