/*
 * Wraps a list of requests so the list can be passed as a single object.
 */
using System.Collections.Generic;

namespace WD.Model {
	public class RequestInfoList {
		public List<RequestInfo> Requests { get; set; }
	}
}
