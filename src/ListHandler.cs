using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A setting stepper of the single-player setup screen: steps through a fixed list and pushes the
/// shown value into the ConnectMenu field chosen by value. SingleplayerCreateMenuSP calls Awake
/// itself, on inactive handlers too, so their values reach ConnectMenu.
/// </summary>
public class ListHandler : MonoBehaviour {
    public Text text;
    public int[] numbers;
    int index;
    public int startIndex = -1;
    public MatchValue value;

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
        SetValue();
    }

    void OnEnable()
    {
        // Re-sends the value when shown again, because another menu may have changed it.
        if (numbers.Length != 0)
            SetValue();
    }

    public void Next()
    {
        // Stops at the last entry; no wrap-around.
        if (index < numbers.Length - 1)
        {
            index++;
            text.text = numbers[index].ToString();
            SetValue();
        }
    }

    public void Previous()
    {
        if (index > 0)
        {
            index--;
            text.text = numbers[index].ToString();
            SetValue();
        }
    }

    void SetValue()
    {
        switch (value)
        {
            case MatchValue.ObjectsToFind:
                ConnectMenu.instance.objectsToFind = numbers[index];
                break;
            case MatchValue.ZombiesToKill:
                ConnectMenu.instance.zombiesToKill = numbers[index];
                break;
            case MatchValue.MatchTime:
                ConnectMenu.instance.MatchTime = numbers[index];
                break;
        }
    }

    public enum MatchValue {
        ObjectsToFind,
        ZombiesToKill,
        MatchTime
    }
}
