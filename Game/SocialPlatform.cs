/// <summary>
/// Social platforms the game can target: Facebook or Game Center.
/// </summary>
public enum SocialPlatform
{
    Facebook,
    Gamecenter
}
