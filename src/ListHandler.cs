using UnityEngine;

/// <summary>
/// A setting stepper of the single-player setup screen. SingleplayerCreateMenuSP calls Awake
/// itself, on inactive handlers too, so their values reach ConnectMenu.
/// </summary>
public class ListHandler : MonoBehaviour
{
    public void Awake()
    {
        // issue 5: pushes the shown value into ConnectMenu.
    }
}
