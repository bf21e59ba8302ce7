/*
 * Declares two debt option values, numbered from one, so no member equals zero.
 */
namespace SYTAREX.Application
{
    public enum DebtOptionsEnum
    {
        LastOnly = 1,
        Accumulative = 2
    }
}
