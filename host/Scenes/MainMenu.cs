// The host's builder of the Main scene (the multiplayer lobby).
using UnityEngine;

public static class MainMenu
{
    public static void Register()
    {
    }
}
