/*
 * Steps through a list of object counts, shows the chosen one and writes it to
 * ConnectMenu.instance.objectsToSpawn. Setup runs in Start, so on first enable OnEnable runs
 * before it while index is still 0. Start then applies startIndex.
 */
using UnityEngine;
using UnityEngine.UI;

public class ListHandlerMaxObject : MonoBehaviour {
    public Text text;
    public int[] numbers;
	int index;
	public int startIndex = -1;
	void Start()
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
        ConnectMenu.instance.objectsToSpawn = numbers[index];
    }
    void OnEnable()
    {
        text.text = numbers[index].ToString();
        ConnectMenu.instance.objectsToSpawn = numbers[index];
    }

    /// <summary>
    /// Clamps at the last entry; with {5, 10} at index 1, Next does nothing.
    /// </summary>
    public void Next()
    {
        if(index != numbers.Length - 1)
        {
            index++;
            text.text = numbers[index].ToString();
            ConnectMenu.instance.objectsToSpawn = numbers[index];
        }
    }
    public void Previous()
    {
        if (index != 0 && index != numbers.Length)
        {
            
            index--;
            text.text = numbers[index].ToString();
            ConnectMenu.instance.objectsToSpawn = numbers[index];
        }
    }

}
