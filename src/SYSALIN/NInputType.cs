/*
 * Selects the input check a binding uses: held, pressed or released for keys and buttons, or a raw
 * axis value.
 */
namespace SYSALIN
{
    /// <summary>
    /// 输入检测方式
    /// </summary>
    public enum NInputType
    {
        Key,
        KeyDown,
        KeyUp,
        Button,
        ButtonDown,
        ButtonUp,
        AxisRaw,
    }
}
