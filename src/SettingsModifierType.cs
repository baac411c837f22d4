/// <summary>
/// What a SettingsModifier control changes: the quality level, the mouse sensitivity or the key
/// layout.
/// </summary>
public enum SettingsModifierType
{
    PrevQual,
    NextQual,
    SetSensitivity,
    SetStyleWASD,
    SetStyleZQSD
}
