using SYTAREX.Domain;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using SYTAREX.Resources;

namespace SYTAREX.Application.Factories
{
    [Export]
    public class FieldUnitHWFactory
    {
        #region Create

        /// <summary>
        /// Create a new field unit module. Properties are set to default.
        /// </summary>
        public IOModuleLocal CreateFieldUnitModule(List<IOModuleLocal> modules, FieldUnit fieldUnit)
        {
            IOModuleLocal module = new IOModuleLocal();
            // set the default values
            FillDefault(module, modules, fieldUnit);
            return module;
        }


        #endregion

        #region Other Methods

        /// <summary>
        /// Sets nothing; the module list and field unit are not read.
        /// </summary>
        public void FillDefault(IOModuleLocal module, List<IOModuleLocal> modules, FieldUnit fieldUnit)
        {
        }
        #endregion
    }

}
