// The host's builder of the Main scene (the multiplayer lobby).
using UnityEngine;

public static class MainMenu
{
    public static void Register()
    {
        Engine.RegisterScene("Main", Build);
    }

    static void Build()
    {
        B.EventSystem();
        B.Go("MenuButtonHandler").Add<MenuButtonHandler>();
        B.Go("Settings").Add<Settings>();
        GameObject canvas = B.Canvas("Canvas");
        Lobby.Build(canvas.transform, true);
    }
}
