/*
 * Combinable modifier-key flags, where None is zero and each other value is one bit.
 */
using System;

namespace HotKeyHandler
{
    [Flags]
    public enum KeyModifier
    {
        None = 0x0000,
        Alt = 0x0001,
        Ctrl = 0x0002,
        Shift = 0x0004,
        Win = 0x0008,
        NoRepeat = 0x4000
    }
}
