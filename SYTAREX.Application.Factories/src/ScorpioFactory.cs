/*
 * Creates Scorpio records bound to a field unit and copies module settings between two of them.
 * The synchronous path links the record to the field unit id and sets ForceEnterInstallationData.
 * The async path runs that step first, then passes the resource prefix through
 * ProjectBL.GetNewNameStart with the access id and asks the validation list for the next unused
 * name. CopyFromAnother moves just IOModuleTypeId and Router.
 */
using SYTAREX.Application.Validation;
using SYTAREX.Domain;
using SYTAREX.Resources;
using System.ComponentModel.Composition;
using System.Threading.Tasks;

namespace SYTAREX.Application.Factories
{
    [Export]
    public class ScorpioFactory
    {
        #region Properties
        public DefaultsId DefaultId { get; set; }
        #endregion

        #region FactoryMethods
        public async Task<Scorpio> CreateScorpio(int fuId, ValidationFUScorpios validationList, int? fieldUnitAccessId)
        {
            var scorpio = new Scorpio();
            await SetDefault(scorpio, fuId, validationList, fieldUnitAccessId);
            return scorpio;
        }

        /// <summary>
        /// Returns an unnamed record; callers that need a name use the async overload.
        /// </summary>
        public Scorpio CreateScorpio(int fuId)
        {
            var scorpio = new Scorpio();
            SetDefault(scorpio, fuId);
            return scorpio;
        }

        public void CopyFromAnother(Scorpio source, Scorpio target)
        {
            target.IOModuleTypeId = source.IOModuleTypeId;
            target.Router = source.Router;
        }

        #endregion

        #region Private Methods

        private void SetDefault(Scorpio scorpio, int fuId)
        {
            scorpio.FieldUnitId = fuId;
            scorpio.ForceEnterInstallationData = true;
        }

        public async Task SetDefault(Scorpio scorpio, int fuId, ValidationFUScorpios validationList, int? fieldUnitAccessId)
        {
            SetDefault(scorpio, fuId);
            var newNameStart = SytarexDictionary.Factory_Scorpio;
            // The access id may be null; whatever prefix GetNewNameStart returns is the one the
            // validation list searches from.
            newNameStart = ProjectBL.GetNewNameStart(fieldUnitAccessId, newNameStart);
            scorpio.Name = await validationList.GetNextEmptyValue("Name", newNameStart);
        }

        #endregion


    }
}
