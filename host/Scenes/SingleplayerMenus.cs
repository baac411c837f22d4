// The host's builder of the "Singleplayer menu" and "CampaignMenu" scenes.
using UnityEngine;

public static class SingleplayerMenus
{
    public static void Register()
    {
    }
}
