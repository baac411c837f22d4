using System.Collections;
using UnityEngine.UI;
using UnityEngine;
using System;

public class MultiplayerChat : Photon.MonoBehaviour 
{
    /// <summary>
    /// Holds the most recently awakened chat.
    /// </summary>
    public static MultiplayerChat SP;

    public ScrollRect chatScrollRect;
    public InputField chatInputField;
    
    public GameObject chatMessagePrefab;

    private bool wasSelectedLastFrame;

    void Awake()
    {
        SP = this;
		//If the chat is not in multiplayer then disable it
        if (PhotonNetwork.room == null)
        {
            // Chat stays off outside a room. OnJoinedRoom and OnCreatedRoom turn it back on.
            enabled = false;
            return;
        }
    }

    void Update()
    {	
		//If the chat is not opened and Enter key is pressed open the chat to write
        if (!chatInputField.isFocused && !wasSelectedLastFrame && ControlFreak2.CF2Input.GetKeyDown(KeyCode.Return))
        {
            chatInputField.gameObject.SetActive(true);
            chatInputField.ActivateInputField();
            return;
        }
        else if (wasSelectedLastFrame && !chatInputField.isFocused)
        {
			SendChat(PhotonTargets.All); //send chat function
            chatInputField.DeactivateInputField();
            chatInputField.gameObject.SetActive(false);
        }
 
        // Not reached on the frame the field opens. Focus is recorded starting the next frame.
        wasSelectedLastFrame = chatInputField.isFocused;
    }

    private void SendChat(PhotonTargets target)
    {
		//If the edditer isnt empty send the message
        if (!String.IsNullOrEmpty(chatInputField.text))
        {
            // The leading space separates the text from the sender prefix.
            string newMessage = " " + chatInputField.text;
            // The target All includes the sender, so the author sees the message through the same
            // RPC. The sender's TeamName property picks the color on every client.
            photonView.RPC("SendChatMessage", target, newMessage,(string)PhotonNetwork.player.customProperties["TeamName"]);
            chatInputField.text = string.Empty;
        }
    }
    
    [PunRPC]
    void SendChatMessage(string text,string teamName, PhotonMessageInfo info)
    {
        AddMessage("  " + info.sender + ": ", text, teamName);
    }

    void AddMessage(string name, string text, string teamName)
    {

    	Color color = new Color();
    	// Any team name other than team 1's, including null, gets the team 2 color.
    	if(teamName == RoomMultiplayerMenu.instance.team_1.teamName)
    	{
    		color = RoomMultiplayerMenu.instance.team_1_Color;
    	}
    	else
    	{
    		color = RoomMultiplayerMenu.instance.team_2_Color;
    	}
    	//Creat the new message line
        Instantiate(chatMessagePrefab, chatScrollRect.content).GetComponent<Text>().text = "<color=#" + ColorUtility.ToHtmlStringRGB(color) + ">" + EscapeRichText(name) + "</color>" + "<color=white>" + EscapeRichText(text) + "</color>" ;    

		//MAXIMUM LINES: ChatPanel height / chat message height
		//destroy the older messages if the text line exceeds the amount of rows allowed in the chat box
        if (chatScrollRect.content.childCount >= Mathf.FloorToInt(chatScrollRect.content.rect.height / chatMessagePrefab.GetComponent<RectTransform>().rect.height) + 1) 
        {
            // Rows allowed = content height / prefab height, for example 300 / 30 = 10. Adding an
            // 11th row removes the oldest. Destroy takes effect at frame end, so at most one row
            // goes per message.
            Destroy(chatScrollRect.content.GetChild(0).gameObject);
        }
    }

    //Keeps plain chat text from being read as rich text tags
    private static string EscapeRichText(string value)
    {
        if (string.IsNullOrEmpty(value))
        {
            return value;
        }
        // A zero-width space after each '<' keeps Unity UI from reading it as a tag while the text
        // looks the same.
        return value.Replace("<", "<\u200B");
    }

    void OnLeftRoom()
    {
        this.enabled = false;
    }

    void OnJoinedRoom()
    {
        this.enabled = true;
    }

    void OnCreatedRoom()
    {
        this.enabled = true;
    }

    IEnumerator ClearChat()
    {
        yield return new WaitForSeconds(0.01f);
    }
}
