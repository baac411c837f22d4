/*
 * Pointer-driven settings control; its type decides what a click does on Settings.instance: step
 * the quality level, save the attached slider's sensitivity, or choose a keyboard layout. Awake
 * marks the layout button matching the current style as preselected, so Settings.Awake must have
 * run first. A sensitivity control also saves on pointer enter and exit, so the slider value is
 * stored whenever the pointer crosses it, not only on click.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SettingsModifier : MonoBehaviour, IPointerEnterHandler, IPointerClickHandler, IPointerExitHandler
{
	public SettingsModifierType type;

	public void Awake()
	{
		if (Settings.instance.style == KeyboardStyle.wasd)
		{
			if (type == SettingsModifierType.SetStyleWASD)
			{
				GetComponent<MenuButton>().SetSelectedOnStart = true;
			}
		}
		else if (Settings.instance.style == KeyboardStyle.zqsd && type == SettingsModifierType.SetStyleZQSD)
		{
			GetComponent<MenuButton>().SetSelectedOnStart = true;
		}
	}

	public void OnPointerClick(PointerEventData data)
	{
		switch (type)
		{
		case SettingsModifierType.PrevQual:
			Settings.instance.SetPreviousQualityLevel();
			break;
		case SettingsModifierType.NextQual:
			Settings.instance.SetNextQualityLevel();
			break;
		case SettingsModifierType.SetSensitivity:
			// Needs a Slider on the same object. UpdateSensitivity clamps the value before saving.
			Settings.instance.UpdateSensitivity(GetComponent<Slider>().value);
			break;
		case SettingsModifierType.SetStyleWASD:
			Settings.instance.UpdateKeyboardStyle(KeyboardStyle.wasd);
			break;
		case SettingsModifierType.SetStyleZQSD:
			Settings.instance.UpdateKeyboardStyle(KeyboardStyle.zqsd);
			break;
		}
	}

	public void OnPointerExit(PointerEventData data)
	{
		if (type == SettingsModifierType.SetSensitivity)
		{
			Settings.instance.UpdateSensitivity(GetComponent<Slider>().value);
		}
	}

	public void OnPointerEnter(PointerEventData data)
	{
		if (type == SettingsModifierType.SetSensitivity)
		{
			Settings.instance.UpdateSensitivity(GetComponent<Slider>().value);
		}
	}
}
