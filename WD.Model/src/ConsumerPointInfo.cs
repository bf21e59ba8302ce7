/*
 * Describes a consumer point as a JSON-bound data object, with its main line, valves,
 * restrictions, last and next requests, and the owner that links it into FullInfo.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace WD.Model
{
	public class ConsumerPointInfo
	{
		[JsonConstructor]
		public ConsumerPointInfo()
		{
		}

		public int Id { get; set; }
		public string Name { get; set; }
		public string Description { get; set; }
		/// <summary>
		/// Holds the disable time as a 14-digit UTC string. FullInfo.GetDisabled treats an empty
		/// value as "not disabled at this level" and then checks the owning distribution node.
		/// </summary>
		public string Disable { get; set; }
		public int Error { get; set; }
		public int UserId { get; set; }
		public int MemberId { get; set; }
		public MainLineInfo MainLine { get; set; }
		public List<ValveInfo> Valves { get; set; }
		public string PlotNumber { get; set; }
		public int RestrictDays { get; set; }
		public int RestrictTime { get; set; }
		public int RestrictStartHour { get; set; }
		public int RestrictEndHour { get; set; }
		public double MaxFlow { get; set; }
		public RequestInfo LastRequest { get; set; }
		public RequestInfo NextRequest { get; set; }
		/// <summary>
		/// FullInfo uses this as the key into DistNodes when it walks from a valve up to its
		/// distribution node.
		/// </summary>
		public int OwnerId { get; set; }
		public bool CommFail { get; set; }
		public int Color { get; set; }
	}
}
