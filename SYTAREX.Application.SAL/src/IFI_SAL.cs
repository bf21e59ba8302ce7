using SYTAREX.Domain;
using SYTAREX.Domain.DataClass;
using SYTAREX.Service.Interfaces;
using SYTAREX.Service.Interfaces.DataEntities;
using SYTAREX.Service.Helper;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SYTAREX.Common;

namespace SYTAREX.Application
{
	/// <summary>
	/// Client access to the communication interface (IFI) service. It covers reads, saves, status
	/// reports to the server and log retrieval.
	/// </summary>
	public class IFI_SAL : CommonSAL<IIFIService>
	{

		public async Task<List<IFI>> Get()
		{
			IIFIService svc = ServiceHelper.GetService<IIFIService>();
			IFIRequest request = new IFIRequest();
			// Both Get overloads send the current SubscribeId so that results are scoped to that
			// subscriber.
			request.SubscriberId = SubscribeId;

			IFIResponse response = null;
			response = await ExecuteAsync<IFIResponse>(svc, s => s.GetData(request));
			Uncompress(response);

			if (response == null || response.IFIs == null)
				return null;
			return response.IFIs;
		}



		/// <summary>
		/// Gets the specified IFI by IFI ID
		/// </summary>
		/// <param name="id">The IFIID.</param>
		public async Task<IFI> Get(int id)
		{
			IIFIService svc = ServiceHelper.GetService<IIFIService>();
			IFIRequest request = new IFIRequest();
			request.SubscriberId = SubscribeId;
			request.Id = id;

			IFIResponse response = null;
			response = await ExecuteAsync<IFIResponse>(svc, s => s.GetData(request));
			Uncompress(response);

			// A count other than one gives null, the same rule the profile lookup uses.
			if (response == null || response.IFIs == null || response.IFIs.Count != 1)
				return null;
			return response.IFIs[0];
		}

		/// <summary>
		/// This holds the Data text from the most recent successful GetOnlineStatus call, and
		/// starts as empty.
		/// </summary>
		private string detailedData = string.Empty;
		/// <summary>
		/// Gets the online status of the current logged user
		/// </summary>
		/// <param name="withDetailedData">When calling service implementations, false, this parameter does nothing, but when returns the logged user
		/// and there is more than one subscriber logged in the system from the same session user, is wise to get the detailed data and not only the text informations
		/// </param>
		/// <returns>The channels status</returns>
		public async Task<List<CommChannelStatus>> GetOnlineStatus(bool withDetailedData)
		{
			IIFIService svc = ServiceHelper.GetService<IIFIService>();
			IFIRequest request = new IFIRequest();
			request.GetOnlineStatus = true;
			request.IncludeDetailedData = withDetailedData;

			IFIResponse response = null;

			response = await ExecuteAsync<IFIResponse>(svc, s => s.GetData(request));
			Uncompress(response);

			// Here a missing response gives an empty list, not null, and DetailedData and
			// ServerTime keep their previous values. If a response arrives but has no status, the
			// result can still be null.
			if (response == null)
				return new List<CommChannelStatus>();
			// These are stored on the instance, so concurrent calls on one object overwrite each
			// other's values.
			detailedData = response.Data;
			ServerTime = response.ServerTime;
			return response.ChannelsStatus;
		}
		public string DetailedData
		{
			get { return detailedData; }
		}
		public DateTime ServerTime { get; private set; }


		/// <summary>
		/// Gets the serial ports.
		/// </summary>
		public async Task<List<string>> GetSerialPorts()
		{
			IIFIService svc = ServiceHelper.GetService<IIFIService>();
			IFIRequest request = new IFIRequest();

			IFIResponse response = null;
			response = await ExecuteAsync<IFIResponse>(svc, s => s.GetSerialPorts(request));
			Uncompress(response);

			if (response == null || response.SerialPorts == null)
				return null;
			return response.SerialPorts;
		}


		/// <summary>
		/// Gets the ValidationList list from database
		/// </summary>
		public async Task<List<IFIValidationList>> GetValidationList()
		{
			IIFIService svc = ServiceHelper.GetService<IIFIService>();
			IFIRequest request = new IFIRequest();
			request.JustValidationList = true;

			IFIResponse response = null;
			response = await ExecuteAsync<IFIResponse>(svc, s => s.GetData(request));
			Uncompress(response);

			if (response == null || response.ValidationList == null)
				return null;
			return response.ValidationList;
		}


		/// <summary>
		/// Save an IFI to the database
		/// </summary>
		/// <param name="ifi">The IFI.</param>
		public async Task<IFI> Save(IFI ifi)
		{
			return await Save(ifi, false);
		}

		/// <summary>
		/// Save an IFI to the database
		/// </summary>
		/// <param name="ifi">The IFI.</param>
		/// <param name="fromServer">If setting is informed by server</param>
		public async Task<IFI> Save(IFI ifi, bool fromServer)
		{
			if (ifi == null)
				throw new ArgumentNullException("ifi");
			IIFIService svc = ServiceHelper.GetService<IIFIService>();
			IFIRequest request = new IFIRequest();
			request.DataList = new List<IFI>() { ifi };
			request.FromServer = fromServer;

			IFIResponse response = null;
			response = await ExecuteAsync<IFIResponse>(svc, s => s.Update(request));
			Uncompress(response);

			// Unlike the profile Save, several returned items are accepted here and only the first
			// is kept; only an empty or missing list gives null.
			if (response == null || response.IFIs == null || response.IFIs.Count == 0)
				return null;
			return response.IFIs[0];
		}


		/// <summary>
		/// Save a list of IFIs to the database
		/// </summary>
		/// <param name="ifis">The ifis.</param>
		public async Task<List<IFI>> Save(List<IFI> ifis)
		{
			return await Save(ifis, false);
		}


		/// <summary>
		/// Save a list of IFIs to the database
		/// </summary>
		/// <param name="ifis">The ifis.</param>
		/// <param name="fromServer">If setting is informed by server</param>
		public async Task<List<IFI>> Save(List<IFI> ifis, bool fromServer)
		{
			if (ifis == null)
				throw new ArgumentNullException("ifis");
			IIFIService svc = ServiceHelper.GetService<IIFIService>();
			IFIRequest request = new IFIRequest();
			request.DataList = ifis;
			// FromServer goes with the request so the server can tell where the settings came
			// from.
			request.FromServer = fromServer;

			IFIResponse response = null;
			response = await ExecuteAsync<IFIResponse>(svc, s => s.Update(request));
			Uncompress(response);

			// No null check on the IFIs list, so a response without items returns null as well.
			if (response == null)
				return null;
			return response.IFIs;
		}


		/// <summary>
		/// Inform the status of the IFI to the Server
		/// </summary>
		/// <param name="id">The identifier of IFI</param>
		/// <param name="channelInUse">Amount of channel(s) in use</param>
		/// <param name="channels">The channels status</param>
		public async Task InformStatus(int id, int channelInUse, List<CommChannelStatus> channels)
		{
			IIFIService svc = ServiceHelper.GetService<IIFIService>();
			IFIInformStatusRequest request = new IFIInformStatusRequest();
			request.Id = id;
			request.UsedChannels = channelInUse;
			request.ChannelsStatus = channels;

			await ExecuteAsync(svc, s => s.InformStatus(request));
		}


		/// <summary>
		/// Inform the status of the IFI to the Server
		/// </summary>
		/// <param name="id">The identifier of IFI</param>
		/// <param name="fieldUnitsInUploadOrDownloadChanges">The list of field units IDs with a bool informing if Upload or Download is occurring at the moment</param>
		public async Task InformStatus(int id, List<IntBoolData> fieldUnitsInUploadOrDownloadChanges)
		{
			IIFIService svc = ServiceHelper.GetService<IIFIService>();
			IFIInformStatusRequest request = new IFIInformStatusRequest();
			request.Id = id;
			request.FieldUnitsInUploadOrDownloadChanges = fieldUnitsInUploadOrDownloadChanges;

			await ExecuteAsync(svc, s => s.InformStatus(request));
		}


		/// <summary>
		/// Inform the local Site Id to the Server
		/// </summary>
		/// <param name="id">The identifier of IFI</param>
		/// <param name="siteId">The local site identifier</param>
		public async Task InformLocalSiteId(int id, int siteId)
		{
			IIFIService svc = ServiceHelper.GetService<IIFIService>();
			IFIInformStatusRequest request = new IFIInformStatusRequest();
			request.Id = id;
			// The site id is carried in the FieldUnitId field of the status request.
			request.FieldUnitId = siteId;

			await ExecuteAsync(svc, s => s.InformLocalSiteId(request));
		}

        /// <summary>
        /// Returns the server log text for the given number of days, taken from Data once
        /// Uncompress has run.
        /// </summary>
        public async Task<string> GetLoggers(int numberOfDays)
        {
            IIFIService svc = ServiceHelper.GetService<IIFIService>();
            IFIRequest request = new IFIRequest();
            // The day count travels in the Id field, because the request has no field of its own
            // for it.
            request.Id = numberOfDays;

            var response = await ExecuteAsync(svc, s => s.GetLoggers(request));
            Uncompress(response);

            if (response == null)
                return null;
            return response.Data;
        }

		/// <summary>
		/// Same slot scheme as the profile version, but with its own numbering: slot 1 here is Data
		/// text, not a profile list. Both sides must agree on these numbers.
		/// </summary>
		internal static void Uncompress(IFIResponse response)
		{
			if (response == null || response.ZipData == null)
				return;
			foreach (int info in response.ZipData.Keys)
			{
				switch (info)
				{
					case 0:
						response.ChannelsStatus = Utilities.Deserialize<List<CommChannelStatus>>(response.ZipData[info]);
						break;
					case 1:
						response.Data = Utilities.Deserialize<string>(response.ZipData[info]);
						break;
					case 2:
						response.IFIs = Utilities.Deserialize<List<IFI>>(response.ZipData[info]);
						break;
					case 3:
						response.SerialPorts = Utilities.Deserialize<List<string>>(response.ZipData[info]);
						break;
					case 4:
						response.ValidationList = Utilities.Deserialize<List<IFIValidationList>>(response.ZipData[info]);
						break;
				}
			}
		}
	}
}
