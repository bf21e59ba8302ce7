/*
 * Holds one valve's request limits as read at CheckDate: caps on quantity, duration, depth and
 * added requests, per-block time flags and a blocked-reason code.
 */
using System.Collections.Generic;

namespace WD.Model {
	public class LimitationsInfo {
		public int ValveId { get; set; }
		public string CheckDate { get; set; }
		public double  MaxQuantity { get; set; }
		public int  MaxDuration { get; set; }
		public int  MaxDepth { get; set; }
		public int MaxRequestsToAdd {get; set;}
		public List<bool>  BlocksTime { get; set; }
		public int BlockedReason { get; set; }
	}
}
