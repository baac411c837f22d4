/// <summary>
/// What AmmoDisplay is showing: the player's weapons on foot (Passive) or a vehicle's (Active). The
/// other names are the same two states under the names the callers use.
/// </summary>
public enum AmmoDisplayMode
{
    Passive,
    Active,
    Normal = Passive,
    Player = Passive,
    WeaponOnly = Passive,
    Vehicle = Active
}
