/*
 * Holds the validators for a program's fertilizer entries and the lookup data they check against.
 * That data is pump, valve and meter dictionaries set through async setters, each of which awaits
 * CheckModules after storing its value. Meters are not looked up here; GetMeters raises
 * RetrieveMeters so a subscriber can supply the program and fert meters for a given entry. The
 * constructor resolves the cache service from the MEF container and caches the liter unit.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition.Hosting;
using System.Threading.Tasks;
using SYTAREX.Domain;
using SYTAREX.Service.Interfaces.DataEntities;

namespace SYTAREX.Application.Validation
{
    public class ValidationIrrigationFerts : ValidationListBase<ValidationIrrigationFert>
    {
        public ICacheData cacheService;

        public Unit liter0_1Unit;

        /// <summary>
        /// Subscribers are expected to fill ProgramMeter and FertMeter on the event args; GetMeters
        /// reads them back after the handlers return.
        /// </summary>
        public event EventHandler<RetrieveMeterEventArgs> RetrieveMeters;

        public class RetrieveMeterEventArgs : EventArgs
        {
            /// <summary>
            /// The entry the meters are requested for; it is fixed at construction, while the two
            /// meter properties stay writable for the handler.
            /// </summary>
            public IrrigationProgramFert Fert { get; private set; }

            public MeterLookupData ProgramMeter { get; set; }

            public MeterLookupData FertMeter { get; set; }

            public RetrieveMeterEventArgs(IrrigationProgramFert Fert)
            {
                this.Fert = Fert;
            }
        }

        public ValidationIrrigationFerts(CompositionContainer container, ObservableCollection<IrrigationProgramFert> irrProgramFertList) :
            base(irrProgramFertList)
        {
            this.Container = container;
            // GetExportedValue throws if the container has no single ICacheData export, so
            // construction needs that export registered.
            cacheService = Container.GetExportedValue<ICacheData>();
            liter0_1Unit = cacheService.GetUnit((int)Unit.Units.Liter);
        }

        public void GetMeters(IrrigationProgramFert fert, out MeterLookupData programMeter, out MeterLookupData fertPumpMeter)
        {
            programMeter = null;
            fertPumpMeter = null;
            RetrieveMeterEventArgs args = new RetrieveMeterEventArgs(fert);

            // With no subscriber, both out values remain null rather than throwing.
            if (RetrieveMeters != null)
            {
                RetrieveMeters(this, args);
                programMeter = args.ProgramMeter;
                fertPumpMeter = args.FertMeter;
            }
        }

        /// <summary>
        /// No list-wide validations are registered, so fertilizer entries get no cross-entry
        /// uniqueness checks from this list.
        /// </summary>
        public override void GetListValidations()
        {
        }

        /// <summary>
        ///  Sets the meter's dictionary
        /// </summary>
        /// <param name="value"> key is the meter (water meter or fert meter) number, the value is the entity of the meter </param>
        public async Task SetMetersDic(Dictionary<int, MeterLookupData> value)
        {
            // The field is assigned before CheckModules is awaited, so that call already sees the
            // new dictionary.
            metersDic = value;

            await CheckModules();
        }

        /// <summary>
        /// Backing field; the property setter also reaches it only through SetMetersDic.
        /// </summary>
        Dictionary<int, MeterLookupData> metersDic;

        /// <summary>
        /// get the meter's dictionary, to set call the method SetMetersDic
        /// </summary>
        public Dictionary<int, MeterLookupData> MetersDic
        {
            get { return metersDic; }
            // The setter wraps the async setter in Common.Utilities.AwaitTask with 50 as its
            // second argument, while the getter returns the field directly.
            set { Common.Utilities.AwaitTask(async () => { await SetMetersDic(value); }, 50); }
        }

        public async Task SetValvesDic(Dictionary<int, DigitalOutputLookupData> value)
        {
            valvesDic = value;

            await CheckModules();
        }

        /// <summary>
        /// Keyed by output id; the fert validator sums GroundArea from it for the program's
        /// digital-output valves.
        /// </summary>
        Dictionary<int, DigitalOutputLookupData> valvesDic;

        /// <summary>
        /// get the valves' dictionary, to set call the method SetValvesDic
        /// </summary>
        public Dictionary<int, DigitalOutputLookupData> ValvesDic
        {
            get { return valvesDic; }
            set { Common.Utilities.AwaitTask(async () => { await SetValvesDic(value); }, 50); }
        }

        /// <summary>
        /// Keyed by pump id; the fert validator looks up IrrigationProgramFert.FertPumpId here.
        /// </summary>
        Dictionary<int, FertPumpLookupData> fertPumpsDic;

        public async Task SetFertPumpsDic(Dictionary<int, FertPumpLookupData> value)
        {
            fertPumpsDic = value;

            await CheckModules();
        }

        public Dictionary<int, FertPumpLookupData> FertPumpsDic
        {
            get { return fertPumpsDic; }
            set { Common.Utilities.AwaitTask(async () => { await SetFertPumpsDic(value); }, 50); }
        }

        public Project Project { get; set; }
    }
}
