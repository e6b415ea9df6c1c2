public static class AvatarUtils
{
    public const uint AvatarCount = 4;//the number of playable avatar models

    /// <returns>
    /// The resource path of the portrait for the given ID, in its win or lose version.
    /// </returns>
    public static string GetAvatarIconPath(uint playerID, bool won)
    {
        // D3 pads the ID to three digits. For example, ID 2 with won gives
        // "Avatar/Portraits/AVATAR002_win".
        return "Avatar/Portraits/AVATAR" + playerID.ToString("D3") + "_" + (won ? "win" : "lose");
    }

    /// <returns>
    /// The resource path of the material for the given ID, in its win or lose version.
    /// </returns>
    public static string GetAvatarMaterialPath(uint playerID, bool won)
    {
        // Uses the same naming as the portrait, e.g. ID 12 lost gives "Materials/AVATAR012_lose".
        return "Materials/AVATAR" + playerID.ToString("D3") + "_" + (won ? "win" : "lose");
    }
}
