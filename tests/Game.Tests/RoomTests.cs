// Issue 8's jobs: the multiplayer match in the room stand-in, from the host start through the
// lobby's create room.
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RoomTests
{
    /// <summary>Plays as guest, connects to a region and creates a room of the mode, as the lobby's Create button does.</summary>
    public static Session Room(string mode, Action<ConnectMenu> setup = null)
    {
        Session s = new Session();
        s.Run("click Canvas/Login/Guest", "click Canvas/UserInfo/EU", "wait 0.1");
        // The lobby's create screen, until the Main scene lands.
        GameObject lobby = new GameObject("Lobby");
        lobby.AddComponent<VersionChecker>();
        lobby.AddComponent<LobbyInterface>().MatchPassword = lobby.AddComponent<InputField>();
        ConnectMenu menu = ConnectMenu.instance;
        if (menu.allMaps.Count == 0) menu.allMaps.Add(new ConnectMenu.AllMaps { mapName = MultiplayerMaps.MapName });
        menu.gameMode = mode;
        if (setup != null) setup(menu);
        menu.CreateRoom();
        s.Run("wait 1.5");
        Assert.Equal(MultiplayerMaps.MapName, Engine.ActiveSceneName);
        return s;
    }

    [Fact]
    public void JoinSpawnsInATeam()
    {
        using (Session s = Room("TDM"))
        {
            Console.WriteLine(s.Screen); foreach (string e in Engine.Errors) Console.WriteLine(e);
            Assert.NotNull(RoomMultiplayerMenu.instance.Player);
        }
    }
}
