using System;

namespace SYTAREX.OPC.Helper
{
	/// <summary>
	/// Interface implemented by the main appliction allowing the plug-in engine
	/// to update the values and status of items.
	/// </summary>
	public interface IOpcUpdate
	{
		/// <summary>
		/// Returns an int status from the host; the handle is the application's own item handle.
		/// </summary>
		int SetItemValue(int AppItemHandle, object newValue, short quality, DateTime timestamp);
	}
}
