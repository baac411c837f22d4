// The game's weapons as GameResources.GameWeapons lists them.
using UnityEngine;

public static class Weapons
{
    /// <summary>Name, level required, and whether it is in the loadout from the start.</summary>
    public static readonly (string name, int level, bool onStart)[] List =
    {
        ("Knife", 1, true), ("Grenade", 1, true), ("Pistol", 1, true), ("AK47", 1, false),
        ("Shotgun", 2, false), ("Sniper", 4, false), ("ACR", 6, false), ("MPA1", 8, false),
    };

    public static void AddTo(GameResources g)
    {
        foreach (var w in List)
            g.GameWeapons.Add(new Weapon { Name = w.name, LevelRequired = w.level, AddOnStart = w.onStart, Icon = B.Sprite(w.name) });
    }
}
