/*
 * Next and Previous move ConnectMenu's shared roundDurationIndex or maxPlayersIndex one step
 * within bounds, then call Feed to redraw this label. For MaxPlayers controllers, Update watches
 * ConnectMenu.gameMode through lastGameMode and resets or clamps maxPlayersIndex when the mode
 * changes. The index therefore always lives on ConnectMenu, and several controllers read and write
 * the same value.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Steps a lobby setting through ConnectMenu's option lists. roundDurationIndex and
/// maxPlayersIndex hold list indexes, not the displayed values.
/// </summary>
public class IntegerSettingController : MonoBehaviour
{
    public SettingType type;
    public Text text;

    /// <summary>
    /// Holds the mode seen on the previous Update. It starts as null, so the first Update treats
    /// the current mode as newly chosen and applies that mode's reset.
    /// </summary>
    private string lastGameMode;

    public void Next()
    {
        if (type == SettingType.Time)
        {
            // The upper bound is the last index of timeOptions, so Next at the end leaves the
            // value unchanged and only redraws.
            if (ConnectMenu.instance.roundDurationIndex + 1 <= ConnectMenu.instance.timeOptions.Count - 1)
            {
                ConnectMenu.instance.roundDurationIndex++;
            }
        }
        else
        { 
            if (ConnectMenu.instance.gameMode == "Survival" || ConnectMenu.instance.gameMode == "YouVsBots")
            {
                // The index cap of 2 applies to Survival and YouVsBots, as Update keeps it.
                if (ConnectMenu.instance.maxPlayersIndex + 1 <= 2)
                {
                    ConnectMenu.instance.maxPlayersIndex += 1;
                }
            }
            else
            {
                if (ConnectMenu.instance.maxPlayersIndex + 1 <= ConnectMenu.instance.maxPlayersOptions.Count - 1)
                {
                    ConnectMenu.instance.maxPlayersIndex += 1;
                }
            }
        }

        Feed();
    }

    /// <summary>
    /// Acts only for MaxPlayers controllers, reacting to a change of ConnectMenu.gameMode since the
    /// previous frame.
    /// </summary>
    public void Update()
    {
        if (type == SettingType.MaxPlayers)
        {
            if (lastGameMode != "Survival" && lastGameMode != "YouVsBots")
            {
                if (ConnectMenu.instance.gameMode == "Survival" || ConnectMenu.instance.gameMode == "YouVsBots")
                {
                    // Entering Survival or YouVsBots resets the index to 1; entering TDM, DM,
                    // GunGame or FindObject sets it to 3.
                    ConnectMenu.instance.maxPlayersIndex = 1;

                    Feed();
                }
            }

            if (lastGameMode != "TDM" && lastGameMode != "DM" && lastGameMode != "GunGame")
            {
                if (ConnectMenu.instance.gameMode == "TDM" || ConnectMenu.instance.gameMode == "DM" || ConnectMenu.instance.gameMode == "GunGame")
                {
                    ConnectMenu.instance.maxPlayersIndex = 3;
                    Feed();
                }
            }

            if (lastGameMode != "FindObject")
            {
                if (ConnectMenu.instance.gameMode == "FindObject")
                {
                    ConnectMenu.instance.maxPlayersIndex = 3;
                    Feed();
                }
            }

            // Clamps to index 2 for these modes by calling Previous repeatedly. Example: index 5
            // runs the loop for i = 5, 4, 3, which is three Previous calls, ending at 2.
            if (ConnectMenu.instance.maxPlayersIndex > 1 && (ConnectMenu.instance.gameMode == "Survival" || ConnectMenu.instance.gameMode == "YouVsBots"))
            {
                for (int i = ConnectMenu.instance.maxPlayersIndex; i > 2; i--)
                {
                    Previous();
                }
            }
            else if (lastGameMode == "Survival" || lastGameMode == "YouVsBots")
            {
                if (ConnectMenu.instance.gameMode != "Survival" && ConnectMenu.instance.gameMode != "YouVsBots")
                {
                    if (ConnectMenu.instance.maxPlayersIndex == 1)
                    {
                        // Calls Next once for each i from maxAi up to Count - 2, so no calls are
                        // made when maxAi is already Count - 1 or more.
                        for (int i = ConnectMenu.instance.maxAi; i < ConnectMenu.instance.maxPlayersOptions.Count - 1; i++)
                        {
                            Next();
                        }
                    }
                }
            }

            // Stored last so that every check above compares against the previous frame's mode.
            lastGameMode = ConnectMenu.instance.gameMode;
        }
    }

    /// <summary>
    /// Steps back one index, never below 0, then redraws.
    /// </summary>
    public void Previous()
    {
        if (type == SettingType.Time)
        {
            if (ConnectMenu.instance.roundDurationIndex - 1 >= 0)
            {
                ConnectMenu.instance.roundDurationIndex--;
            }
        }
        else
        {
            if (ConnectMenu.instance.maxPlayersIndex - 1 >= 0)
            {
                ConnectMenu.instance.maxPlayersIndex--;
            }
        }
        Feed();
    }

    /// <summary>
    /// Writes the current option to the label; it also repairs maxPlayersIndex if it is out of range.
    /// </summary>
    public void Feed()
    {
        if (type == SettingType.Time)
        {
            text.text = ConnectMenu.instance.timeOptions[ConnectMenu.instance.roundDurationIndex].ToString();
        }
        else
        {
            // Treats an out-of-range index as an option value and takes the position of the first
            // equal option. Example: with options [2, 4, 8], index 4 becomes 1.
            if (ConnectMenu.instance.maxPlayersIndex >= ConnectMenu.instance.maxPlayersOptions.Count)
            {
                int i = 0;
                foreach (int t in ConnectMenu.instance.maxPlayersOptions)
                {
                    if (ConnectMenu.instance.maxPlayersIndex == ConnectMenu.instance.maxPlayersOptions[i])
                    {
                        ConnectMenu.instance.maxPlayersIndex = i;
                        break;
                    }
                    i++;
                }
            }

            text.text = ConnectMenu.instance.maxPlayersOptions[ConnectMenu.instance.maxPlayersIndex].ToString();
        }
    }
}
