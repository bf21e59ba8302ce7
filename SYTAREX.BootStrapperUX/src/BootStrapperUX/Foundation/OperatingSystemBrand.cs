/*
 * Windows releases as numbered codes; each value is set explicitly, and the numbers do not follow
 * release order (Windows7 is 3, WindowsServer2003 is 5), so numeric comparison does not mean older
 * or newer.
 */
namespace SYTAREX.BootStrapperUX.Foundation
{
    public enum OperatingSystemBrand
    {
        XP = 0,
        Vista = 1,
        WindowsServer2008 = 2,
        Windows7 = 3,
        WindowsServer2008R2 = 4,
        WindowsServer2003 = 5,
        WindowsServer2003R2 = 6,
        WindowsServer2012 = 7,
        WindowsServer2012R2 = 8,
        WindowsServer2016 = 9,
        WindowsServer2016OrNewer = 10,
        Windows8 = 11,
        Windows8_1 = 12,
        Windows10 = 13,
        Windows10OrNewer = 14,
        Win95 = 15,
        Win98 = 16,
        Win98SE = 17,
        WinME = 18,
        WinNT = 19,
        Win2000 = 20,
        Unknown = 21
    }
}
