/*
 * Creates DOValve entities with default settings and copies a subset of settings between valves.
 * Both CreateDOValve overloads build a new DOValve and run SetDefault(doValve, fuId). That method
 * also takes flow and ground area units and decimal places from the project returned by
 * ProjectBL.GetProject. The async path then names the valve through
 * ValidationDOValves.GetNextEmptyValue, using a prefix adjusted by the field unit access id.
 */
using SYTAREX.Application.Validation;
using SYTAREX.Domain;
using SYTAREX.Resources;
using System.ComponentModel.Composition;
using System.Threading.Tasks;

namespace SYTAREX.Application.Factories
{
    [Export]
    public class DOValveFactory
    {
        #region Create
        public DefaultsId DefaultId { get; set; }

        public DOValve CreateDOValve(int fuId)
        {
            //create the DOValve
            DOValve doValve = new DOValve();

            // Only this overload assigns a ValveAccumulation; the async CreateDOValve does not set
            // it.
            doValve.ValveAccumulation = new ValveAccumulation();  // Enh.302 BatchManager 

            //set the default values
            SetDefault(doValve, fuId);

            return doValve;
        }

        #endregion

        #region Other Methods
        /// <summary>
        /// Copies IsBurst, RecordHistory and SolenoidType only. The target's FieldUnitId, Name and
        /// project-derived units are kept.
        /// </summary>
        public void CopyFromOther(DOValve source, DOValve target)
        {
            target.IsBurst = source.IsBurst;
            target.RecordHistory = source.RecordHistory;
            target.SolenoidType = source.SolenoidType;
        }

        public void SetDefault(DOValve doValve, int fuId)
        {
            //some props are set to FK or PK, they will be updated on the hub side and the appropriate update will be pushed to the client
            doValve.FieldUnitId = fuId;
            doValve.Description = string.Empty; 
            doValve.Efficiency = 1.0;
            doValve.RecordHistory = false;
            doValve.IsBurst = false;
            doValve.SolenoidType = 0;
            Project prj = ProjectBL.GetProject();
            // When there is no project, this method leaves FlowUnit, FlowDecimalPlaces,
            // GroundAreaUnit and GroundAreaDecimalPlaces unassigned.
            if (prj != null)
            {
                doValve.FlowUnit = prj.WaterFlowUnit;
                doValve.FlowDecimalPlaces = prj.WaterFlowDecimalPlaces;
                doValve.GroundAreaUnit = prj.GroundAreaUnit;
                doValve.GroundAreaDecimalPlaces = prj.GroundAreaDecimalPlaces;
            }

            //Accumulation
            doValve.AccDay = 0;
            doValve.AccYesterday = 0;
            doValve.AccWeek = 0;
            doValve.AccMonth = 0;
            doValve.AccYear = 0;

        }
        #endregion


        public async Task<DOValve> CreateDOValve(int fuId,ValidationDOValves validationList,int? fieldUnitAccessId)
        {
            //create the DOValve
            DOValve doValve = new DOValve();

            //set the default values
            await SetDefault(doValve, fuId,validationList,fieldUnitAccessId);

            return doValve;
        }
        
        public async Task SetDefault(DOValve doValve, int fuId,ValidationDOValves validationList,int? fieldUnitAccessId)
        {
            SetDefault(doValve,fuId);
            string nameStart = IccDictionary.IOConnectionDef_DigitalOutputAutoNameStart;
            nameStart = ProjectBL.GetNewNameStart(fieldUnitAccessId, nameStart);
            doValve.Name = await validationList.GetNextEmptyValue("Name", nameStart);
        }
    }
}
