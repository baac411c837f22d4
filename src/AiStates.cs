/// <summary>
/// State of a multiplayer bot; a hit on an idle bot turns it to Attack.
/// </summary>
public enum AiStates
{
    Idle,
    Attack
}
