/*
 * Five Win32 virtual-key codes, named as in the Windows headers.
 */
namespace VelriFen.Win32
{
    public enum VirtualKeys
    {
        VK_SHIFT = 0x10,
        VK_CONTROL = 0x11,
        VK_MENU = 0x12,
        VK_PAUSE = 0x13,
        VK_CAPITAL = 0x14
    }
}
