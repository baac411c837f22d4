// The host's builder of the single-player maps (SpEmpire, SpCity) and their prefabs: the player, the weapons, the enemies.
using UnityEngine;

public static class SingleplayerMaps
{
    public static void Register()
    {
    }
}
