
/*
 * Each API permission is a separate bit: read rights use bits 0–3 and write rights use bits 16–19.
 */
namespace ElreLio.AppLogic
{
    public enum ApiPermissions
    {
        GetAcc = 0x0001, 
        GetIO = 0x0002,
        GetMainLines = 0x0004,
        GetPrograms = 0x0008,
        SetIO = 0x10000,
        SetMainLines = 0x20000,
        SetProgramCurrent = 0x40000,
        SetProgramPreset = 0x80000
    }
}
