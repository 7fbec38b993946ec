/// <summary>
/// Screens and popups opened through UIScreenController.
/// </summary>
public enum UIScreenType
{
    First,
    Menu,
    Game,
    Screenshot,
    Skins,
    Congrats,
    Revive
}
