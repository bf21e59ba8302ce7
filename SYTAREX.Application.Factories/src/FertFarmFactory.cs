using SYTAREX.Application.Validation;
using SYTAREX.Domain;
using SYTAREX.Resources;
using System;
using System.ComponentModel.Composition;
using System.Threading.Tasks;

namespace SYTAREX.Application.Factories
{
    [Export]
    public class FertFarmFactory
    {
        #region Create
        /// <summary>
        /// Throws when validationList is null, because naming uses it.
        /// </summary>
        public async Task<FertFarm> CreateFertFarm(int fieldUnitID, ValidationFertFarms validationList,int? fieldUnitAccessId)
        {
            FertFarm fertFarm = new FertFarm();

            //set the default values
            await FillDefault(fertFarm, fieldUnitID, validationList, fieldUnitAccessId);

            return fertFarm;
        }

        public FertFarm CreateFertFarm(int fieldUnitID)
        {
            FertFarm fertFarm = new FertFarm();

            //set the default values
            FillDefault(fertFarm, fieldUnitID);

            return fertFarm;
        }
        #endregion

        /// <summary>
        /// Base defaults run first; they never set Name, so the generated name is the only one.
        /// </summary>
        public async Task FillDefault(FertFarm fertFarm,int fieldUnitID,ValidationFertFarms validationList,int? fieldUnitAccessId)
        {
            FillDefault(fertFarm, fieldUnitID);

            string nameStart = IccDictionary.Factory_FertFarmName;
            nameStart = ProjectBL.GetNewNameStart(fieldUnitAccessId,nameStart);
            fertFarm.Name = await validationList.GetNextEmptyValue("Name", nameStart);
        }

        /// <summary>
        /// Leaves Name unset; the caller must assign one.
        /// </summary>
        public void FillDefault(FertFarm fertFarm, int fieldUnitID)
        {
            //some props are set Id, they will be updated on the hub side and the appropriate update will be pushed to the client
            fertFarm.Description = string.Empty;
            fertFarm.FieldUnitID = fieldUnitID;
            fertFarm.AccessId = 0;
        }

    }
}
