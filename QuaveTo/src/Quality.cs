namespace QuaveTo
{
	/// <summary>
	/// The qualities a branch gives its leaves: Assumed (the last known value) until a leaf is
	/// loaded from the server, Good after.
	/// </summary>
	public static class Quality
	{
		public const short Assumed = (short)OPCQuality.LAST_KNOWN;
		public const short Good = (short)OPCQuality.GOOD;
	}
}
