//**************************************************************************************************
// Filename : MonitorEventArgs.cs
// Description: This class holds the information passed to the subscribed event handlers
//		when events occur.
//**************************************************************************************************
using System;
using Pritatro.Brivenex.Interop.TableMonitor;
using Pritatro.Brivenex.TboxCommon.UI.CommunicationBar;

namespace Pritatro.Brivenex.TboxCommon.Monitor
{
	/// <summary>
	/// Class holds the set of values passed to subscribed event handlers.
	/// </summary>
	public sealed class MonitorPassValuesEventArgs : EventArgs
	{
		#region Private Member Variables
        /// <summary>
        /// The array reference is stored as given, so changes made to it by the sender or a handler
        /// are seen by everyone holding these args.
        /// </summary>
        private readonly Object[,] valueArray;
        private readonly int startCol;
        private readonly int startRow;
        private readonly int endCol;
        private readonly int endRow;
        private readonly Int32 tableNumber;
		#endregion

		#region Public Constructor

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="table">the table number where the value is being passed from</param>
		/// <param name="startCol">Starting column for value(s)</param>
		/// <param name="startRow">Starting row for value(s)</param>
		/// <param name="endCol">Ending column for value(s)</param>
		/// <param name="endRow">Ending row for value(s)</param>
		/// <param name="values">the value being passed.</param>
		public MonitorPassValuesEventArgs( int table, int startCol, int startRow,
		                                   int endCol, int endRow, Object [,] values )
		{
            // No bounds are checked here; nothing ties the start and end indexes to each other or
            // to the size of the array.
            this.tableNumber = table;
            this.startCol = startCol;
            this.startRow = startRow;
            this.endCol = endCol;
            this.endRow = endRow;
            this.valueArray = values;
		}
		#endregion

		#region Public Properties to get values
        public Object[,] Values
        {
            // Returns the same array instance, not a copy, so a handler can change the cells other
            // handlers will read.
            get { return this.valueArray; }
        }
        public int StartCol
        {
            get { return this.startCol; }
        }
        public int StartRow
        {
            get { return this.startRow; }
        }
        public int EndCol
        {
            get { return this.endCol; }
        }
        public int EndRow
        {
            get { return this.endRow; }
        }
        public int Table
        {
            get { return this.tableNumber; }
        }
		#endregion
		
	}

	/// <summary>
	/// Holds the event arguments send as parameters from events raised 
	///	by MonitorClass
	/// </summary>
	public sealed class MonitorResultEventArgs : System.EventArgs
	{
		#region Private data members
		// private data
        private readonly int hResult;
		/// <summary>
		/// Identifies which command produced HResult, so one handler can tell apart results from
		/// different commands.
		/// </summary>
		private readonly TabMonCommands cmd;
		private readonly string message;
        #endregion

		#region Public Constructor
		/// <summary>
		/// constructor
		/// </summary>
		/// <param name="hr">Integer result value</param>
		/// <param name="cmd">command that was just executed</param>
		/// <param name="msg">messages associated with result.</param>
		public MonitorResultEventArgs( int hr, TabMonCommands cmd, string msg )
		{
			// The integer result is kept as passed; this class gives no meaning to zero or
			// negative values.
			this.hResult = hr;
			this.cmd = cmd;
			this.message = msg;
		}		
		#endregion

		#region Public Properties
		public int HResult
		{
			get{ return this.hResult; }
		}

		public TabMonCommands LastCommand
		{
			get{ return this.cmd; }
		}

		public string Message
		{
			get{ return this.message; }
		}
		#endregion

	}

	/// <summary>
	/// Event args carrying a log string
	/// </summary>
	public sealed class MonitorLogEventArgs : System.EventArgs
	{
		#region Private Variables
		private readonly string logString;
		#endregion

		#region Public Constructors
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="format">string format</param>
		/// <param name="args">string arguments</param>
        public MonitorLogEventArgs(string format, params object[] args)
        {
            // String.Format throws on a null format or on a placeholder index beyond args, so a
            // bad format fails when the args are built, not when they are logged.
            this.logString = String.Format(format, args);
        }

		
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="str">string to set.</param>
		public MonitorLogEventArgs( string str )
		{
			// Stored as passed with no formatting, so braces in the text are kept literally and a
			// null string stays null.
			this.logString = str;
		}


		#endregion

		#region Public properties
		public string LogString
		{
            get { return this.logString; }
		}

		#endregion

	}

	/// <summary>
	/// Event args for CommStatusChanged event
	/// </summary>
	public sealed class CommStatusChangedEventArgs : System.EventArgs
	{
		#region Private Variables
		private readonly CommStatus status;
		#endregion

		#region Public Constructors
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="newStatus">new communication status</param>
		public CommStatusChangedEventArgs( CommStatus newStatus)
		{
			// Carries only the new status; handlers that need the old one must keep it themselves.
			this.status = newStatus;
		}
		#endregion
		
		#region Public Properties
		public CommStatus NewStatus
		{
            get { return this.status; }
		}
		#endregion
	}
}
