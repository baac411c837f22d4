/*
 * Steps through a list of kill limits, shows the chosen one in text and writes it to
 * ConnectMenu.instance.maxKills. Awake starts at startIndex, or at index 0 when startIndex is -1.
 * OnEnable writes the current value again so the shared setting matches when the control
 * reappears.
 */
using UnityEngine;
using UnityEngine.UI;

public class ListHandlerMaxKills : MonoBehaviour {
    public Text text;
    public int[] numbers;
    int index;
    public int startIndex=-1;
    void Awake()
    {
        if (startIndex == -1)
        {
            if (numbers.Length != 0)
            {
                
                text.text = numbers[0].ToString();
            }
            else
            {
                text.text = string.Empty;
            }
        }
        else
        {
            index = startIndex;
            text.text= numbers[index].ToString();
        }
        ConnectMenu.instance.maxKills = numbers[index];
    }

    void OnEnable()
    {
        ConnectMenu.instance.maxKills = numbers[index];
    }

    /// <summary>
    /// Stops at the last entry rather than wrapping. For example, with {10, 20, 30} at index 2,
    /// Next does nothing.
    /// </summary>
    public void Next()
    {
        if(index != numbers.Length - 1)
        {
            index++;
            text.text = numbers[index].ToString();
            ConnectMenu.instance.maxKills = numbers[index];
        }
    }
    /// <summary>
    /// Stops at index 0, so Previous from the first entry does nothing.
    /// </summary>
    public void Previous()
    {
        if (index != 0 && index != numbers.Length)
        {
            
            index--;
            text.text = numbers[index].ToString();
            ConnectMenu.instance.maxKills = numbers[index];
        }
    }

}
