/// <summary>
/// Input platform ids stored in one byte; Windows and MainKeyboard alias MOUSE_KEYBOARD.
/// </summary>
public enum Platform : byte
{
    MOUSE_KEYBOARD = 0,
    PS4 = 1,
    PS5 = 2,
    XBOX = 3,
    SWITCH = 4,
    Windows = MOUSE_KEYBOARD, MainKeyboard = MOUSE_KEYBOARD
}
