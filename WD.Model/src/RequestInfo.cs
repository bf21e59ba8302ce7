/*
 * Represents one watering request for a valve. Start, actual start and actual end times are held
 * as 14-digit UTC strings, and each setter also caches the parsed local DateTime. The start time
 * additionally keeps the number of seconds since local midnight, so the time of day can be read or
 * replaced on its own. Every write goes through the StartTime setter, which keeps the string, the
 * cached DateTime and the seconds consistent.
 */
using System;
using Newtonsoft.Json;

namespace WD.Model {
	public class RequestInfo {
		private string startTime;
		private int seconds;
		private DateTime? startTimeDT;
		private string actualStartTime;
		private DateTime? actualStartTimeDT;
		private string actualEndTime;
		private DateTime? actualEndTimeDT;

		[JsonConstructor]
		public RequestInfo() {
		}

		/// <summary>
		/// No member is numbered 5. Status below is a plain int, so these values are meant to be
		/// compared after a cast.
		/// </summary>
		public enum Statuses : byte {
			Future = 1,
			Today = 2,
			Started = 3,
			NoFlow = 4,
			EndValveHighFlow = 6,
			EndByQuantity = 7,
			EndByTime = 8,
			EndConsumerPointHighFlow = 9,
			EndDistNodeHighFlow = 10,
			NotMeetLimitationsError = 11,
			Missed = 12
		}

		public enum BlockRequestReason : byte {
			None = 0,
			AfterCanAddPeriod = 1,
			MaxReqCountMonthLimit = 2,
			MaxReqCountWeekLimit = 3,
			MaxReqCountDayLimit = 4,
			ConsumerPointFlowLimit = 5,
			DistNodeFlowLimit = 6,
			WaterSourceFlowLimit = 7,
			BlockedDay = 8
		}

		/// <summary>
		/// Every failure code is negative, and only Ok is zero.
		/// </summary>
		public enum ErrorCodes {
			Ok = 0,
			UnknownException = -1,

			//Input validation
			NullParameter = -2,
			InvalidParameter = -3,

			Cancelled = -5,

			//DB or Service exceptions
			CommunicationFailureWithService = -10,
			TimeoutWithService = -11,
			UpdateDatabaseError = -50,
			CurrentUserAuthority = -4001,

			//Request SPECIFIC Errors
			WDRequestHasProblems = -5001,
			TokenUnknown = -6000,
			ErrorGetCurrentRecord = -6001
		}


		public int Id { get; set; }
		public int ValveId { get; set; }
		/// <summary>
		/// Parses the text as UTC, caches it as local time and keeps the seconds past local
		/// midnight. For example, 06:30:15 local gives 23415. Text that cannot be parsed clears the
		/// cached time and sets the seconds to 0.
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
		public int Status { get; set; }
		public double Depth { get; set; }
		public double Quantity { get; set; }
		public double ActualQuantity { get; set; }
		public double ActualFlow { get; set; }
		public string LastSample { get; set; }
		public int PendingStatus { get; set; }
		public double RemainingQuantity { get; set; }
		public int RecommendedTime { get; set; }
		public bool Anytime { get; set; }
		public bool SpecificTime { get; set; }
		public int Duration { get; set; }
		/// <summary>
		/// Parsed like StartTime, but with no seconds-of-day value.
		/// </summary>
		public string ActualStartTime {
			get { return actualStartTime; }
			set {
				actualStartTime = value;
				DateTime? dt = Common.GetDateTime(value, true);
				if (dt == null) {
					actualStartTimeDT = null;
				} else {
					actualStartTimeDT = dt.Value.ToLocalTime();
				}
			}
		}
		public string ActualEndTime {
			get { return actualEndTime; }
			set {
				actualEndTime = value;
				DateTime? dt = Common.GetDateTime(value, true);
				if (dt == null) {
					actualEndTimeDT = null;
				} else {
					actualEndTimeDT = dt.Value.ToLocalTime();
				}
			}
		}
		public bool Delete { get; set; }
		public bool CheckOngoingWeeks { get; set; }

		/// <summary>
		/// Returns 0 both for an unset start and for a start at exactly midnight, so the result
		/// alone cannot tell those two apart.
		/// </summary>
		public int GetStartTimeSeconds() {
			return seconds;
		}

		public DateTime? GetStartTimeDT() {
			return startTimeDT;
		}

		/// <summary>
		/// Keeps the local date of the current start and replaces only the time of day. For
		/// example, 3600 moves the start to 01:00 local on the same day. The method does nothing
		/// while no start time is set.
		/// </summary>
		public void SetStartTimeSeconds(int sec) {
			if (!startTimeDT.HasValue)
				return;
			DateTime dt = startTimeDT ?? DateTime.MinValue;
			dt = dt.Date;
			SetStartTimeDT(dt.AddSeconds(sec));
		}

		/// <summary>
		/// Converts a local time to UTC text and stores it through StartTime, which rebuilds the
		/// cached values. Years before 2010 clear the start time.
		/// </summary>
		public void SetStartTimeDT(DateTime dt) {
			StartTime = Common.GetDateTime(dt, true, true);
		}

		public DateTime? GetActualStartTimeDT() {
			return actualStartTimeDT;
		}

		public DateTime? GetActualEndTimeDT() {
			return actualEndTimeDT;
		}
	}
}
