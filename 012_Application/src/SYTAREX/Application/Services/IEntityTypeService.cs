using System.ComponentModel.Composition;
using System.Reflection;
using SYTAREX.Domain;

namespace SYTAREX.Application.Services
{
    /// <summary>
    /// Reflection data of the domain entities as the validators take it from the MEF container.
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
