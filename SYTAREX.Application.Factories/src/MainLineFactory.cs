/*
 * Creates MainLine entities with default settings and copies valve timing and control settings
 * between lines. The private SetDefault(mainLine, fuId) holds all defaults and is reached from the
 * synchronous CreateMainLine or from the public async SetDefault. The async path then names the
 * line only when a ValidationMainLines list is given. CopyFromOther copies ten settings and leaves
 * the target's ids, links and status untouched.
 */
using SYTAREX.Application.Validation;
using SYTAREX.Domain;
using SYTAREX.Resources;
using System;
using System.ComponentModel.Composition;
using System.Threading.Tasks;

namespace SYTAREX.Application.Factories
{
    [Export]
    public class MainLineFactory
    {
        #region Create
        public async Task<MainLine> CreateMainLine(int fuId, ValidationMainLines validationList, int? fieldUnitAccessId)
        {
            MainLine mainLine = new MainLine();

            //set the default values
            await SetDefault(mainLine, fuId, validationList, fieldUnitAccessId);

            return mainLine;
        }

        public MainLine CreateMainLine(int fuId)
        {
            MainLine mainLine = new MainLine();

            //set the default values
            SetDefault(mainLine, fuId);

            return mainLine;
        }
        #endregion

        #region Other Methods

        public void CopyFromOther(MainLine source, MainLine target)
        {
            target.BurstControl = source.BurstControl;
            target.IsMainStayOpen = source.IsMainStayOpen;
            target.LeakControl = source.LeakControl;
            target.LineFillTime = source.LineFillTime;
            target.MainValveCloseDelay = source.MainValveCloseDelay;
            target.MainValveOpenDelay = source.MainValveOpenDelay;
            target.SuspendFlowControlWhenFlushing = source.SuspendFlowControlWhenFlushing;
            target.UnopenTimeout = source.UnopenTimeout;
            target.MainValveOpenFirst = source.MainValveOpenFirst;
            target.MainValveCloseFirst = source.MainValveCloseFirst;
        }

        /// <summary>
        /// This method is private, so outside code resets a line only through the async overload.
        /// Links to the meter, fert pumps, filter program, fert farm and main valve all start at 0.
        /// </summary>
        private void SetDefault(MainLine mainLine, int fuId)
        {
            //some props are set Id, they will be updated on the hub side and the appropriate update will be pushed to the client
            mainLine.FieldUnitId = fuId;
            mainLine.Name = string.Empty;
            mainLine.Description = string.Empty;
            mainLine.AccessId = 0;
            mainLine.MeterID = 0;
            mainLine.MeterType = 0;
            mainLine.IsMainStayOpen = false;
            mainLine.LineFillTime = 360;
            mainLine.LeakControl = 3;
            mainLine.SuspendFlowControlWhenFlushing = true;
            mainLine.BurstControl = 3;
            mainLine.FertPump1 = 0;
            mainLine.FertPump2 = 0;
            mainLine.FertPump3 = 0;
            mainLine.FertPump4 = 0;
            mainLine.FilterProgramID = 0;
            mainLine.FertFarmId = 0;
            mainLine.MainValveCloseDelay = 0;
            mainLine.MainValveOpenDelay = 0;
            mainLine.MainValve = 0;
            mainLine.UnopenTimeout = 420; //7 minutes
            mainLine.Status = 2;
            mainLine.Alarm = 0;
            mainLine.MainValveOpenFirst = false;
            // MainValveOpenFirst starts false and MainValveCloseFirst true; both are among the
            // settings CopyFromOther carries.
            mainLine.MainValveCloseFirst = true;
            mainLine.CentralFertMainLineId = 0;
            mainLine.IsCentralFert = false;
        }

        public async Task SetDefault(MainLine mainLine, int fuId, ValidationMainLines validationList,int? fieldUnitAccessId)
        {
            SetDefault(mainLine, fuId);
            // With a null validationList, the name stays the empty string set in the base
            // defaults, so callers without a list get an unnamed line.
            if (validationList != null)
            {
                string nameStart = IccDictionary.Factory_MainLine;
                nameStart = ProjectBL.GetNewNameStart(fieldUnitAccessId, nameStart);
                mainLine.Name = await validationList.GetNextEmptyValue("Name", nameStart);
            }
        }
        #endregion
    }
}
