/*
 * Holds year, month, week and day quota figures for one request, each as a quota amount, a used
 * amount and an allocated amount.
 */
namespace WD.Model {
	public class QuotaRequestInfo {
		public int RequestId { get; set; }
		public double YearQuota { get; set; }
		public double MonthQuota { get; set; }
		public double WeekQuota { get; set; }
		public double DayQuota { get; set; }
		public double YearUsed { get; set; }
		public double MonthUsed { get; set; }
		public double WeekUsed { get; set; }
		public double DayUsed { get; set; }
		public double YearAllocated { get; set; }
		public double MonthAllocated { get; set; }
		public double WeekAllocated { get; set; }
		public double DayAllocated { get; set; }
	}
}
