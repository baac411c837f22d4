/*
 * A Clip that also carries a walking speed, serialized with it.
 */
using System;

[Serializable]
public class WalkClip : Clip
{
    public float walkSpeed;
}
