/*
 * Fetches chart data from the chart service and keeps the results as state on this object. Each
 * public call builds a ChartRequest, runs it through ExecuteAsync and expands any serialized
 * ZipData blocks into the response's typed lists. It then copies those lists into the
 * channel-group properties, stamping type codes as it goes. GetChannelsLookup also returns the
 * combined lookup entries. GetChartData returns nothing and also stores the chart elements and the
 * history dictionary. Uncompress must run before the fill steps, which read lists it may have
 * filled from ZipData.
 */
using System.Collections.Generic;
using System;
using System.Threading.Tasks;
using SYTAREX.Service.Interfaces;
using SYTAREX.Service.Interfaces.ReportDef;
using ChartReport = SYTAREX.Service.Interfaces.ReportDef.ChartReport;
using SYTAREX.Service.Helper;

namespace SYTAREX.Application
{
    public class ChartSAL : CommonSAL<IChartService>
    {
        /// <summary>
        /// Sends only the channel list, with no time range, and returns the flattened lookup
        /// entries. The channel-group properties are set as a side effect. A null response returns
        /// an empty list.
        /// </summary>
        public async Task<List<LookupData>> GetChannelsLookup(List<ChartElement> list)
        {
            var service = ServiceHelper.GetService<IChartService>();
            ChartRequest request = new ChartRequest();
            request.Channels = list;
            ChartResponse response = null;

            response = await ExecuteAsync(service, async (s) => await s.GetChartData(request));
            // Runs before the fill step so that zipped blocks are already expanded into the
            // response's lists.
            Uncompress(response);
            return FillChannelsLookupData(response);
        }

        /// <summary>
        /// Walks the channel groups in a fixed order, from digital inputs down to fert tanks. Each
        /// group is stored in its matching property, and every item gets its ItemType code before
        /// the group's lookup entries are built and appended to one combined list. A group that
        /// arrives null sets its property to null and adds nothing. For example, three digital
        /// inputs and two analog inputs with every other group null give five entries, the three
        /// digital-input entries first.
        /// </summary>
        private List<LookupData> FillChannelsLookupData(ChartResponse response)
        {
            var lookupList = new List<LookupData>();

            // A null response returns an empty list and leaves every stored property as the
            // previous call left it.
            if (response == null) return lookupList;

            DigitalInputs = response.DigitalInputs;
            if (DigitalInputs != null)
            {
                foreach (var item in DigitalInputs) item.ItemType = (int)SYTAREX.Service.Interfaces.DataEntities.ChannelTypes.DI;
                lookupList.AddRange(LookupData.BuildLookupDataList(DigitalInputs));
            }

            DigitalOutputs = response.DigitalOutputs;
            if (DigitalOutputs != null)
            { 
                foreach (var item in DigitalOutputs) item.ItemType = (int)SYTAREX.Service.Interfaces.DataEntities.ChannelTypes.DO;
                lookupList.AddRange(LookupData.BuildLookupDataList(DigitalOutputs));
            }

            AnalogInputs = response.AnalogInputs;
            if (AnalogInputs != null)
            {
                foreach (var item in AnalogInputs)
                {
                    item.ItemType = (int)SYTAREX.Service.Interfaces.DataEntities.ChannelTypes.AI;
                    // The analog-style groups (analog inputs and outputs, virtual analogs, sensor
                    // digital inputs and calculated analogs) copy Unit into AccessId. The meter
                    // groups copy FlowUnit instead. The flag, digital, calculated digital, program
                    // and tank groups leave AccessId as received.
                    item.AccessId = item.Unit;
                }
                lookupList.AddRange(LookupData.BuildLookupDataList(AnalogInputs));
            }

            AnalogOutputs = response.AnalogOutputs;
            if (AnalogOutputs != null)
            {
                foreach (var item in AnalogOutputs)
                {
                    item.ItemType = (int)SYTAREX.Service.Interfaces.DataEntities.ChannelTypes.AO;
                    item.AccessId = item.Unit;
                }
                lookupList.AddRange(LookupData.BuildLookupDataList(AnalogOutputs));
            }

            MeterDIs = response.MeterDIs;
            if (MeterDIs != null)
            {
                foreach (var item in MeterDIs) 
                {
                    item.ItemType = (int)SYTAREX.Service.Interfaces.DataEntities.ChannelTypes.MDI;
                    item.AccessId = item.FlowUnit;
                }
                lookupList.AddRange(LookupData.BuildLookupDataList(MeterDIs));
            }

            VirtualAIs = response.VirtualAIs;
            if (VirtualAIs != null)
            {
                foreach (var item in VirtualAIs)
                {
                    item.ItemType = (int)SYTAREX.Service.Interfaces.DataEntities.ChannelTypes.VAI;
                    item.AccessId = item.Unit;
                }
                    lookupList.AddRange(LookupData.BuildLookupDataList(VirtualAIs));
            }

            VirtualMeters = response.VirtualMeters;
            if (VirtualMeters != null)
            {
                foreach (var item in VirtualMeters)
                {
                    item.ItemType = (int)SYTAREX.Service.Interfaces.DataEntities.ChannelTypes.VMDI;
                    item.AccessId = item.FlowUnit;
                }
                lookupList.AddRange(LookupData.BuildLookupDataList(VirtualMeters));
            }

            InternalFlags = response.InternalFlags;
            if (InternalFlags != null)
            {
                foreach (var item in InternalFlags) item.ItemType = (int)SYTAREX.Service.Interfaces.DataEntities.ChannelTypes.InternalFlag;
                lookupList.AddRange(LookupData.BuildLookupDataList(InternalFlags));
            }

            ExternalFlags = response.ExternalFlags;
            if (ExternalFlags != null)
            {
                foreach (var item in ExternalFlags) item.ItemType = (int)SYTAREX.Service.Interfaces.DataEntities.ChannelTypes.ExternalFlag;
                lookupList.AddRange(LookupData.BuildLookupDataList(ExternalFlags));
            }

            LogicFlags = response.LogicFlags;
            if (LogicFlags != null)
            {
                foreach (var item in LogicFlags) item.ItemType = (int)SYTAREX.Service.Interfaces.DataEntities.ChannelTypes.LogicFlag;
                lookupList.AddRange(LookupData.BuildLookupDataList(LogicFlags));
            }

            SensorDIs = response.SensorDIs;
            if (SensorDIs != null)
            {
                foreach (var item in SensorDIs) 
                {
                    item.ItemType = (int)SYTAREX.Service.Interfaces.DataEntities.ChannelTypes.SDI;
                    item.AccessId = item.Unit;
                }
                    lookupList.AddRange(LookupData.BuildLookupDataList(SensorDIs));
            }

            CalcValueAnalogs = response.CalcValueAnalogs;
            if (CalcValueAnalogs != null)
            {
                foreach (var item in CalcValueAnalogs)
                {
                    // Calculated analogs and calculated digitals share the SensorLookupData type
                    // but get different type codes, and only this group takes AccessId from Unit.
                    item.ItemType = (int)SYTAREX.Service.Interfaces.DataEntities.ChannelTypes.STRUCT_TYPE_CALCVALUE_A_SENSOR_ID; 
                    item.AccessId = item.Unit;
                }

                lookupList.AddRange(LookupData.BuildLookupDataList(CalcValueAnalogs));
            }

            CalcValueDigitals = response.CalcValueDigitals;
            if (CalcValueDigitals != null)
            {
                foreach (var item in CalcValueDigitals) item.ItemType = (int)SYTAREX.Service.Interfaces.DataEntities.ChannelTypes.STRUCT_TYPE_CALCVALUE_D_SENSOR_ID;
                lookupList.AddRange(LookupData.BuildLookupDataList(CalcValueDigitals));
            }

            IrrigationPrograms = response.IrrigationPrograms;
            if (IrrigationPrograms != null)
            {
                foreach (var item in IrrigationPrograms)
                {
                    item.ItemType = (int)SYTAREX.Service.Interfaces.DataEntities.ChannelTypes.STRUCT_TYPE_IRRIGATION_PROGRAM;
                }
                lookupList.AddRange(LookupData.BuildLookupDataList(IrrigationPrograms));
            }

            FertTanks = response.FertTanks;
            if (FertTanks != null)
            {
                foreach (var item in FertTanks)
                {
                    item.ItemType = (int)SYTAREX.Service.Interfaces.DataEntities.ChannelTypes.STRUCT_TYPE_FERT_TANK;
                }
                lookupList.AddRange(LookupData.BuildLookupDataList(FertTanks));
            }

            return lookupList;
        }

        /// <summary>
        /// Requests channel data between the two times and leaves the results in the properties
        /// instead of returning them. Callers read the channel-group lists, Channels and
        /// HistoryData after awaiting. If the response is null, nothing is updated and the earlier
        /// values stay.
        /// </summary>
        public async Task GetChartData(DateTime firstTime, DateTime lastTime, List<ChartElement> channels)
        {
            var service = ServiceHelper.GetService<IChartService>();
            ChartRequest request = new ChartRequest();
            request.Channels = channels;
            request.FromTime = firstTime;
            request.LastTime = lastTime;

            ChartResponse response = null;
                response = await ExecuteAsync(service, async (s) => await s.GetChartData(request));
            Uncompress(response);

            // The lookup list built here is discarded; the call is made only to set and stamp the
            // channel-group properties.
            FillChannelsLookupData(response);
            FillHistoryData(response);
        }

        /// <summary>
        /// Each channel-group property holds the items from the latest non-null response, already
        /// stamped with ItemType and, for some groups, AccessId. A group missing from that response
        /// leaves its property null.
        /// </summary>
        public List<SYTAREX.Service.Interfaces.DataEntities.DigitalInputLookupData> DigitalInputs { get; set; }

        public List<SYTAREX.Service.Interfaces.DataEntities.DigitalOutputLookupData> DigitalOutputs { get; set; }

        public List<SYTAREX.Service.Interfaces.DataEntities.SensorLookupData> AnalogInputs { get; set; }

        public List<SYTAREX.Service.Interfaces.DataEntities.SensorLookupData> AnalogOutputs { get; set; }

        public List<SYTAREX.Service.Interfaces.DataEntities.MeterLookupData> MeterDIs { get; set; }

        public List<SYTAREX.Service.Interfaces.DataEntities.SensorLookupData> SensorDIs { get; set; }

        public List<SYTAREX.Service.Interfaces.DataEntities.MeterLookupData> VirtualMeters { get; set; }

        public List<SYTAREX.Service.Interfaces.DataEntities.SensorLookupData> VirtualAIs { get; set; }
        
        public List<LookupData> InternalFlags { get; set; }

        public List<LookupData> ExternalFlags { get; set; }
        
        public List<LookupData> LogicFlags { get; set; }

        public List<SYTAREX.Service.Interfaces.DataEntities.SensorLookupData> CalcValueAnalogs { get; set; }

        public List<SYTAREX.Service.Interfaces.DataEntities.SensorLookupData> CalcValueDigitals { get; set; }

        public List<SYTAREX.Service.Interfaces.DataEntities.IrrProgLookupData> IrrigationPrograms { get; set; }

        public List<SYTAREX.Service.Interfaces.DataEntities.FertTankLookupData> FertTanks { get; set; }

        /// <summary>
        /// Copies the chart elements and history from the response. Values the response lacks
        /// overwrite the previous ones with null.
        /// </summary>
        private void FillHistoryData(ChartResponse response)
        {
            if (response == null) return;
            Channels = response.ChartElements;
            HistoryData = response.HistoryData;
        }

        /// <summary>
        /// History points grouped under an int key, taken from the response either as sent or as
        /// deserialized from zip key 6. Only this class can assign it.
        /// </summary>
        public Dictionary<int, List<ChartReport.ChartPointData>> HistoryData { get; private set; }

        public List<ChartElement> Channels { get; set; }


        /// <summary>
        /// Expands each serialized block in ZipData into the response property that its integer key
        /// selects, replacing whatever that property held. Keys without a case are ignored, and a
        /// null ZipData leaves the response untouched. For example, a ZipData holding keys 3 and 6
        /// fills DigitalInputs and HistoryData, while the other lists stay as the service sent
        /// them.
        /// </summary>
        private void Uncompress(ChartResponse response)
        {
            if (response == null || response.ZipData == null) return;

            // Each key writes a different property, so the order in which the dictionary yields
            // its keys does not change the result.
            foreach (var key in response.ZipData.Keys)
            {
                switch (key)
                {
                    case 0://analog inputs
                        response.AnalogInputs = SYTAREX.Common.Utilities.Deserialize<List<SYTAREX.Service.Interfaces.DataEntities.SensorLookupData>>(response.ZipData[key]);
                        break;
                    case 1://analog outputs
                        response.AnalogOutputs = SYTAREX.Common.Utilities.Deserialize<List<SYTAREX.Service.Interfaces.DataEntities.SensorLookupData>>(response.ZipData[key]);
                        break;
                    case 2://chart elements
                        response.ChartElements = SYTAREX.Common.Utilities.Deserialize<List<ChartElement>>(response.ZipData[key]);
                        break;
                    case 3://digital inputs
                        response.DigitalInputs = SYTAREX.Common.Utilities.Deserialize<List<SYTAREX.Service.Interfaces.DataEntities.DigitalInputLookupData>>(response.ZipData[key]);
                        break;
                    case 4://digital outputs
                        response.DigitalOutputs = SYTAREX.Common.Utilities.Deserialize<List<SYTAREX.Service.Interfaces.DataEntities.DigitalOutputLookupData>>(response.ZipData[key]);
                        break;
                    case 5://flags External
                        response.ExternalFlags = SYTAREX.Common.Utilities.Deserialize<List<LookupData>>(response.ZipData[key]);
                        break;
                    case 6://histo
                        response.HistoryData = SYTAREX.Common.Utilities.Deserialize<Dictionary<int, List<ChartReport.ChartPointData>>>(response.ZipData[key]);
                        break;
                    case 7://flags internal
                        response.InternalFlags = SYTAREX.Common.Utilities.Deserialize<List<LookupData>>(response.ZipData[key]);
                        break;
                    case 8://flags logic
                        response.LogicFlags = SYTAREX.Common.Utilities.Deserialize<List<LookupData>>(response.ZipData[key]);
                        break;
                    case 9://Lookups
                        response.LookupDataList = SYTAREX.Common.Utilities.Deserialize<List<LookupData>>(response.ZipData[key]);
                        break;
                    case 10://meter DI
                        response.MeterDIs = SYTAREX.Common.Utilities.Deserialize<List<SYTAREX.Service.Interfaces.DataEntities.MeterLookupData>>(response.ZipData[key]);
                        break;
                    case 11://sensor DI
                        response.SensorDIs = SYTAREX.Common.Utilities.Deserialize<List<SYTAREX.Service.Interfaces.DataEntities.SensorLookupData>>(response.ZipData[key]);
                        break;
                    case 12://validation
                        response.ValidationList = SYTAREX.Common.Utilities.Deserialize<List<SYTAREX.Service.Interfaces.DataEntities.NameAccessValidationList>>(response.ZipData[key]);
                        break;
                    case 13://VAI
                        response.VirtualAIs = SYTAREX.Common.Utilities.Deserialize<List<SYTAREX.Service.Interfaces.DataEntities.SensorLookupData>>(response.ZipData[key]);
                        break;
                    case 14://VMDI
                        response.VirtualMeters = SYTAREX.Common.Utilities.Deserialize<List<SYTAREX.Service.Interfaces.DataEntities.MeterLookupData>>(response.ZipData[key]);
                        break;
                    // Key 15 fills CalcValueAnalogs and key 16 fills CalcValueDigitals; the fill
                    // step later stamps their items with the calculated-value type codes.
                    case 15://VAO
                        response.CalcValueAnalogs = SYTAREX.Common.Utilities.Deserialize<List<SYTAREX.Service.Interfaces.DataEntities.SensorLookupData>>(response.ZipData[key]);
                        break;
                    case 16://VDO
                        response.CalcValueDigitals = SYTAREX.Common.Utilities.Deserialize<List<SYTAREX.Service.Interfaces.DataEntities.SensorLookupData>>(response.ZipData[key]);
                        break;
                    case 17://Irrigation Program
                        response.IrrigationPrograms = SYTAREX.Common.Utilities.Deserialize<List<SYTAREX.Service.Interfaces.DataEntities.IrrProgLookupData>>(response.ZipData[key]);
                        break;
                    case 18://Fert Tanks
                        response.FertTanks = SYTAREX.Common.Utilities.Deserialize<List<SYTAREX.Service.Interfaces.DataEntities.FertTankLookupData>>(response.ZipData[key]);
                        break;
                }
            }
        }
    }
}
