/*
 * Client-side access to project-level server calls: loading and saving the project, licensing,
 * printers, SMS modem status, installation file download and last-done dates. Each call gets an
 * IProjectService from ServiceHelper, fills a ProjectRequest where needed and runs through the
 * inherited ExecuteAsync. Get also copies the server version, license flags, trial days, system id
 * and timestamp from the response onto this instance, so those properties hold the values of the
 * latest Get that received a response. A missing response maps to null, false, zero or
 * DateTime.MinValue depending on the method.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SYTAREX.Common;
using SYTAREX.Domain;
using SYTAREX.Service.Helper;
using SYTAREX.Service.Interfaces;

namespace SYTAREX.Application
{
    public class ProjectSAL : CommonSAL<IProjectService>
    {
        /// <summary>
        /// Runs the async Get on a thread-pool task and blocks until it ends, so the awaited
        /// continuation does not need the calling thread; an exception from Get surfaces wrapped in
        /// an AggregateException from Wait.
        /// </summary>
        public Project GetSync()
        {
            Project project = null;
            Task.Run(async () => { project = await Get(); }).Wait();
            return project;
        }

        public async Task<Project> Get()
        { 
            var service = ServiceHelper.GetService<IProjectService>();
            var request = new ProjectRequest();
            var response = await ExecuteAsync(service, s => s.GetData(request));
            if (response == null)
                return null;

            // Instance properties change only when a response arrived; with a null response the
            // earlier values stay.
            ServerVersion = response.ServerVersion;
            LicenseInTrial = response.LicenseInTrial;
            LicenseHasWebSite = response.LicenseHasWebSite;
            LicenseHasAdvReport = response.LicenseHasAdvReport;
            LicenseNewIRRIV = response.LicenseNewIRRIV;
            LicenseInDemoTime = response.LicenseInDemoTime;
            LicenseHasOPC = response.LicenseHasOPC;
            LicenseTrialDays = response.TrialDays;
            LicenseHasWaterDistribution = response.LicenseHasWaterDistribution;
            SystemId = response.SystemId;
            TimeStamp = response.TimeStamp;
            return response.Project;
        }

        public async Task<Project> Save(Project project)
        {
            if (project == null)
                throw new ArgumentNullException(nameof(project));

            // When OneWeekIrrigation is among ModifiedProperties the inherited Timeout is raised
            // to five minutes before Update, and it stays at that value on this instance for later
            // calls.
            if (project.ModifiedProperties.Contains(nameof(project.OneWeekIrrigation)))
                Timeout = TimeSpan.FromMinutes(5);

            var service = ServiceHelper.GetService<IProjectService>();
            var request = new ProjectRequest {Project = project};
            var response = await ExecuteAsync(service, s => s.Update(request));
            if (response == null)
                return null;

            return response.Project;
        }

        public string ServerVersion { get; set; }

        public async Task<List<string>> GetAvailablePrinters()
        {
            var service = ServiceHelper.GetService<IProjectService>();
            var request = new ProjectRequest();
            var response = await ExecuteAsync(service, s => s.GetPrinters(request));
            // Uncompress runs before the null check because it handles a null response itself; it
            // fills Printers from the zipped data.
            Uncompress(response);

            if (response == null)
                return null;

            return response.Printers;
        }
        /// <summary>
        /// Asks the server to refresh its license data; no response is read, so Get must run again
        /// for the license properties here to change.
        /// </summary>
        public async Task ServerParametersChanged()
        {
            var service = ServiceHelper.GetService<IProjectService>();
            var request = new ProjectRequest();
            await ExecuteAsync(service, s => s.RefreshLicenseData(request));
            
        }

        public bool LicenseInDemoTime { get;set; }
        public bool LicenseInTrial { get; set; }
        public bool LicenseHasWebSite { get; set; }
        public bool LicenseHasWebService { get; set; }
        public bool LicenseHasAdvReport { get; set; }
        public int LicenseNewIRRIV { get; set; }
        public int SystemId { get; set; }

        /// <summary>
        /// Whatever ExecuteAsync yields is returned as is, with no null mapping.
        /// </summary>
        public async Task<SmsStatus> GetSmsModemStatus()
        {
            var service = ServiceHelper.GetService<IProjectService>();
            return await ExecuteAsync(service, s => s.GetSmsModemStatus());
        }

        public async Task<int> GetInstallationFileSize()
        {
            var service = ServiceHelper.GetService<IProjectService>();
            var request = new ProjectRequest();
            var response = await ExecuteAsync(service, s => s.GetInstallationFileSize(request));
            // Returns 0 without a response, which a caller cannot tell apart from an empty file.
            if (response == null)
                return 0;
            return response.FileSize;
        }

        public async Task<byte[]> GetInstallationFile(int offset)
        {
            var service = ServiceHelper.GetService<IProjectService>();
            // Content is read starting at offset; the server sends it as Base64 text, and a
            // malformed string makes Convert.FromBase64String throw FormatException.
            var request = new ProjectRequest { ReadFrom = offset };
            var response = await ExecuteAsync(service, s => s.GetInstallationFile(request));
            if (response == null || response.FileContent == null)
                return null;
            return Convert.FromBase64String(response.FileContent);
        }

        public bool LicenseHasOPC {  get; set; }

        public bool LicenseHasWaterDistribution { get; set; }

        public int LicenseTrialDays { get; private set; }

        /// <summary>
        /// The license code text comes back in FileContent; null when the response or that field is
        /// missing.
        /// </summary>
        public async Task<string> GetLicense(string licenseType)
        {
            var service = ServiceHelper.GetService<IProjectService>();
            var request = new ProjectRequest();
            request.LicenseType = licenseType;
            var response = await ExecuteAsync(service, s => s.GetLicenseCode(request));
            if (response == null || response.FileContent == null)
                return null;
            return response.FileContent;
        }

        public async Task<bool> SetLicenseCode(string licenseType,string licenseCode)
        {
            var service = ServiceHelper.GetService<IProjectService>();
            var request = new ProjectRequest();
            request.LicenseType = licenseType;
            request.LicenseCode = licenseCode;
            var response = await ExecuteAsync(service, s => s.SetLicenseCode(request));
            // Any non-null response counts as success; nothing in the response body is checked.
            if (response == null)
                return false;
            return true;
        }

        /// <summary>
        /// ZipData maps indexes to serialized data; only key 0 is used, deserialized into the
        /// Printers list, and other keys are skipped.
        /// </summary>
        internal static void Uncompress(ProjectResponse response)
        {
            if (response == null || response.ZipData == null)
                return;

            foreach (int index in response.ZipData.Keys)
            {
                if(index == 0)
                {
                    response.Printers = Utilities.Deserialize<List<string>>(response.ZipData[index]);
                }
            }
        }

        /// <summary>
        /// lastDoneType is passed through unchanged; DateTime.MinValue marks a missing response.
        /// </summary>
        public async Task<DateTime> GetLastDoneDate(int lastDoneType)
        {
            var service = ServiceHelper.GetService<IProjectService>();
            var request = new ProjectRequest();
            request.LastDoneType = lastDoneType;
            var response = await ExecuteAsync(service, s => s.GetLastDoneDate(request));
            if (response == null)
                return DateTime.MinValue;

            return response.LastDoneDate;
        }
    }
}
