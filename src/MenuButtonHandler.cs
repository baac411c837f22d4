using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps one selected MenuButton per kind: selecting a button unselects the one selected before it
/// in the same kind.
/// </summary>
public class MenuButtonHandler : MonoBehaviour
{
    public static MenuButtonHandler instance;

    /// <summary>
    /// The buttons shown as selected, at most one per kind.
    /// </summary>
    public List<MenuButton> ActiveButtons = new List<MenuButton>();

    void Awake()
    {
        instance = this;
    }

    public void SetButton(MenuButton button)
    {
        for (int i = ActiveButtons.Count - 1; i >= 0; i--)
        {
            MenuButton other = ActiveButtons[i];
            // Buttons destroyed by a scene load are dropped without being touched.
            if (!other)
            {
                ActiveButtons.RemoveAt(i);
            }
            else if (other != button && other.kind == button.kind)
            {
                other.SetButtonUnSelected();
                ActiveButtons.RemoveAt(i);
            }
        }

        button.SetButtonSelected();
        if (!ActiveButtons.Contains(button))
        {
            ActiveButtons.Add(button);
        }
    }
}
