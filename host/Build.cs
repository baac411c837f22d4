// The host's scene-building helpers: what a scene file would hold, made in code with blank
// placeholder art.
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Builds scene content in code. Go makes a plain GameObject and Ui makes one with a RectTransform;
/// both parent it without moving it and switch it on or off last. The extension Add attaches a
/// component and runs an optional initializer on it before returning it, so each widget builder
/// (Text, Image, Button, UiButton, Field, Slider) reads as one chained expression. The Sprite,
/// Texture, Clip and Anim helpers return named objects with no content, so anything that needs art
/// gets a blank placeholder named after what it stands in for.
/// </summary>
public static class B
{
    public static GameObject Go(string name, Transform parent = null, bool active = true)
    {
        GameObject go = new GameObject(name);
        // SetParent with false keeps the object's local position, rotation and scale, so positions
        // set later are relative to the parent.
        if (parent != null) go.transform.SetParent(parent, false);
        // Activity is set after parenting, so with active false every component added afterwards
        // goes onto an already inactive object.
        go.SetActive(active);
        return go;
    }

    public static GameObject Ui(string name, Transform parent, bool active = true)
    {
        GameObject go = new GameObject(name, typeof(RectTransform));
        if (parent != null) go.transform.SetParent(parent, false);
        go.SetActive(active);
        return go;
    }

    public static T Add<T>(this GameObject go, Action<T> init = null) where T : Component
    {
        T c = go.AddComponent<T>();
        // The initializer runs right after AddComponent and before the caller gets the component,
        // so its fields are filled before anything else reads them.
        if (init != null) init(c);
        return c;
    }

    public static GameObject Canvas(string name)
    {
        GameObject go = Ui(name, null);
        go.Add<Canvas>();
        return go;
    }

    public static Text Text(Transform parent, string name, string text = "", bool active = true)
    {
        return Ui(name, parent, active).Add<Text>(t => t.text = text);
    }

    public static Image Image(Transform parent, string name, bool active = true)
    {
        // The sprite is a blank placeholder named after the object.
        return Ui(name, parent, active).Add<Image>(i => i.sprite = Sprite(name));
    }

    /// <summary>A MenuButton (with its Image and a label) doing the given action.</summary>
    public static MenuButton Button(Transform parent, string name, ButtonAction action, string label = null, string kind = "")
    {
        GameObject go = Ui(name, parent);
        go.Add<Image>(i => i.color = new Color(0.2f, 0.2f, 0.2f, 1f));
        MenuButton b = go.Add<MenuButton>(m =>
        {
            m.action = action;
            m.kind = kind;
            m.SelectedColor = new Color(1f, 0.6f, 0f, 1f);
        });
        // The child Label is made only when a label is given; with null, the caller can add its
        // own text child instead.
        if (label != null) Text(go.transform, "Label", label);
        return b;
    }

    /// <summary>A UI Button (with its Image and a label) wired to what its click does, as a scene wires one.</summary>
    public static Button UiButton(Transform parent, string name, string label, Action onClick)
    {
        GameObject go = Ui(name, parent);
        go.Add<Image>();
        Button b = go.Add<Button>(x => x.onClick.AddListener(onClick));
        Text(go.transform, "Label", label);
        return b;
    }

    public static InputField Field(Transform parent, string name)
    {
        GameObject go = Ui(name, parent);
        go.Add<Image>();
        return go.Add<InputField>();
    }

    public static Slider Slider(Transform parent, string name, float min, float max, float value)
    {
        return Ui(name, parent).Add<Slider>(s => { s.minValue = min; s.maxValue = max; s.value = value; });
    }

    public static void EventSystem() { Go("EventSystem").Add<EventSystem>(); }

    // Blank placeholder art: named objects with no content.
    public static Sprite Sprite(string name) { return new Sprite { name = name }; }
    public static Texture2D Texture(string name) { return new Texture2D { name = name }; }
    public static AudioClip Clip(string name) { return new AudioClip { name = name, m_Length = 1f }; }
    public static AnimationClip Anim(string name, float length = 1f, WrapMode wrap = WrapMode.Default)
    {
        return new AnimationClip { name = name, m_Length = length, wrapMode = wrap };
    }
}
