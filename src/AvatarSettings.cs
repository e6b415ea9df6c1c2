using UnityEngine;

/// <summary>
/// Carries the avatar picked in the mouse avatar menu into the scene it loads.
/// </summary>
public class AvatarSettings : MonoBehaviour
{
    public string avatarName = string.Empty;

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    public void setName(string name)
    {
        avatarName = name;
    }
}
