/*
 * Creates and copies WDRequest records. New requests start at the next local midnight, with
 * Duration 3600, Status 1 and zero depth, valve and quantity. Copies take the planned values and
 * the status from the source but reset both actual times, so a copy carries none of the source's
 * actual run times.
 */
using SYTAREX.Domain;
using System.ComponentModel.Composition;
using System;
using System.Data.SqlTypes;

namespace SYTAREX.Application.Factories
{
    [Export]
    public class WDRequestFactory
    {
        public DefaultsId DefaultId { get; set; }


        public WDRequest CreateWDRequest()
        {
            var request = new WDRequest();
            SetDefault(request);
            return request;
        }

        public void CopyFromOther(WDRequest source, WDRequest target)
        {
            target.Depth = source.Depth;
            target.DOValveId = source.DOValveId;
            target.Duration = source.Duration;
            target.Start = source.Start;
            target.Status = source.Status;
            // Actual times are not taken from the source. They are reset to SqlDateTime.MinValue,
            // the lowest value a SQL Server datetime accepts.
            target.ActualStartTime = System.Data.SqlTypes.SqlDateTime.MinValue.Value;
            target.ActualEndTime = System.Data.SqlTypes.SqlDateTime.MinValue.Value;

            target.Quantity = source.Quantity;
        }

        public void SetDefault(WDRequest request)
        {
            request.Depth = 0;
            request.DOValveId = 0;
            request.Duration = 3600;
            request.Quantity = 0;
            // .Date drops the time of day from now plus one day, giving local midnight at the
            // start of the following day.
            request.Start = DateTime.Now.AddDays(1).Date;
            request.Status = 1;
            request.ActualStartTime = System.Data.SqlTypes.SqlDateTime.MinValue.Value;
            request.ActualEndTime = System.Data.SqlTypes.SqlDateTime.MinValue.Value;
        }
    }
}
