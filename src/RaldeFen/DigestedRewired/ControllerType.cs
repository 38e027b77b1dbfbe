/*
 * Controller families numbered 0 to 6, with Generic as the default zero value.
 */
namespace RaldeFen.DigestedRewired
{
    public enum ControllerType
    {
        Generic = 0,
        Xbox360 = 1,
        XboxOne = 2,
        Sony = 3,
        Steam = 4,
        SwitchPro = 5,
        Keyboard = 6
    }
}
