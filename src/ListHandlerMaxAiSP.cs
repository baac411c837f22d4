using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The single-player setup screen's stepper for the number of enemies. SingleplayerCreateMenuSP
/// calls Awake itself, on inactive handlers too, so the value reaches ConnectMenu.maxAi.
/// </summary>
public class ListHandlerMaxAiSP : MonoBehaviour {
    public Text text;
    public int[] numbers;
    int index;
    public int startIndex = -1;

    public void Awake()
    {
        // With startIndex -1 the list starts at its first entry.
        index = startIndex == -1 ? 0 : startIndex;
        if (numbers.Length == 0)
        {
            text.text = string.Empty;
            return;
        }
        text.text = numbers[index].ToString();
        ConnectMenu.instance.maxAi = numbers[index];
    }

    void OnEnable()
    {
        // Re-sends the value when shown again, because another menu may have changed maxAi.
        if (numbers.Length != 0)
            ConnectMenu.instance.maxAi = numbers[index];
    }

    public void Next()
    {
        // Stops at the last entry; no wrap-around.
        if (index < numbers.Length - 1)
        {
            index++;
            text.text = numbers[index].ToString();
            ConnectMenu.instance.maxAi = numbers[index];
        }
    }

    public void Previous()
    {
        if (index > 0)
        {
            index--;
            text.text = numbers[index].ToString();
            ConnectMenu.instance.maxAi = numbers[index];
        }
    }
}
