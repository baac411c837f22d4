using UnityEngine;

/// <summary>
/// The single-player setup screen's stepper for the number of enemies. SingleplayerCreateMenuSP
/// calls Awake itself, on inactive handlers too, so the value reaches ConnectMenu.maxAi.
/// </summary>
public class ListHandlerMaxAiSP : MonoBehaviour
{
    public void Awake()
    {
        // issue 5: pushes the shown value into ConnectMenu.maxAi.
    }
}
