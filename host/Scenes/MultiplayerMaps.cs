// The host's builder of the multiplayer map scenes and the prefabs that PhotonNetwork.Instantiate makes.
using UnityEngine;
using UnityEngine.UI;

public static class MultiplayerMaps
{
    /// <summary>The maps as ConnectMenu.allMaps lists them; each name is its scene's.</summary>
    public static readonly string[] Names = { "Empire" };

    public static void Register()
    {
        foreach (string name in Names) Engine.RegisterScene(name, Map);
    }

    static void Map()
    {
        B.Go("Ground").Add<BoxCollider>(c => c.size = new Vector3(200, 1, 200)).transform.position = new Vector3(0, -0.5f, 0);
        GameObject cam = B.Go("Main Camera");
        cam.tag = "MainCamera";
        cam.Add<Camera>();
        cam.transform.position = new Vector3(0, 10, -20);

        // The match's HUD as far as the persistent Settings reads it on arrival; the match itself
        // (its Start spawns the player) is not run yet.
        GameObject canvas = B.Canvas("Canvas");
        canvas.Add<IngameInterface>(i =>
        {
            i.enabled = false;
            i.QualityLevel = B.Text(canvas.transform, "Quality");
            i.Sensitivity = B.Slider(canvas.transform, "Sensitivity", 0f, 20f, 2f);
            i.ffaJoinButtonText = B.Text(canvas.transform, "Join");
        });
    }
}
