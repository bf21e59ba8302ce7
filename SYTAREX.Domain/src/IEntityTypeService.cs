using System.ComponentModel.Composition;
using System.Reflection;
using SYTAREX.Domain;

namespace SYTAREX.Application.Services
{
    /// <summary>
    /// Reflection data of the domain entities as the validators take it from the MEF container.
    /// It lives beside EntityTypeService, outside the assembly of CacheData: the program's
    /// composition adds the assemblies of both to one catalog, and one assembly added twice
    /// would export it twice.
    /// </summary>
    public interface IEntityTypeService
    {
        PropertyInfo GetNavigationProperty(object entity, string property);
    }

    /// <summary>
    /// The MEF export of the domain's EntityTypeService, which does the work.
    /// </summary>
    [Export(typeof(IEntityTypeService))]
    public class EntityTypeServiceExport : EntityTypeService, IEntityTypeService
    {
    }
}
