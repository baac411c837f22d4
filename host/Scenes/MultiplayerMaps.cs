// The host's builder of the multiplayer map scenes and the prefabs that PhotonNetwork.Instantiate makes.
using UnityEngine;

public static class MultiplayerMaps
{
    public static void Register()
    {
    }
}
