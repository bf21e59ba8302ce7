/*
 * Wraps the refresh-token service for callers: each public method fetches a service instance,
 * builds a RefreshTokenRequest, runs it through the inherited ExecuteAsync, and expands any zipped
 * payload with Uncompress before reading RefreshTokens. Reads differ only in the selector they set
 * (none, one id, several ids, or a token hash). Writes send records in DataList to Update.
 * Single-record methods return null unless the response holds exactly one record.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using SYTAREX.Common;
using SYTAREX.Domain;
using SYTAREX.Service.Helper;
using SYTAREX.Service.Interfaces;

namespace SYTAREX.Application
{
    public class RefreshTokenSAL : CommonSAL<IRefreshTokenService>
    {
        /// <summary>
        /// No selector is set on the request, so GetData receives an unfiltered request; a missing
        /// response or list yields null rather than an empty list.
        /// </summary>
        public async Task<List<RefreshToken>> GetRefreshTokens()
        {
            var service = ServiceHelper.GetService<IRefreshTokenService>();

            var request = new RefreshTokenRequest();

            var value = await ExecuteAsync(service, s => s.GetData(request));
            // Uncompress runs before the null check because RefreshTokens may only be filled from
            // ZipData; it returns early on a null response.
            Uncompress(value);

            if (value == null || value.RefreshTokens == null) return null;
            return value.RefreshTokens;
        }

        /// <summary>
        /// Returns null when the service returns zero or more than one match, not only when nothing
        /// is found.
        /// </summary>
        public async Task<RefreshToken> Get(int RefreshTokenId)
        {
            var service = ServiceHelper.GetService<IRefreshTokenService>();

            var request = new RefreshTokenRequest();

            request.SelectById = RefreshTokenId;

            var value = await ExecuteAsync(service, s => s.GetData(request));
            Uncompress(value);

            if (value == null || value.RefreshTokens == null || value.RefreshTokens.Count != 1) return null;
            return value.RefreshTokens[0];
        }

        public async Task<List<RefreshToken>> Get(List<int> ids)
        {
            var service = ServiceHelper.GetService<IRefreshTokenService>();

            var request = new RefreshTokenRequest();

            request.SelectByIds = ids;

            var value = await ExecuteAsync(service, s => s.GetData(request));
            Uncompress(value);

            if (value == null || value.RefreshTokens == null) return null;
            return value.RefreshTokens;
        }

        /// <summary>
        /// The hash goes into SelectName, the same selector field other requests use for names.
        /// </summary>
        public async Task<RefreshToken> Get(string tokenHash)
        {
            var service = ServiceHelper.GetService<IRefreshTokenService>();

            var request = new RefreshTokenRequest();

            request.SelectName = tokenHash;

            var value = await ExecuteAsync(service, s => s.GetData(request));
            Uncompress(value);

            if (value == null || value.RefreshTokens == null || value.RefreshTokens.Count != 1) return null;
            return value.RefreshTokens[0];
        }

        /// <summary>
        /// A null argument throws before any service call. The record is sent as a one-element
        /// DataList, and the saved copy is returned only if exactly one comes back.
        /// </summary>
        public async Task<RefreshToken> Save(RefreshToken wac)
        {
            if (wac == null)
                throw new ArgumentNullException("RefreshToken");

            var service = ServiceHelper.GetService<IRefreshTokenService>();

            var request = new RefreshTokenRequest();
            request.DataList = new List<RefreshToken>() { wac };

            var value = await ExecuteAsync(service, s => s.Update(request));
            Uncompress(value);

            if (value == null || value.RefreshTokens == null || value.RefreshTokens.Count != 1) return null;
            return value.RefreshTokens[0];
        }

        /// <summary>
        /// The caller's list is sent as is, so an empty list still reaches Update; only null
        /// throws.
        /// </summary>
        public async Task<List<RefreshToken>> Save(List<RefreshToken> wacs)
        {
            if (wacs == null)
                throw new ArgumentNullException("RefreshTokens");

            var service = ServiceHelper.GetService<IRefreshTokenService>();

            var request = new RefreshTokenRequest();
            request.DataList = wacs;

            var value = await ExecuteAsync(service, s => s.Update(request));
            Uncompress(value);

            if (value == null || value.RefreshTokens == null) return null;
            return value.RefreshTokens;
        }
        
        /// <summary>
        /// Only ZipData key 0 is read; it replaces RefreshTokens with the deserialized list, and
        /// any other keys are ignored.
        /// </summary>
        internal static void Uncompress(RefreshTokenResponse response)
        {
            if (response == null || response.ZipData == null) return;
            foreach (var key in response.ZipData.Keys)
            {
                switch (key)
                {
                    case 0:
                        response.RefreshTokens = Utilities.Deserialize<List<RefreshToken>>(response.ZipData[key]);
                        break;
                   
               }
            }
        }
    }
}
