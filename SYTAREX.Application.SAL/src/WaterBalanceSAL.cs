/*
 * Client-side requests for water balance sheets. Six public methods each build a
 * WaterBalanceRequest from a list of valve ids, a time range and one report type, then send it to
 * IWaterBalanceService.GetQuantities through the inherited ExecuteAsync. The response may hold its
 * data packed in ZipData, so Uncompress runs first, and a null response or null Quantities ends
 * the call with null. On success the daily quantities are returned, and eight lookup lists from
 * the same response are copied into public properties, which therefore reflect the last successful
 * call on this instance. ByEt, ByNet and ByProgramPredict also send a valve-efficiency flag and a
 * balance factor id; the other three report types do not.
 */
using SYTAREX.Common;
using SYTAREX.Domain;
using SYTAREX.Service.Helper;
using SYTAREX.Service.Interfaces;
using SYTAREX.Service.Interfaces.DataEntities;
using SYTAREX.Service.Interfaces.ReportDef;
using SYTAREX.Service.Interfaces.ReportDef.WaterBalanceSheet;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SYTAREX.Application
{
    /// <summary>
    /// Instances hold state: all six query methods write the same lookup properties after their
    /// await, so overlapping calls on one instance overwrite each other, and the last one to finish
    /// wins.
    /// </summary>
    public class WaterBalanceSAL : CommonSAL<IWaterBalanceService>
    {
        /// <summary>
        /// Filled by fillFromResponse after a successful query; a query that returns null leaves
        /// the previous value in place.
        /// </summary>
        public List<CropType> CropTypes { get; set; }

        public List<FieldUnit> FieldUnits { get; set; }

        public List<MainLine> MainLines { get; set; }

        public List<OperationalDomain> OpDomains { get; set; }

        /// <summary>
        /// The four IOModuleLookupData lists (Scorpios, Impacts, Piccoloes, IRRInetMSlaves) share
        /// one type but come from separate ZipData keys, 5 to 8.
        /// </summary>
        public List<IOModuleLookupData> Scorpios { get; set; }

        public List<IOModuleLookupData> Impacts { get; set; }

        public List<IOModuleLookupData> Piccoloes { get; set; }

        public List<IOModuleLookupData> IRRInetMSlaves { get; set; }

        /// <summary>
        /// Copies all eight lookup lists and overwrites them even with null when the response lacks
        /// one, so a successful query can clear values left by an earlier one. Callers run it only
        /// after Uncompress and after checking Quantities, so lists packed in ZipData are already
        /// unpacked.
        /// </summary>
        private void fillFromResponse(WaterBalanceResponse response)
        {
            CropTypes = response.CropTypes;
            FieldUnits = response.FieldUnits;
            MainLines = response.MainLines;
            OpDomains = response.OpDomains;
            Scorpios = response.Scorpios;
            Impacts = response.Impacts;
            Piccoloes = response.Piccoloes;
            IRRInetMSlaves = response.IRRInetMSlaves;
        }

        /// <summary>
        /// Send parameters to server to calculate Water Balance by ET
        /// </summary>
        /// <param name="valvesIds"></param>
        /// <param name="firstTime"></param>
        /// <param name="lastTime"></param>
        /// <param name="useValveEfficiency"></param>
        /// <param name="userBalanceFactor"></param>
        /// <returns>list of daily quantities</returns>
        public async Task<List<DailyQuantity>> GetWaterQuantitiesByET(List<int> valvesIds,
                                                                        DateTime firstTime,
                                                                        DateTime lastTime,
                                                                        bool useValveEfficiency,
                                                                        int userBalanceFactor)
        {
            IWaterBalanceService service = ServiceHelper.GetService<IWaterBalanceService>();
            WaterBalanceRequest request = new WaterBalanceRequest();

            request.FirstTime = firstTime;
            request.LastTime = lastTime;
            // Apart from this ReportType value, the request matches the one built in
            // GetWaterQuantitiesByDepth.
            request.ReportType = WaterBalanceSheetReportDef.ReportTypes.ByEt;
            // The int parameter is passed as UserBalanceFactorId.
            request.UserBalanceFactorId = userBalanceFactor;
            request.UseValveEfficiency = useValveEfficiency;
            request.ValvesIds = valvesIds;

            //call WCF service here
            WaterBalanceResponse processedResponse = null;

            processedResponse = await ExecuteAsync(service, p => p.GetQuantities(request));

            // Unpacking comes before the check because Quantities may arrive only under ZipData
            // key 0.
            Uncompress(processedResponse);

            // On failure the method returns null before fillFromResponse, so the lookup properties
            // keep the values from the previous successful call.
            if (processedResponse == null || processedResponse.Quantities == null)
                return null;

            // Lookups are copied only on success and come from the same response that supplied the
            // quantities.
            fillFromResponse(processedResponse);

            return processedResponse.Quantities;
        }


        /// <summary>
        /// Send parameters to server to calculate Water Balance by Net
        /// </summary>
        /// <param name="valvesIds"></param>
        /// <param name="firstTime"></param>
        /// <param name="lastTime"></param>
        /// <param name="useValveEfficiency"></param>
        /// <param name="userBalanceFactor"></param>
        /// <returns>list of daily quantities</returns>
        public async Task<List<DailyQuantity>> GetWaterQuantitiesByDepth(List<int> valvesIds,
                                                                            DateTime firstTime,
                                                                            DateTime lastTime,
                                                                            bool useValveEfficiency,
                                                                            int userBalanceFactor)
        {
            IWaterBalanceService service = ServiceHelper.GetService<IWaterBalanceService>();
            WaterBalanceRequest request = new WaterBalanceRequest();

            request.FirstTime = firstTime;
            request.LastTime = lastTime;
            // The depth query is sent as ReportTypes.ByNet; apart from that value, the request
            // matches the one in GetWaterQuantitiesByET.
            request.ReportType = WaterBalanceSheetReportDef.ReportTypes.ByNet;
            request.UserBalanceFactorId = userBalanceFactor;
            request.UseValveEfficiency = useValveEfficiency;
            request.ValvesIds = valvesIds;

            //call WCF service here
            WaterBalanceResponse processedResponse = null;

            processedResponse = await ExecuteAsync(service, p => p.GetQuantities(request));

            Uncompress(processedResponse);

            if (processedResponse == null || processedResponse.Quantities == null)
                return null;

            fillFromResponse(processedResponse);

            return processedResponse.Quantities;
        }


        /// <summary>
        /// Send parameters to server to calculate Water Balance by Program Actual
        /// </summary>
        /// <param name="valvesIds"></param>
        /// <param name="firstTime"></param>
        /// <param name="lastTime"></param>
        /// <returns>list of daily quantities</returns>
        public async Task<List<DailyQuantity>> GetWaterQuantitiesByProgramActual(List<int> valvesIds,
                                                                                    DateTime firstTime,
                                                                                    DateTime lastTime)
        {
            IWaterBalanceService service = ServiceHelper.GetService<IWaterBalanceService>();
            WaterBalanceRequest request = new WaterBalanceRequest();

            request.FirstTime = firstTime;
            request.LastTime = lastTime;
            // UseValveEfficiency and UserBalanceFactorId are not set for this report, so those
            // request fields keep their defaults.
            request.ReportType = WaterBalanceSheetReportDef.ReportTypes.ByProgramActual;
            request.ValvesIds = valvesIds;

            //call WCF service here
            WaterBalanceResponse processedResponse = null;

            processedResponse = await ExecuteAsync(service, p => p.GetQuantities(request));

            Uncompress(processedResponse);

            if (processedResponse == null || processedResponse.Quantities == null)
                return null;

            fillFromResponse(processedResponse);

            return processedResponse.Quantities;
        }


        /// <summary>
        /// Send parameters to server to calculate Water Balance by Program Preset
        /// </summary>
        /// <param name="valvesIds"></param>
        /// <param name="firstTime"></param>
        /// <param name="lastTime"></param>
        /// <returns>list of daily quantities</returns>
        public async Task<List<DailyQuantity>> GetWaterQuantitiesByProgramPreset(List<int> valvesIds,
                                                                                    DateTime firstTime,
                                                                                    DateTime lastTime)
        {
            IWaterBalanceService service = ServiceHelper.GetService<IWaterBalanceService>();
            WaterBalanceRequest request = new WaterBalanceRequest();

            request.FirstTime = firstTime;
            request.LastTime = lastTime;
            // As in the program-actual query, only the times, valves and report type are sent.
            request.ReportType = WaterBalanceSheetReportDef.ReportTypes.ByProgramPreset;
            request.ValvesIds = valvesIds;

            //call WCF service here
            WaterBalanceResponse processedResponse = null;

            processedResponse = await ExecuteAsync(service, p => p.GetQuantities(request));

            Uncompress(processedResponse);

            if (processedResponse == null || processedResponse.Quantities == null)
                return null;

            fillFromResponse(processedResponse);

            return processedResponse.Quantities;
        }


        /// <summary>
        /// Send parameters to server to calculate Water Balance by Accumulations
        /// </summary>
        /// <param name="valvesIds"></param>
        /// <param name="firstTime"></param>
        /// <param name="lastTime"></param>
        /// <returns>list of daily quantities</returns>
        public async Task<List<DailyQuantity>> GetWaterQuantitiesByAccumulations(List<int> valvesIds,
                                                                                    DateTime firstTime,
                                                                                    DateTime lastTime)
        {
            IWaterBalanceService service = ServiceHelper.GetService<IWaterBalanceService>();
            WaterBalanceRequest request = new WaterBalanceRequest();

            request.FirstTime = firstTime;
            request.LastTime = lastTime;
            // Accumulations takes the same three inputs as the program actual and preset reports.
            request.ReportType = WaterBalanceSheetReportDef.ReportTypes.Accumulations;
            request.ValvesIds = valvesIds;

            //call WCF service here
            WaterBalanceResponse processedResponse = null;

            processedResponse = await ExecuteAsync(service, p => p.GetQuantities(request));

            Uncompress(processedResponse);

            if (processedResponse == null || processedResponse.Quantities == null)
                return null;

            fillFromResponse(processedResponse);

            return processedResponse.Quantities;
        }


        /// <summary>
        /// Send parameters to server to calculate Water Balance by Program Predicted
        /// </summary>
        /// <param name="valvesIds"></param>
        /// <param name="firstTime"></param>
        /// <param name="lastTime"></param>
        /// <param name="useValveEfficiency"></param>
        /// <param name="userBalanceFactor"></param>
        /// <returns>list of daily quantities</returns>
        public async Task<List<DailyQuantity>> GetWaterQuantitiesByProgramPredicted(List<int> valvesIds,
                                                                                    DateTime firstTime,
                                                                                    DateTime lastTime,
                                                                                    bool useValveEfficiency,
                                                                                    int userBalanceFactor)
        {
            IWaterBalanceService service = ServiceHelper.GetService<IWaterBalanceService>();
            WaterBalanceRequest request = new WaterBalanceRequest();

            request.FirstTime = firstTime;
            request.LastTime = lastTime;
            // Like ByEt and ByNet, ByProgramPredict also carries the valve-efficiency flag and the
            // balance factor id. Setting them after ValvesIds changes nothing, since all fields
            // are set before the call.
            request.ReportType = WaterBalanceSheetReportDef.ReportTypes.ByProgramPredict;
            request.ValvesIds = valvesIds;
            request.UseValveEfficiency = useValveEfficiency;
            request.UserBalanceFactorId = userBalanceFactor;

            //call WCF service here
            WaterBalanceResponse processedResponse = null;

            processedResponse = await ExecuteAsync(service, p => p.GetQuantities(request));

            Uncompress(processedResponse);

            if (processedResponse == null || processedResponse.Quantities == null)
                return null;

            fillFromResponse(processedResponse);

            return processedResponse.Quantities;
        }

        /// <summary>
        /// Same scheme as UserBalanceFactorSAL.Uncompress, but with its own key table: key 0 holds
        /// the daily Quantities and keys 1 to 8 hold the lookup lists that fillFromResponse later
        /// copies. Unknown keys are ignored, and a key that is present overwrites its field. A null
        /// response or null ZipData does nothing.
        /// </summary>
        internal static void Uncompress(WaterBalanceResponse response)
        {
            if (response == null || response.ZipData == null)
                return;

            foreach (int kg in response.ZipData.Keys)
            {
                switch (kg)
                {
                    case 0:
                        // Key 0 carries the query result itself; if neither it nor a directly set
                        // Quantities is present, the calling method returns null.
                        response.Quantities = Utilities.Deserialize<List<DailyQuantity>>(response.ZipData[kg]);
                        break;

                    case 1:
                        response.CropTypes = Utilities.Deserialize<List<CropType>>(response.ZipData[kg]);
                        break;

                    case 2:
                        response.FieldUnits = Utilities.Deserialize<List<FieldUnit>>(response.ZipData[kg]);
                        break;

                    case 3:
                        response.MainLines = Utilities.Deserialize<List<MainLine>>(response.ZipData[kg]);
                        break;

                    case 4:
                        response.OpDomains = Utilities.Deserialize<List<OperationalDomain>>(response.ZipData[kg]);
                        break;

                    case 5:
                        // Keys 5 to 8 all deserialize to List<IOModuleLookupData>, so swapping two
                        // of them would still deserialize but fill the wrong property.
                        response.Scorpios = Utilities.Deserialize<List<IOModuleLookupData>>(response.ZipData[kg]);
                        break;

                    case 6:
                        response.Impacts = Utilities.Deserialize<List<IOModuleLookupData>>(response.ZipData[kg]);
                        break;

                    case 7:
                        response.Piccoloes = Utilities.Deserialize<List<IOModuleLookupData>>(response.ZipData[kg]);
                        break;

                    case 8:
                        response.IRRInetMSlaves = Utilities.Deserialize<List<IOModuleLookupData>>(response.ZipData[kg]);
                        break;
                }
            }
        }
    }
}
