/*
 * Wraps a list of messages so the list can be passed as a single object.
 */
using System.Collections.Generic;

namespace WD.Model {
	public class MessageInfoList{
		public List<MessageInfo> Messages { get; set; }
	}
}
