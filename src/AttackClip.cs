using System;

/// <summary>
/// An attack animation; the hit lands secondsToDoAttack after it starts.
/// </summary>
[Serializable]
public class AttackClip : Clip
{
    public float secondsToDoAttack;
}
