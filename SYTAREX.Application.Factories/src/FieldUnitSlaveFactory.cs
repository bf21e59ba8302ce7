/*
 * Creates IRRInetMSlave entities for a field unit and copies module type, router flag and link
 * between slaves. Both create paths set FieldUnitId and ForceEnterInstallationData through
 * FillDefault(slave, fuId). The async path then assigns Name from
 * ValidationFUSlaves.GetNextEmptyValue, using a prefix adjusted by ProjectBL.GetNewNameStart.
 */
using SYTAREX.Application.Validation;
using SYTAREX.Domain;
using SYTAREX.Resources;
using System.ComponentModel.Composition;
using System.Threading.Tasks;

namespace SYTAREX.Application.Factories
{
    [Export]
    public class FieldUnitSlaveFactory
    {
        #region Create
        public DefaultsId DefaultId { get; set; }

        public async Task<IRRInetMSlave> CreateFieldUnitSlave(int fuId, ValidationFUSlaves validationList, int? fieldUnitAccessId)
        {
            IRRInetMSlave slave = new IRRInetMSlave();

            //set the default values
            await FillDefault(slave, fuId, validationList, fieldUnitAccessId);

            return slave;
        }
        public IRRInetMSlave CreateFieldUnitSlave(int fuId)
        {
            IRRInetMSlave slave = new IRRInetMSlave();

            //set the default values
            FillDefault(slave, fuId);

            return slave;
        }
        #endregion

        #region Other Methods
        public void CopyFromAnother(IRRInetMSlave source, IRRInetMSlave target)
        {
            target.IOModuleTypeId = source.IOModuleTypeId;
            target.IsRouter = source.IsRouter;
            target.Link = source.Link;
        }

        /// <summary>
        /// The synchronous defaults run first and the name is awaited afterwards, so the created
        /// slave is returned only once Name is set.
        /// </summary>
        public async Task FillDefault(IRRInetMSlave slave, int fuId, ValidationFUSlaves validationList,int? fieldUnitAccessId)
        {
            FillDefault(slave, fuId);
            string nameStart = IccDictionary.Factory_IRRInetMSlave;
            nameStart = ProjectBL.GetNewNameStart(fieldUnitAccessId, nameStart);
            slave.Name = await validationList.GetNextEmptyValue("Name", nameStart);
        }

        public void FillDefault(IRRInetMSlave slave, int fuId)
        {
            //some props are set to FK or PK, they will be updated on the hub side and the appropriate update will be pushed to the client
            slave.FieldUnitId = fuId;
            // New slaves start with ForceEnterInstallationData true, as field units do in
            // FieldUnitFactory.FillDefault.
            slave.ForceEnterInstallationData = true;
        }
        #endregion
    }
}
