/// <summary>
/// What a MenuButton does when clicked. Scenes store it as an int, so new actions go at the end.
/// </summary>
public enum ButtonAction
{
    FightAgainstZombies,
    FightAgainstSoldiers,
    ImZombie,
    FindObject,
    KillANumberOfZombies,
    TimeToSurvive,
    WaveSystem,
    Keep,
    Reset,
    Recover,
    GoLoginMain,
    ShowRegister,
    Register,
    Login,
    PlayAsGuest,
    Singleplayer,
    JoinRegionUS,
    JoinRegionEU,
    JoinRegionAS,
    ShowLoadout,
    ShowCreate,
    ShowFind,
    ShowPlayers,
    CreateRoom,
    OpenMenuSettings,
    OpenChangeRegion,
    IngameResume,
    LogOut,
    IngameChangeTeam,
    IngameSettings,
    IngameDisconnect,
    JoinTeam,
    HowToPlay,
    Credits,
    RefreshServerList,
    SwapWeaponUiButton,
    ContinueToNextMap,
    LoadMapSp,
    // A button that only shows its selection, such as the settings' keyboard-style buttons, whose
    // SettingsModifier does the work.
    None
}
