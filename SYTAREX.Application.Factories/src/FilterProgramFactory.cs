/*
 * Creates FilterProgram entities with default settings and copies flushing settings between
 * programs. SetDefault(filterProgram, fuId) resets identity, counters, configuration and all
 * remaining-time values. The async SetDefault calls it and then replaces the empty Name with the
 * value from ValidationFilterPrograms.GetNextEmptyValue. CopyFromOther copies six timing and basis
 * settings and leaves the target's ids, counters and runtime values as they are.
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
    public class FilterProgramFactory
    {

        #region Create

        public async Task<FilterProgram> CreateFilterProgram(int fuId, ValidationFilterPrograms validationList,int? fieldUnitAccessId)
        {
            FilterProgram filterProgram = new FilterProgram();

            //set the default values
            await SetDefault(filterProgram, fuId,validationList,fieldUnitAccessId);
            return filterProgram;
        }

        public FilterProgram CreateFilterProgram(int fuId)
        {
            FilterProgram filterProgram = new FilterProgram();

            //set the default values
            SetDefault(filterProgram, fuId);
            return filterProgram;
        }
        #endregion
        
        #region Other Methods
        public void CopyFromOther(FilterProgram source, FilterProgram target)
        {
            target.DelayBeforeStartFlushing = source.DelayBeforeStartFlushing;
            target.DelayBetweenFilterValves = source.DelayBetweenFilterValves;
            target.DPConsecutiveFlushes = source.DPConsecutiveFlushes;
            target.FilterBasis = source.FilterBasis;
            target.FlushDuration = source.FlushDuration;
            target.IntervalBetweenFlushing = source.IntervalBetweenFlushing;
        }

        public void SetDefault(FilterProgram filterProgram, int fuId)
        {
            //some props are set to FK or PK, they will be updated on the hub side and the appropriate update will be pushed to the client
            filterProgram.FieldUnitID =  fuId;
            // Name starts empty. The async path must run this method before naming, otherwise this
            // line would overwrite the generated name.
            filterProgram.Name = String.Empty;
            filterProgram.Description = String.Empty;
            
            filterProgram.FlushingCounter = 0;
            // The flushing counter starts at 0, and its reset time is the moment of creation in
            // UTC.
            filterProgram.FlushingCounterReset = DateTime.UtcNow;
            filterProgram.FilterListIndex = 0;
             
            filterProgram.NumOfFilterValves = 0;
            filterProgram.FilterBasis = 2;
            filterProgram.IntervalBetweenFlushing = 0;
            filterProgram.DPInput = 0;
            filterProgram.DelayBetweenFilterValves = 0;
            filterProgram.DelayBeforeStartFlushing = 0;
            filterProgram.DPConsecutiveFlushes = 3;
            filterProgram.FlushDuration = 0;
            filterProgram.FlushingValveToClose = 0;
            // Remaining-time values are zeroed so a new program carries no pending delay, interval
            // or flush.
            filterProgram.RemainingDelayBeforeStartFlushing = 0;
            filterProgram.RemainingDelayBetweenFilterValves = 0;
            filterProgram.RemainingFlushingTime = 0;
            filterProgram.RemainingIntervalBetweenFlushes = 0;
            filterProgram.AccessId = 0;
        }

        /// <summary>
        /// Order matters: base defaults run first, then the IccDictionary prefix is adjusted for
        /// the access id and used to obtain a free Name.
        /// </summary>
        public async Task SetDefault(FilterProgram filterProgram, int fuId,ValidationFilterPrograms validationList,int? fieldUnitAccessId)
        {
            SetDefault(filterProgram, fuId);
            string nameStart = IccDictionary.Factory_FilterProgram;
            nameStart = ProjectBL.GetNewNameStart(fieldUnitAccessId, nameStart);
            filterProgram.Name = await validationList.GetNextEmptyValue("Name", nameStart);
        }
        #endregion
    }
}
