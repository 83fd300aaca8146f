/// <summary>
/// Names each Panel for PanelSwitcher.
/// </summary>
public enum PanelType
{
    Title,
    Game,
    Continue,
    LevelClear,
    Shop,
    NewSkinNotify,
}
