/// <summary>
/// The screens that UIManager opens over the game.
/// </summary>
public enum ScreenType
{
    RefillAmmo,
    RegainHealth
}
