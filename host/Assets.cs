// The game's assets as the host registers them: rank icons and the objects that LOGIN creates and
// that live on across scenes (Authentication, GameResources, ConnectMenu, Feedback).
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static class Assets
{
    public static void Register()
    {
        for (int i = 1; i < 51; i++)
        {
            string name = "icons/" + i;
            Engine.RegisterResource(name, () => B.Sprite(name));
        }
    }

    /// <summary>The account service's base address, from GAME_ACCOUNT_SERVER; tests set their own.</summary>
    public static string AccountServer = (Environment.GetEnvironmentVariable("GAME_ACCOUNT_SERVER") ?? DefaultAccountServer).TrimEnd('/') + "/";
    public const string DefaultAccountServer = "http://127.0.0.1:8421/";

    public static readonly string[] GuestNames = { "Rookie", "Sniper", "Ghost", "Falcon", "Viper", "Hunter" };

    /// <summary>The objects LOGIN holds that keep themselves across scene loads.</summary>
    public static void Persistent()
    {
        B.Go("Authentication").Add<Authentication>(a =>
        {
            a.possibleGuestNames = new List<string>(GuestNames);
            a.NameServer = a.DatabaseServer = AccountServer;
        });
        // LOGIN loads again after a log-out, which destroys only the Authentication object: the
        // others are kept from the first load.
        if (GameResources.instance) return;

        B.Go("GameResources").Add<GameResources>(g =>
        {
            g.baseExp = 100f;
            g.ExpForKill = 10f;
            g.levelUpClip = B.Clip("levelUp");
            g.KillSpreeClips = new AudioClip[10];
            // The single-player HUD shows a kill streak by its clip's name.
            string[] spree = { "First Blood", "Double Kill", "Triple Kill", "Killing Spree", "Mega Kill", "Ultra Kill", "Wicked Sick", "Monster Kill", "Holy Shit", "Rampage" };
            for (int i = 0; i < 10; i++) g.KillSpreeClips[i] = B.Clip(spree[i]);
            Weapons.AddTo(g);
        });

        B.Go("ConnectMenu").Add<ConnectMenu>(c =>
        {
            c.GameVersion = "1.0";
            c.defaultGameMode = "TDM";
            c.allMaps = new List<ConnectMenu.AllMaps>();
            foreach (string map in MultiplayerMaps.Names)
                c.allMaps.Add(new ConnectMenu.AllMaps { mapName = map, mapPreview = B.Texture(map) });
        });

        GameObject feedback = B.Canvas("Feedback");
        GameObject popup = B.Ui("Popup", feedback.transform, false);
        Text text = B.Text(popup.transform, "Text");
        GameObject loading = B.Ui("Loading", feedback.transform, false);
        B.Text(loading.transform, "Text", "Loading...");
        feedback.Add<Feedback>(f => { f.FeedbackObj = popup; f.FeedbackText = text; f.m_loadingObject = loading; });
    }
}
