// The host's builder of the single-player maps (SpEmpire, SpCity) and their prefabs: the player, the
// weapons, the enemies.
using UnityEngine;

public static class SingleplayerMaps
{
    public static void Register()
    {
        Engine.RegisterScene("SpEmpire", () => Map("SpCity"));
        Engine.RegisterScene("SpCity", () => Map(""));
    }

    static void Map(string nextMap)
    {
        B.Go("Ground").Add<BoxCollider>(c => c.size = new Vector3(200, 1, 200)).transform.position = new Vector3(0, -0.5f, 0);
    }
}
