/*
 * Holds mouse sensitivity, graphics quality and keyboard layout, loads them from PlayerPrefs at
 * startup and saves them on every change. The loaded scene name and IsInGame decide which UI is
 * updated. The "LOGIN" scene uses this component's own QualityLevel text and SensitivitySider, the
 * lobby uses LobbyInterface.instance, and in game it is IngameInterface.instance. In "Singleplayer
 * menu" and "CampaignMenu", OnStart changes nothing. VehicleBehaviour overwrites Sensitivity while
 * driving and restores it from OriginalSensitivity.
 */
using UnityEngine;
using UnityEngine.UI;

public class Settings : MonoBehaviour
{
	/// <summary>
	/// Assigned in Awake, so the last Settings to wake is the one every other class reaches.
	/// </summary>
	public static Settings instance;

	public float Sensitivity = 1.5f;

	/// <summary>
	/// The value ExitVehicle restores. The load and update paths keep it equal to Sensitivity,
	/// except the non-login default, where it is 1.5 while Sensitivity is 3.
	/// </summary>
	public float OriginalSensitivity;

	public Slider SensitivitySider;

	public bool IsInGame;

	public Text QualityLevel;

	public KeyboardStyle style;

	private void Awake()
	{
		instance = this;
		// The inspector value is the fallback when nothing is saved. SettingsModifier.Awake reads
		// this field, so this must run first.
		style = (KeyboardStyle)PlayerPrefs.GetInt("KeyboardStyle", (int)style);
	}

	private void Start()
	{
		OnStart();
	}

	public void OnStart()
	{
		if (Application.loadedLevelName != "Singleplayer menu" && Application.loadedLevelName != "CampaignMenu")
		{
			if (Application.loadedLevelName == "LOGIN")
			{
				// GetFloat returns 0 for a missing key, so 0 means "never saved". A stored value
				// is clamped to 0.1–10; for example, 25 loads as 10.
				if (PlayerPrefs.GetFloat("sensitivity") != 0f)
				{
					Sensitivity = Mathf.Clamp(PlayerPrefs.GetFloat("sensitivity"), 0.1f, 10f);
					OriginalSensitivity = Sensitivity;
					SensitivitySider.value = Sensitivity;
				}
				else
				{
					// Login-scene default when nothing is saved.
					Sensitivity = 2f;
					OriginalSensitivity = 2f;
					SensitivitySider.value = Sensitivity;
				}
			}
			else if (PlayerPrefs.GetFloat("sensitivity") != 0f)
			{
				Sensitivity = Mathf.Clamp(PlayerPrefs.GetFloat("sensitivity"), 0.1f, 10f);
				OriginalSensitivity = Sensitivity;
				if (!IsInGame)
				{
					if (LobbyInterface.instance != null)
					{
						LobbyInterface.instance.Sensitivity.value = Sensitivity;
					}
				}
				else
				{
					IngameInterface.instance.Sensitivity.value = Sensitivity;
				}
			}
			else
			{
				// Non-login default. Sensitivity is 3 but OriginalSensitivity is 1.5, so leaving a
				// vehicle before any change sets Sensitivity to 1.5.
				Sensitivity = 3f;
				OriginalSensitivity = 1.5f;
				if (!IsInGame)
				{
					if (LobbyInterface.instance != null)
					{
						LobbyInterface.instance.Sensitivity.value = Sensitivity;
					}
				}
				else
				{
					IngameInterface.instance.Sensitivity.value = Sensitivity;
				}
			}
			if (PlayerPrefs.HasKey("quality"))
			{
				// The saved index is applied as stored; without one, level 3 is used. Either way
				// ApplyFeedback then shows the level's name.
				QualitySettings.SetQualityLevel(PlayerPrefs.GetInt("quality"));
				ApplyFeedback();
			}
			else
			{
				QualitySettings.SetQualityLevel(3);
				ApplyFeedback();
			}
			if (PlayerPrefs.HasKey("KeyboardStyle"))
			{
				// Any stored value other than 0 is treated as zqsd. UpdateKeyboardStyle writes the
				// key back in normalised form.
				if (PlayerPrefs.GetInt("KeyboardStyle") == 0)
				{
					UpdateKeyboardStyle(KeyboardStyle.wasd);
				}
				else
				{
					UpdateKeyboardStyle(KeyboardStyle.zqsd);
				}
			}
		}
	}

	public void ApplyFeedback()
	{
		if (Application.loadedLevelName != "Singleplayer menu" && Application.loadedLevelName != "LOGIN" && Application.loadedLevelName != "CampaignMenu")
		{
			if (!IsInGame)
			{
				if (LobbyInterface.instance != null)
				{
					// The label is the current level's entry in QualitySettings.names.
					LobbyInterface.instance.QualityLevel.text = QualitySettings.names[QualitySettings.GetQualityLevel()];
				}
			}
			else
			{
				IngameInterface.instance.QualityLevel.text = QualitySettings.names[QualitySettings.GetQualityLevel()];
			}
		}
		else if (Application.loadedLevelName == "LOGIN")
		{
			QualityLevel.text = QualitySettings.names[QualitySettings.GetQualityLevel()];
		}
	}

	public void SetNextQualityLevel()
	{
		QualitySettings.IncreaseLevel();
		// Only the "LOGIN" name is checked here. In any other scene the lobby or in-game label is
		// chosen by IsInGame alone.
		if (Application.loadedLevelName == "LOGIN")
		{
			QualityLevel.text = QualitySettings.names[QualitySettings.GetQualityLevel()];
		}
		else if (!IsInGame)
		{
			LobbyInterface.instance.QualityLevel.text = QualitySettings.names[QualitySettings.GetQualityLevel()];
		}
		else
		{
			IngameInterface.instance.QualityLevel.text = QualitySettings.names[QualitySettings.GetQualityLevel()];
		}
		// Saves the level actually reached after the step, and OnStart reapplies it on the next
		// load.
		PlayerPrefs.SetInt("quality", QualitySettings.GetQualityLevel());
	}

	public void SetPreviousQualityLevel()
	{
		QualitySettings.DecreaseLevel();
		if (Application.loadedLevelName == "LOGIN")
		{
			QualityLevel.text = QualitySettings.names[QualitySettings.GetQualityLevel()];
		}
		else if (!IsInGame)
		{
			LobbyInterface.instance.QualityLevel.text = QualitySettings.names[QualitySettings.GetQualityLevel()];
		}
		else
		{
			IngameInterface.instance.QualityLevel.text = QualitySettings.names[QualitySettings.GetQualityLevel()];
		}
		PlayerPrefs.SetInt("quality", QualitySettings.GetQualityLevel());
	}

	public void UpdateSensitivity(float sens)
	{
		// Uses the same 0.1–10 range as loading. For example, 0 becomes 0.1, so a saved
		// sensitivity is never 0 and is never read as "never saved".
		Sensitivity = Mathf.Clamp(sens, 0.1f, 10f);
		OriginalSensitivity = Sensitivity;
		PlayerPrefs.SetFloat("sensitivity", Sensitivity);
	}

	public void UpdateKeyboardStyle(KeyboardStyle s)
	{
		// Stored as the enum's integer. OnStart reads 0 as wasd.
		PlayerPrefs.SetInt("KeyboardStyle", (int)s);
		style = s;
	}
}
