/*
 * Builds the detail panels a GIS map viewer shows for I/O points, I/O modules and field units, and
 * declares the small data classes the controller exchanges with the map. Each Fill*Info method
 * loads one element by id through its SAL class, writes a type caption, failure captions and
 * formatted details into a caller-supplied ElementInfo, and returns the element's field-unit id,
 * or 0 when nothing is found. The analog and digital point fillers also pass the point's module
 * link to FillPhysicalConnection. GetModuleInfo dispatches on the connection type to the Get*Info
 * builders, which create a fresh ElementInfo from an already loaded module. Unit names and
 * module-type names come from CacheData.Cache when it is present.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Web.Mvc;

using SYTAREX.Application;
using SYTAREX.Common;
using SYTAREX.Domain;
using SYTAREX.Resources;

using ElreLio.AppLogic;

namespace ElreLio.Controllers
{
    public partial class GISController : BaseController
    {
        /// <summary>
        /// Map element with a position and zoom level plus display image and text; Id and
        /// ElementType together identify what the marker refers to.
        /// </summary>
        public class GISElement 
        {
            public int      Id { get; set; }

            public int      ElementType { get; set; }

            public string   Name { get; set; }
            
            public string   Description { get; set; }

            public double   Latitude { get; set; }

            public double   Longitude { get; set; }

            public double   Zoom { get; set; }

            public string   Image { get; set; }

            public string   Text { get; set; }
        }

        /// <summary>
        /// Same Id, ElementType, Image and Text as GISElement but without name, description or
        /// position, so it carries only what changes at run time for a marker already placed.
        /// </summary>
        public class GISElementRuntimeData
        {
            public int      Id { get; set; }

            public int      ElementType { get; set; }

            public string   Image { get; set; }

            public string   Text { get; set; }
        }

        /// <summary>
        /// Per-element record for the viewer: identity, owner identity, status code and the map
        /// position and zoom.
        /// </summary>
        public class GISInfo {
            public string Name { get; set; }

            public string Desc { get; set; }

            public int Id { get; set; }

            public int ElementType { get; set; }

            public int OwnerType { get; set; }

            public int OwnerId { get; set; }

            public int Status { get; set; }
            
            /// <summary>
            /// Valor a mostrar en el visor
            /// </summary>
            public string FormattedValue { get; set; }

            public double Latitude { get; set; }

            public double Longitude { get; set; }

            public double Zoom { get; set; }            
        }

        /// <summary>
        /// Tree of captions for one element's info panel: Details holds caption/value rows,
        /// Failures holds failure captions and moreInfo holds nested panels.
        /// </summary>
        public class ElementInfo
        {
            public IccEntityType EntityType { get; set; }

            public string ElementType { get; set; }

            public string Name { get; set; }
            public string Description { get; set; }
            /// <summary>
            /// Keys are display captions, so adding the same caption twice with Add throws an
            /// ArgumentException.
            /// </summary>
            public Dictionary<string, string> Details { get; set; }
            public List<string> Failures  { get; set; }
            public List<ElementInfo> moreInfo { get; set; }

            /// <summary>
            /// Creating every collection here lets the fillers call Add without null checks; only
            /// the Get*Info builders in this file also set EntityType.
            /// </summary>
            public ElementInfo()
            {
                Details = new Dictionary<string, string>();
                Failures = new List<string>();
                moreInfo = new List<ElementInfo>();
            } 
        }

        /// <summary>
        /// Returns 0 and leaves ei untouched when the input is not found; otherwise sets the
        /// caption, failures, current value, last sample and module link, and returns the input's
        /// field-unit id.
        /// </summary>
        async private Task<int> FillAnalogInputInfo(int id, ElementInfo ei)
        {
            var fieldUnitId = 0;

            var ain = new AnalogInputSAL();
            var ai = await ain.Get(id, true, true);

            if (ai == null)
            {
                return fieldUnitId; 
            }

            ei.ElementType = IccDictionary.AnalogInput;
            
            fieldUnitId = ai.FieldUnitId;

            // A null status is read as 0, which sets no status bit, so the hardware and
            // communication failure checks then add nothing.
            var hwstatus  = ai.StatusBits ?? 0;
            if (AnalogInputBL.HasHWProblems(hwstatus)) { ei.Failures.Add(IccDictionary.HardwareFailure); }
            if (AnalogInputBL.HasCommFail(hwstatus)) { ei.Failures.Add(IccDictionary.CommFail); }

            string u = string.Empty;

            // Without the cache or a matching unit the abbreviation stays empty and the value is
            // formatted without a unit; a null Unit is looked up as unit 0.
            if (CacheData.Cache != null)
            {
                var unit = CacheData.Cache.GetUnit(ai.Unit ?? 0);
                if (unit != null) 
                {
                    u = unit.Abbreviation;
                }
            }

            // The decimal places come from the input's IOSample, so the value is rounded as
            // configured for the point before the unit is appended.
            var cvfmt = SYTAREX.Common.Utilities.GetFormattedValue(ai.Value, ai.IOSample.DecimalPlaces, u);
            ei.Details.Add(IccDictionary.CurrentValue, cvfmt);

            if (ai.LastSample != null)
            {
                // Stored sample time is shifted by the controller's UtcOffset before formatting.
                ei.Details.Add(IccDictionary.LastSample, Utilities.GetFormattedDateTime(ai.LastSample, UtcOffset));
            }

            // The module link is only filled when a connection type is set and the module id is
            // positive, so unlinked points show no connection rows.
            if (ai.PhysicalConnectionType != null && ai.IOModuleId > 0)
            {
                await FillPhysicalConnection(ei, ai.IOModuleChannel, (IOPhysicalConnectionType)ai.PhysicalConnectionType.Value, ai.IOModuleId, ain.PhysicalConnectionPreview);
            }

            return fieldUnitId;
        }

        /// <summary>
        /// Same sequence as FillAnalogInputInfo, applied to an analog output and using the
        /// AnalogOutputBL checks on its status bits.
        /// </summary>
        async private Task<int> FillAnalogOutputInfo(int id, ElementInfo ei)
        {
            int fieldUnitId = 0;

            AnalogOutputSAL aons =  new AnalogOutputSAL();
            AO ao = await aons.Get(id, true, true);
            
            if (ao == null)
            {
                return fieldUnitId;  
            }

            ei.ElementType = IccDictionary.AnalogOutput;

            fieldUnitId = ao.FieldUnitId;

            int hwstatus = ao.StatusBits ?? 0;
            
            if (AnalogOutputBL.HasHWProblems(hwstatus))
            {
                ei.Failures.Add(IccDictionary.HardwareFailure);
            }
            
            if (AnalogOutputBL.HasCommFail(hwstatus))
            {
                ei.Failures.Add(IccDictionary.CommFail);
            }

            string u = string.Empty;

            if (CacheData.Cache != null)
            {
                var unit = CacheData.Cache.GetUnit(ao.Unit ?? 0);
                if (unit != null)
                {
                    u =unit.Abbreviation;
                }
            }

            // Value shown with the output's configured decimal places and the unit abbreviation
            // resolved above, which may be empty.
            var cvfmt = SYTAREX.Common.Utilities.GetFormattedValue(ao.Value, ao.IOSample.DecimalPlaces, u);
            ei.Details.Add(IccDictionary.CurrentValue, cvfmt);

            if (ao.LastSample != null)
            {
                ei.Details.Add(IccDictionary.LastSample, Utilities.GetFormattedDateTime(ao.LastSample, UtcOffset));
            }

            if (ao.PhysicalConnectionType != null && ao.IOModuleId > 0)
            {
                await FillPhysicalConnection(ei, ao.IOModuleChannel, (IOPhysicalConnectionType)ao.PhysicalConnectionType.Value, ao.IOModuleId, aons.PhysicalConnectionPreview);
            }

            return fieldUnitId;
        }

        /// <summary>
        /// Follows the analog pattern, but instead of a numeric value it adds a Status row whose
        /// text DigitalInputBL derives from the same status bits used for the failure checks.
        /// </summary>
        async private Task<int> FillDigitalInputInfo(int id, ElementInfo ei)
        {
            int fieldUnitId = 0;

            var diSal = new DigitalInputSAL();
            var di = await diSal.Get(id, true, true);

            if (di == null)
            {
                return fieldUnitId;
            }

            ei.ElementType = IccDictionary.DigitalInput;

            fieldUnitId = di.FieldUnitId;

            int hwstatus = di.StatusBits ?? 0;
            
            if (DigitalInputBL.HasHWProblems(hwstatus))
            {
                ei.Failures.Add(IccDictionary.HardwareFailure);
            }
            
            if (DigitalInputBL.HasCommFail(hwstatus))
            {
                ei.Failures.Add(IccDictionary.CommFail);
            }

            // The input's state (stable on or off) under the Status caption.
            ei.Details.Add(SytarexDictionary.Status, DigitalInputBL.GetStatusText(hwstatus));

            if (di.LastSample != null)
            {
                ei.Details.Add(IccDictionary.LastSample, Utilities.GetFormattedDateTime(di.LastSample, UtcOffset));
            }

            if (di.PhysicalConnectionType != null && di.IOModuleId > 0)
            {
                await FillPhysicalConnection(ei, di.IOModuleChannel, (IOPhysicalConnectionType)di.PhysicalConnectionType.Value, di.IOModuleId, diSal.PhysicalConnectionPreview);
            }

            return fieldUnitId;
        }

        /// <summary>
        /// Follows the digital-input pattern for an output, with two extra failure captions read
        /// from the status bits before the Status text.
        /// </summary>
        async private Task<int> FillDigitalOutputInfo(int id, ElementInfo ei)
        {
            int fieldUnitId = 0; 
            
            DOValveSAL dos = new DOValveSAL();
            DOValve d = await dos.Get(id, true, true);

            if (d == null)
            {
                return fieldUnitId;
            }
            
            ei.ElementType = IccDictionary.DigitalOutput;

            fieldUnitId = d.FieldUnitId;

            int hwstatus = d.StatusBits ?? 0;

            if (DigitalOutputBL.HasHWProblems(hwstatus))
            {
                ei.Failures.Add(IccDictionary.HardwareFailure);
            }

            if (DigitalOutputBL.HasCommFail(hwstatus))
            {
                ei.Failures.Add(IccDictionary.CommFail);
            }

            // Overcurrent is tested directly against the DOValve status bit, not through
            // DigitalOutputBL; a status of 0 sets none of these flags.
            if ((hwstatus & (int)DOValve.StatusBit.OverCurrent) != 0)
            {
                ei.Failures.Add(IccDictionary.IODef_DO_OverCurrent);
            }

            // A manually opened output is listed among the failures, so it shows in the same list
            // as hardware faults.
            if (DigitalOutputBL.IsManualOpen(hwstatus))
            {
                ei.Failures.Add(IccDictionary.IODef_DO_ManualModeLong);
            }

            // The output's state (open or closed, and how) under the Status caption.
            ei.Details.Add(SytarexDictionary.Status, DigitalOutputBL.GetStatusText(hwstatus));

            if (d.LastSample != null)
            {
                ei.Details.Add(IccDictionary.LastSample, Utilities.GetFormattedDateTime(d.LastSample, UtcOffset));
            }

            if (d.PhysicalConnectionType != null && d.IOModuleId > 0)
            {
                await FillPhysicalConnection(ei, d.IOModuleChannel, (IOPhysicalConnectionType)d.PhysicalConnectionType.Value, d.IOModuleId, dos.PhysicalConnectionPreview);
            }
            return fieldUnitId;
        }

        /// <summary>
        /// Loads the Scorpio module, sets its caption and copies the rows built by GetScorpoioInfo
        /// into ei, returning the module's field-unit id or 0 when it is not found.
        /// </summary>
        async private Task<int> FillScorpioInfo(int id, ElementInfo ei)
        {
            int fieldUnitId = 0;

            Scorpio d = await new ScorpioSAL().Get(id, false);
            if (d == null)
            {
                return fieldUnitId;
            }

            ei.ElementType = IccDictionary.Scorpio;

            fieldUnitId = d.FieldUnitId;

            // With allData true the builder omits the connection-type and Name rows, so only the
            // address and module type reach ei.
            var info = GetScorpoioInfo(d, true);
            // Rows are copied one by one with Add, so ei must not already hold any of these
            // captions or the copy throws; the builder's own ElementType and EntityType are not
            // copied.
            foreach (var k in info.Details.Keys) {
                ei.Details.Add(k, info.Details[k]);
            }
            foreach (var f in info.Failures) {
                ei.Failures.Add(f);
            }

            return fieldUnitId; 
        }

        /// <summary>
        /// Same flow as FillScorpioInfo for a PiccoloXR module: load by id, set the caption, merge
        /// the builder's rows and failures, return the field-unit id.
        /// </summary>
        async private Task<int> FillPiccoloXRInfo(int id, ElementInfo ei)
        {
            int fieldUnitId = 0;

            Piccolo d = await new PiccoloSAL().Get(id, false);
            if (d == null)
            {
                return fieldUnitId;  
            }

            ei.ElementType = IccDictionary.IODef_PiccoloXR;

            fieldUnitId = d.FieldUnitId;

            var info = GetPiccoloInfo(d, true);
            foreach (var k in info.Details.Keys)
            {
                ei.Details.Add(k, info.Details[k]);
            }

            foreach (var f in info.Failures)
            {
                ei.Failures.Add(f);
            }

            return fieldUnitId;
        }

        /// <summary>
        /// Same flow as FillScorpioInfo for a PIU; the merged rows hold only the address, because
        /// the PIU builder adds no module-type row.
        /// </summary>
        async private Task<int> FillPiuInfo(int id, ElementInfo ei)
        {
            int fieldUnitId = 0;

            PiuSAL sl = new PiuSAL();

            PIU d = await sl.Get(id, false);
            if (d == null)
            {
                return fieldUnitId;
            }

            ei.ElementType = IccDictionary.PIU;

            fieldUnitId = d.FieldUnitId;

            var info = GetPiuInfo(d, true);
            foreach (var k in info.Details.Keys)
            {
                ei.Details.Add(k, info.Details[k]);
            }

            foreach (var f in info.Failures)
            {
                ei.Failures.Add(f);
            }

            return fieldUnitId;
        }

        /// <summary>
        /// Same flow as FillScorpioInfo for an IRRInet M slave; the merged rows include the site id
        /// next to the address and module type.
        /// </summary>
        async private Task<int> FillIRRInetMSlaveInfo(int id, ElementInfo ei)
        {
            int fieldUnitId = 0;

            IRRInetMSlave d = await new IRRInetMSlaveSAL().Get(id, false);
            if (d == null)
            {
                return fieldUnitId;
            }

            ei.ElementType = IccDictionary.IODef_IRRInetMSlave;

            fieldUnitId = d.FieldUnitId;

            var info = GetIRRInetMSlaveInfo(d, true);
            foreach (var k in info.Details.Keys) 
            {
                ei.Details.Add(k, info.Details[k]);
            }

            foreach (var f in info.Failures)
            {   
                ei.Failures.Add(f);
            }

            return fieldUnitId;
        }

        /// <summary>
        /// Loads the module named by iOModuleId from the SAL matching the connection type and
        /// builds its panel with allData false, so the connection-type and Name rows are included.
        /// </summary>
        async private Task<ElementInfo> GetModuleInfo(IOPhysicalConnectionType physicalConnectionType, int iOModuleId)
        {
            switch (physicalConnectionType)
            {
                case IOPhysicalConnectionType.RemoteUnitScorpio:
                    var sc = await new ScorpioSAL().Get(iOModuleId, false);
                    return GetScorpoioInfo(sc, false);

                case IOPhysicalConnectionType.Piccolo:
                    var pc = await new PiccoloSAL().Get(iOModuleId, false);
                    return GetPiccoloInfo(pc, false);

                case IOPhysicalConnectionType.IRRInetMslave:
                    var sl = await new IRRInetMSlaveSAL().Get(iOModuleId, false);
                    return GetIRRInetMSlaveInfo(sl, false);

                case IOPhysicalConnectionType.LocalModule:
                    var lcm = await new LocalModuleSAL().Get(iOModuleId);
                    return GetLocalModuleInfo(lcm, false);
            }
            // Any other connection type returns null, so callers must handle a missing module
            // panel.
            return null;
        }

        /// <summary>
        /// Captura la información estática del FU para mostrar más info en el visor.
        /// </summary>
        private ElementInfo GetFieldUnitInfo(FieldUnit fu, bool allData = false)
        {
            // fu must not be null and must have a Name, because Name is trimmed without a check; a
            // blank Description becomes an empty string.
            ElementInfo ei = new ElementInfo();
            ei.ElementType = IccDictionary.FieldUnit;
            ei.Name = fu.Name.Trim();
            ei.Description = string.IsNullOrWhiteSpace(fu.Description) ? string.Empty : fu.Description.Trim();
            ei.Details = new Dictionary<string, string>();
            // Status starts as an empty row so the stage checks below can overwrite it through the
            // indexer without a duplicate-key error.
            ei.Details.Add(SytarexDictionary.Status, string.Empty);
            ei.Details.Add(IccDictionary.FieldUnitDef_Address, fu.Address.ToString());
             
            // *** Información ***
            // Download
            bool downloadStage = false;
            bool uploadStage = false;
            // Null stages count as 0, and a stage of 0 or 1000 is not treated as active.
            int ds = fu.DownloadStage ?? 0;
            int us = fu.UploadStage ?? 0;

            if (ds > 0 && ds != 1000)
            {
                downloadStage = true;
                ei.Details[SytarexDictionary.Status] = IccDictionary.FieldUnitDef_DownloadToFieldUnit;
            }
            // When both stages are active, this second assignment wins: ds 3 and us 5 leave Status
            // showing the upload caption, while the else-if chain below adds only the download
            // stage row.
            if (us > 0 && us != 1000)
            {
                uploadStage = true;
                ei.Details[SytarexDictionary.Status] = IccDictionary.FieldUnitDef_UploadFromFieldUnit;
            }
            
            // The stage row is added only when the BL caption is non-blank; for example ds 3 adds
            // a download row only if DownloadStageCaption(3) returns text.
            if (downloadStage)
            {
                string stageCaption = FieldUnitBL.DownloadStageCaption(ds);
                if (!string.IsNullOrWhiteSpace(stageCaption))
                {
                    ei.Details.Add(IccDictionary.FieldUnitDef_DownloadToFieldUnit, stageCaption);
                }
            }
            else if (uploadStage)
            {
                string stageCaption = FieldUnitBL.UploadStageCaption(us);
                if (!string.IsNullOrWhiteSpace(stageCaption))
                {
                    ei.Details.Add(IccDictionary.FieldUnitDef_UploadFromFieldUnit, stageCaption);
                }
            }
            else if (fu.FullDownloadOrUploadRequire)
            {
                // The full download/upload requirement is reported only when neither transfer
                // stage is active.
                ei.Failures.Add(IccDictionary.FieldUnitDef_FullDownloadOrUploadRequire);
            }

            // Versions, clock, week, sample time and battery voltage are shown only in the full
            // view.
            if (allData)
            {
                if (fu.ApplicationVersion != null)
                {
                    // The "#.00" format always prints two decimals and drops a zero integer part:
                    // 2.5 becomes "2.50" and 0.5 becomes ".50".
                    var detail = string.Format("{0:#.00}", fu.ApplicationVersion);
                    ei.Details.Add(IccDictionary.FieldUnitDef_ApplicationVersion, detail);
                }

                if (fu.CDataVersion != null)
                {
                    var detail = string.Format("{0:#.00}", fu.CDataVersion);
                    ei.Details.Add(IccDictionary.FieldUnitDef_CDataVersion, detail);
                }

                if (fu.SystemVersion != null)
                {
                    var detail = string.Format("{0:#.00}", fu.SystemVersion);
                    ei.Details.Add(IccDictionary.FieldUnitDef_SystemVersion, detail);
                }


                if (fu.FieldUnitTime != null)
                {
                    var detail = string.Format("{0}", fu.FieldUnitTime);
                    ei.Details.Add(IccDictionary.FieldUnitDef_FieldUnitTime, detail);
                }                

                if (fu.WeekNumber != null)
                {
                    var detail = string.Format("{0}", fu.WeekNumber);
                    ei.Details.Add(IccDictionary.FieldUnitDef_WeekNumber, detail);
                }
                 
                if (fu.SampleTimeDateTime != null)
                {
                    // Sample time is converted from UTC with the controller's UtcOffset;
                    // FieldUnitTime above is printed as stored.
                    var detail = string.Format("{0}", SYTAREX.Common.Utilities.FromUTC(fu.SampleTimeDateTime, UtcOffset));
                    ei.Details.Add(IccDictionary.FieldUnitDef_SampleTimeDateTime, detail);
                }

                // Battery 1 gives a voltage row only when the BL returns text; battery 2 below is
                // checked only for an error message.
                string batt = FieldUnitBL.GetBatteryVoltage(fu.Battery1Status);
                if (!string.IsNullOrEmpty(batt))
                {
                    ei.Details.Add(IccDictionary.BatteryVoltage, batt);
                }

            }
                        
            // *** Fallas ***
            if (fu.CommFailureSince != null)
            {
                // A communication failure is listed only for dates after the year 2000; the date
                // is appended with its default ToString form.
                var commFailureSince = fu.CommFailureSince ?? DateTime.MinValue;
                if (commFailureSince.Year > 2000) {
                    ei.Failures.Add(IccDictionary.FieldUnitDef_Failure_CommFailureSince + " " + commFailureSince.ToString());                    
                }
            }

            // Only a true value adds the failure.
            if (fu.ACFailure == true)
            {
                ei.Failures.Add(IccDictionary.FieldUnitDef_Failure_ACFailure);
            }

            if (fu.AcOverCurrent == true)
            {                
                ei.Failures.Add(IccDictionary.FieldUnitDef_Failure_Overcurrent);
            }

            // A null battery 2 status is passed as 0.
            int batt2 = fu.Battery2Status ?? 0;
            string err = FieldUnitBL.GetBatteryErrorMessage(batt2);
            if (!string.IsNullOrEmpty(err))
            {
                ei.Failures.Add(err);
            }

            // A paused irrigation and suspended communication are listed among the failures as
            // well, next to the hardware faults.
            if (fu.PauseIrrigation)
            {
                ei.Failures.Add(IccDictionary.FieldUnitDef_PauseIrrigation);
            }

            if (fu.SuspendCommunication)
            {
                ei.Failures.Add(IccDictionary.FieldUnitActionCenterView_CommSuspened);
            }

            return ei;
        }

        /// <summary>
        /// Captura la información estática del adaptador para mostrar más info en el visor.
        /// </summary>
        private ElementInfo GetScorpoioInfo(Scorpio sc, bool allData = false)
        {
            // sc must not be null and must have a Name. With allData false the panel also names
            // the connection type and the module, for use as a nested module panel.
            ElementInfo ei = new ElementInfo();
            ei.ElementType = IccDictionary.Scorpio;
            ei.EntityType = IccEntityType.Scorpio;

            if (allData == false) { 
                ei.Details.Add(IccDictionary.IOConnectionDef_PhysicalConnectionType, IccDictionary.Scorpio);
            }

            // The Name row joins trimmed name and description with a space: name " North " and no
            // description gives "North ".
            string nm = sc.Name.Trim();
            string ds = string.Empty;

            if (sc.Description != null)
            {
                ds = sc.Description.Trim();
            }

            if (allData == false)
            {
                ei.Details.Add(IccDictionary.Name, nm + " " + ds);
            }
                        
            // The Address row reuses the IRRInetMSlave address caption, so all adapter panels
            // label their address the same way.
            ei.Details.Add(IccDictionary.IRRInetMSlaveDef_Address, sc.Address.ToString());            

            // The module type row appears only when the cache is loaded and knows IOModuleTypeId.
            if (CacheData.Cache != null)
            {
                IOModuleType mT = CacheData.Cache.GetModuleType(sc.IOModuleTypeId);
                if (mT != null)
                {
                    ei.Details.Add(IccDictionary.VelvetroDef_ModuleType, mT.Name);
                }
            }

            return ei;
        }

        /// <summary>
        /// Captura la información estática del adaptador para mostrar más info en el visor.
        /// </summary>
        private ElementInfo GetPiccoloInfo(Piccolo pc, bool allData = false)
        {
            // Mirrors GetScorpoioInfo for a PiccoloXR adapter: optional connection-type and Name
            // rows, then address and cached module type; pc must not be null.
            ElementInfo ei = new ElementInfo();
            ei.ElementType = IccDictionary.IODef_PiccoloXR;
            ei.EntityType = IccEntityType.PiccoloXR;

            if (allData == false) {
                ei.Details.Add(IccDictionary.IOConnectionDef_PhysicalConnectionType, IccDictionary.IODef_PiccoloXR);
            }

            string nm = pc.Name.Trim();
            string ds = string.Empty;

            if (pc.Description != null)
            {
                ds = pc.Description.Trim();
            }

            if (allData == false)
            {
                ei.Details.Add(IccDictionary.Name, nm + " " + ds);
            }
            
            ei.Details.Add(IccDictionary.IRRInetMSlaveDef_Address, pc.Address.ToString());
            
            if (CacheData.Cache != null)
            {
                IOModuleType mT = CacheData.Cache.GetModuleType(pc.IOModuleTypeId);
                if (mT != null)
                {
                    ei.Details.Add(IccDictionary.VelvetroDef_ModuleType, mT.Name);
                }
            }

            return ei;
        }

        /// <summary>
        /// Captura la información estática del adaptador para mostrar más info en el visor.
        /// </summary>
        private ElementInfo GetPiuInfo(PIU pc, bool allData = false)
        {
            // Mirrors the other adapter builders but stops after the address, with no module-type
            // lookup; pc must not be null and must have a Name.
            ElementInfo ei = new ElementInfo();
            ei.ElementType = IccDictionary.PIU;
            ei.EntityType = IccEntityType.PIU;

            if (allData == false)
            {
                ei.Details.Add(IccDictionary.IOConnectionDef_PhysicalConnectionType, IccDictionary.PIU);
            }

            string nm = pc.Name.Trim();
            string ds = string.Empty;

            if (pc.Description != null)
            {
                ds = pc.Description.Trim();
            }

            if (allData == false)
            {                
                ei.Details.Add(IccDictionary.Name, nm + " " + ds);
            }
            
            ei.Details.Add(IccDictionary.IRRInetMSlaveDef_Address, pc.Address.ToString());

            return ei;
        }

        /// <summary>
        /// Captura la información estática del adaptador para mostrar más info en el visor.
        /// </summary>
        private ElementInfo GetIRRInetMSlaveInfo(IRRInetMSlave slv, bool allData = false)
        {
            ElementInfo ei = new ElementInfo();
            ei.ElementType = IccDictionary.IODef_IRRInetMSlave;
            ei.EntityType = IccEntityType.IRRInetMSlave;

            if (allData == false)
            {
                // The connection-type value uses the Mdlc caption rather than the element caption
                // set above.
                ei.Details.Add(IccDictionary.IOConnectionDef_PhysicalConnectionType, IccDictionary.IRRInetMSlaveMdlc);
            }

            string nm = slv.Name.Trim();
            string ds = string.Empty;

            if (slv.Description != null)
            {
                ds = slv.Description.Trim();
            }

            if (allData == false)
            {
                ei.Details.Add(IccDictionary.Name, nm + " " + ds);

            }

            ei.Details.Add(IccDictionary.IRRInetMSlaveDef_Address, slv.Address.ToString());
            // The site id row is specific to this adapter and comes right after the shared address
            // row.
            ei.Details.Add(IccDictionary.IRRInetMSlaveDef_SiteID, slv.SiteID.ToString());
            
            if (CacheData.Cache != null)
            {
                IOModuleType mT = CacheData.Cache.GetModuleType(slv.IOModuleTypeId);
                if (mT != null)
                {
                    ei.Details.Add(IccDictionary.VelvetroDef_ModuleType, mT.Name);
                }
            }

            return ei;
        }

        /// <summary>
        /// Captura la información estática del Módulo Local para mostrar más info en el visor.
        /// </summary>
        private ElementInfo GetLocalModuleInfo(IOModuleLocal mdl, bool allData = false)
        {
            // Unlike the adapter builders, this one adds the connection-type row whatever allData
            // is and shows no name or address, only module type, rack and slot; mdl must not be
            // null.
            ElementInfo ei = new ElementInfo();
            ei.ElementType = IccDictionary.LocalModule;
            ei.EntityType = IccEntityType.LocalModule;
            
            ei.Details.Add(IccDictionary.IOConnectionDef_PhysicalConnectionType, IccDictionary.LocalModule);
            
            if (CacheData.Cache != null)
            {
                IOModuleType mT = CacheData.Cache.GetModuleType(mdl.IOModuleTypeId);
                if (mT != null)
                {
                    ei.Details.Add(IccDictionary.VelvetroDef_ModuleType, mT.Name);
                }
            }
            // A rack index of 0 adds no Rack row.
            if (mdl.RackIndex > 0)
            {
                ei.Details.Add(IccDictionary.LocalModuleDef_Rack, mdl.RackIndex.ToString());
            }
            // The slot is shown one-based: SlotIndex 0 is displayed as "1".
            ei.Details.Add(IccDictionary.LocalModuleDef_Slot, (mdl.SlotIndex+1).ToString() );
            
            return ei;
        }

        /// <summary>
        /// Analiza el HardwareStatus y saca las fallas en el módulo remoto.
        /// </summary>
        void FillRemoteUnitHWStatus(int hwStatus, ElementInfo ei)
        {
            // Each flag is one bit of hwStatus; for example 33 (1 + 32) adds the communication
            // failure and then the AC failure.
            bool commFailure = (hwStatus & 1) != 0;
            bool acFailure = (hwStatus & 32) != 0;
            bool dcFailure = (hwStatus & 8) != 0;
            bool acOVC = (hwStatus & 64) != 0;
            bool battLow = (hwStatus & 2) != 0;
            bool oveCurrent = (hwStatus & 4) != 0;
            bool vSolNotVal = (hwStatus & 16) != 0;

            // Failures are added in the order of these checks, not in bit order, so the list order
            // stays the same for any status.
            if (commFailure)
            {
                ei.Failures.Add(IccDictionary.VelvetroDef_Failure_CommFailure);
            }

            if (acFailure)
            {
                ei.Failures.Add(IccDictionary.VelvetroDef_Failure_ACFailure);
            }

            if (dcFailure)
            {
                ei.Failures.Add(IccDictionary.VelvetroDef_Failure_DCFailure);
            }

            if (acOVC)
            {
                ei.Failures.Add(IccDictionary.FieldUnitDef_Failure_ACOverCurrent);
            }

            if (battLow)
            {
                ei.Failures.Add(IccDictionary.VelvetroDef_Failure_BatteryLow);
            }

            if (oveCurrent)
            {
                ei.Failures.Add(IccDictionary.FieldUnitDef_Failure_Overcurrent);
            }

            if (vSolNotVal)
            {
                ei.Failures.Add(IccDictionary.VelvetroDef_Failure_VSOLNotValid);
            }
        }

        /// <summary>
        /// Analiza el HardwareStatus y saca las fallas en el módulo local.
        /// </summary>
        void FillLocalModuleHWStatus(int hwStatus, ElementInfo ei)
        {
            // Each flag is one bit of hwStatus; for example 4098 (4096 + 2) adds the AI failure
            // first and the 40V failure last.
            bool aiFailure = (hwStatus & 2) != 0;
            bool diFailure = (hwStatus & 1) != 0;
            bool doFailure = (hwStatus & 16) != 0;
            bool failure = (hwStatus & 8) != 0;
            bool noAck = (hwStatus & 4) != 0;
            // These two flags come from the higher bits; the lower checks leave them unaffected.
            bool sc40V = (hwStatus & 4096) != 0;
            bool scLS = (hwStatus & 8192) != 0;
            
            if (aiFailure)
            {
                ei.Failures.Add(IccDictionary.LocalModuleDef_Failure_AIFailure);
            }

            if (diFailure)
            {
                ei.Failures.Add(IccDictionary.LocalModuleDef_Failure_DIFailure);
            }

            if (doFailure)
            {
                ei.Failures.Add(IccDictionary.LocalModuleDef_Failure_DOFailure);
            }

            if (failure)
            {
                ei.Failures.Add(IccDictionary.LocalModuleDef_Failure_Failure);
            }

            if (noAck)
            {
                ei.Failures.Add(IccDictionary.LocalModuleDef_Failure_NoAck);
            }

            if (sc40V)
            {
                ei.Failures.Add(IccDictionary.LocalModuleDef_Failure_SC_40V_Fail);
            }

            if (scLS)
            {
                ei.Failures.Add(IccDictionary.LocalModuleDef_Failure_SC_LineSenseFail);
            }
        }
        
        /// <summary>
        /// Static, so one map of default zoom per entity type, keyed by an int, is shared by every
        /// controller instance and request.
        /// </summary>
        static Dictionary<int, Dictionary<IccEntityType, double>> defaultZoomMap = new Dictionary<int, Dictionary<IccEntityType, double>>();

        /// <summary>
        /// Static timestamps per int key, shared by every request like the zoom map above.
        /// </summary>
        static Dictionary<int, DateTime> lastUpdateDefaultZoomMapForUser = new Dictionary<int, DateTime>();
    }
}
