/*
 * Represents one user-facing message whose start and acknowledgement times travel as 14-digit UTC
 * strings. Each string setter also parses the value into a cached local DateTime, and the DateTime
 * setters format back through the same string property, so both forms stay in step. IsErrorMessage
 * classifies the message by its type.
 */
using System;

namespace WD.Model {
	public class MessageInfo {
		private string startTime;
		private int seconds;
		private DateTime? startTimeDT;
		private string ackTime;
		private DateTime? ackTimeDT;

		public enum MessageTypes : byte {
			FreeText = 0,
			Disabled = 1,
			Enabled = 2,
			HighFlow = 3,
			RequestCancelled = 4,
			NoFlow = 5
		}

		public int Id { get; set; }
		/// <summary>
		/// Parses the new text as UTC and caches it as local time. Text that is blank or not in the
		/// 14-digit format clears the cached value.
		/// </summary>
		public string StartTime {
			get { return startTime; }
			set {
				startTime = value;
				DateTime? dt = Common.GetDateTime(value, true);
				if (dt == null) {
					startTimeDT = null;
					seconds = 0;
				} else {
					startTimeDT = dt.Value.ToLocalTime();
					if (startTimeDT.HasValue) {
						seconds = (int)(((DateTime)startTimeDT) - ((DateTime)startTimeDT).Date).TotalSeconds;
					} else {
						seconds = 0;
					}
				}
			}
		}

		public string AckTime {
			get { return ackTime; }
			set {
				ackTime = value;
				DateTime? dt = Common.GetDateTime(value, true);
				if (dt == null) {
					ackTimeDT = null;
				} else {
					ackTimeDT = dt.Value.ToLocalTime();
				}
			}
		}



		public int ElementType { get; set; }
		public int UserId { get; set; }
		public string UserName { get; set; }
		public int SourceId { get; set; }
		public string SourceName { get; set; }
		public string ElementTypeStr { get; set; }
		public int ElementId { get; set; }
		public string ElementName { get; set; }
		public string Message { get; set; }
		public MessageTypes MessageType { get; set; }
		public string MessageTypeName { get; set; }

		/// <summary>
		/// A getter method rather than a property, so this derived value stays out of any
		/// serialized form.
		/// </summary>
		public DateTime? GetStartTimeDT() {
			return startTimeDT;
		}

		/// <summary>
		/// Converts the local time to UTC text before storing it. A time before 2010 formats as an
		/// empty string, which clears the cached time.
		/// </summary>
		public void SetStartTimeDT(DateTime dt) {
			StartTime = Common.GetDateTime(dt, true, true);
		}

		public DateTime? GetAckTimeDT() {
			return ackTimeDT;
		}

		public void SetAckTimeDT(DateTime dt) {
			AckTime = Common.GetDateTime(dt, true, true);
		}



		/// <summary>
		/// Only HighFlow, RequestCancelled and NoFlow count as errors. FreeText, Disabled and
		/// Enabled do not.
		/// </summary>
		public bool IsErrorMessage() {
			return MessageType == MessageInfo.MessageTypes.HighFlow
				|| MessageType == MessageInfo.MessageTypes.RequestCancelled
				|| MessageType == MessageInfo.MessageTypes.NoFlow;
		}
	}
}
