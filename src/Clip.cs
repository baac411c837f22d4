using System;
using UnityEngine;

/// <summary>
/// An enemy animation as set in the inspector: the name AI asks for, the clip to play, and its
/// speed and wrap mode.
/// </summary>
[Serializable]
public class Clip
{
    public string name;
    public AnimationClip animationClip;
    public float speed = 1;
    public WrapMode wrapMode;
}
