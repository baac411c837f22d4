/*
 * Lobby button that selects a multiplayer game mode. A click writes ModeToSet into
 * ConnectMenu.instance.gameMode, shows only the LobbyInterface option objects that apply to that
 * mode, and saves the choice under the "LastMpMode" PlayerPrefs key. On Start, the button whose
 * ModeToSet equals the saved key replays a click so the lobby reopens in that mode, and marks its
 * MenuButton as preselected; the other buttons clear that flag. ConnectMenu.instance and
 * LobbyInterface.instance are dereferenced without checks, so both must exist before this Start or
 * any click runs.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class SetGameModeButton : MonoBehaviour, IPointerClickHandler
{
	/// <summary>
	/// OnPointerClick compares this by exact string with its literals. A value matching none of
	/// them still sets gameMode and is saved, but leaves every option object as it was.
	/// </summary>
	public string ModeToSet = "TDM";

	public void Start()
	{
		// With no saved key, SetSelectedOnStart keeps whatever value the MenuButton already has.
		if (PlayerPrefs.HasKey("LastMpMode"))
		{
			if (PlayerPrefs.GetString("LastMpMode") == ModeToSet)
			{
				GetComponent<MenuButton>().SetSelectedOnStart = true;
				// A synthetic click built on the current EventSystem runs the same setup as a real
				// click, and it writes the same value back to "LastMpMode".
				OnPointerClick(new PointerEventData(EventSystem.current));
			}
			else
			{
				GetComponent<MenuButton>().SetSelectedOnStart = false;
			}
		}
	}

	public void OnPointerClick(PointerEventData data)
	{
		ConnectMenu.instance.gameMode = ModeToSet;
		// Each branch sets all eight objects, so the visible options depend only on the chosen
		// mode and never on the previous one; gun game hides all of them.
		if (ModeToSet == "GunGame")
		{
			LobbyInterface.instance.MaxAiOption.SetActive(false);
			LobbyInterface.instance.MaxAiOption2.SetActive(false);
			LobbyInterface.instance.MaxAiOption3.SetActive(false);
			LobbyInterface.instance.RoundTime.gameObject.SetActive(false);
			LobbyInterface.instance.ObjectFind.SetActive(false);
			LobbyInterface.instance.TdmKillNumber.SetActive(false);
			LobbyInterface.instance.DmKilNumber.SetActive(false);
			LobbyInterface.instance.BotKillNumber.SetActive(false);
		}
		if (ModeToSet == "FindObject")
		{
			LobbyInterface.instance.MaxAiOption.SetActive(false);
			LobbyInterface.instance.MaxAiOption2.SetActive(true);
			LobbyInterface.instance.MaxAiOption3.SetActive(false);
			LobbyInterface.instance.RoundTime.gameObject.SetActive(false);
			LobbyInterface.instance.ObjectFind.SetActive(true);
			LobbyInterface.instance.TdmKillNumber.SetActive(false);
			LobbyInterface.instance.DmKilNumber.SetActive(false);
			LobbyInterface.instance.BotKillNumber.SetActive(false);
		}
		if (ModeToSet == "DM")
		{
			LobbyInterface.instance.MaxAiOption.SetActive(false);
			LobbyInterface.instance.MaxAiOption2.SetActive(true);
			LobbyInterface.instance.MaxAiOption3.SetActive(false);
			LobbyInterface.instance.RoundTime.gameObject.SetActive(false);
			LobbyInterface.instance.ObjectFind.SetActive(false);
			LobbyInterface.instance.TdmKillNumber.SetActive(false);
			LobbyInterface.instance.DmKilNumber.SetActive(true);
			LobbyInterface.instance.BotKillNumber.SetActive(false);
		}
		if (ModeToSet == "TDM")
		{
			LobbyInterface.instance.MaxAiOption.SetActive(false);
			LobbyInterface.instance.MaxAiOption2.SetActive(true);
			LobbyInterface.instance.MaxAiOption3.SetActive(false);
			LobbyInterface.instance.RoundTime.gameObject.SetActive(false);
			LobbyInterface.instance.ObjectFind.SetActive(false);
			LobbyInterface.instance.TdmKillNumber.SetActive(true);
			LobbyInterface.instance.DmKilNumber.SetActive(false);
			LobbyInterface.instance.BotKillNumber.SetActive(false);
		}
		// Only this pair is chained with else; the earlier ifs are separate, but a single string
		// can match at most one branch anyway.
		if (ModeToSet == "Survival")
		{
			LobbyInterface.instance.MaxAiOption.SetActive(true);
			LobbyInterface.instance.MaxAiOption2.SetActive(false);
			LobbyInterface.instance.MaxAiOption3.SetActive(false);
			LobbyInterface.instance.RoundTime.gameObject.SetActive(false);
			LobbyInterface.instance.ObjectFind.SetActive(false);
			LobbyInterface.instance.TdmKillNumber.SetActive(false);
			LobbyInterface.instance.DmKilNumber.SetActive(false);
			LobbyInterface.instance.BotKillNumber.SetActive(false);
		}
		else if (ModeToSet == "YouVsBots")
		{
			LobbyInterface.instance.MaxAiOption.SetActive(false);
			LobbyInterface.instance.MaxAiOption2.SetActive(false);
			LobbyInterface.instance.MaxAiOption3.SetActive(true);
			LobbyInterface.instance.RoundTime.gameObject.SetActive(false);
			LobbyInterface.instance.ObjectFind.SetActive(false);
			LobbyInterface.instance.TdmKillNumber.SetActive(false);
			LobbyInterface.instance.DmKilNumber.SetActive(false);
			LobbyInterface.instance.BotKillNumber.SetActive(true);
		}
		// Saved even when no branch matched. Start reads it back on the next load to preselect a
		// button.
		PlayerPrefs.SetString("LastMpMode", ModeToSet);
	}
}
