using SYTAREX.Domain;

namespace SYTAREX.Application
{
    /// <summary>
    /// The cached catalogues (units, module types) as the validators take them from the MEF
    /// container; CacheData exports itself under this contract.
    /// </summary>
    public interface ICacheData
    {
        Unit GetUnit(int unitId);

        IOModuleType GetModuleType(int moduleTypeId);
    }
}
