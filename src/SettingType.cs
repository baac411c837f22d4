/// <summary>
/// Which room setting an IntegerSettingController steps through in the lobby.
/// </summary>
public enum SettingType
{
    Time,
    MaxPlayers
}
