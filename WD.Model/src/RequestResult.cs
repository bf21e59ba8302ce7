/*
 * Carries the outcome of a request operation: a status code, an ongoing maximum and any problem
 * texts.
 */
using System;
using System.Collections.Generic;

namespace WD.Model {
	public class RequestResult {
		public int Status { get; set; }
		public int MaxOngoing { get; set; }
		public List<String> Problems { get; set; }
	}
}
