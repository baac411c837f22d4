/// <summary>
/// Movement key layout. Saved as an int under "KeyboardStyle", where 0 is read back as wasd.
/// </summary>
public enum KeyboardStyle
{
    wasd = 0,
    zqsd = 1
}
