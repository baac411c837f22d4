using UnityEngine;

/// <summary>
/// Simple player spawner which instantiates an object at the game object's position.
/// </summary>
public class SingleplayerPlayerSpawner : MonoBehaviour 
{
    public GameObject m_prefab;

    /// <summary>
    /// Spawns the player only when not in a Photon room; networked matches are left to other code.
    /// </summary>
    private void Start() 
    {
        // Instantiate a prefab at the transform's position.
        if (PhotonNetwork.room == null)
        {
            var player = Instantiate(m_prefab);
            player.transform.position = transform.position;
            GameResources.instance.CursorLocked = true;
        }
    }
}
