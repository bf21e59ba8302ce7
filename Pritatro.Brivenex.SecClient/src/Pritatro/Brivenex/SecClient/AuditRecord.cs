using System;
using System.IO;
using Pritatro.Brivenex.SecClient.ServiceReference;
using Pritatro.Brivenex.TboxCommon;

namespace Pritatro.Brivenex.SecClient
{
	/// <summary>
	/// Record that holds audit log entry info
	/// </summary>
	[Serializable]
	public sealed class AuditRecord : LogRecord
	{
		readonly AuditLogRecord m_servRecord;

		internal AuditRecord( AuditLogRecord record ) : base( record.DateTime, (uint) record.ID )
		{
			m_servRecord = record;
		}

		/// <summary>
		/// Get the related icon
		/// </summary>
		public override LogIcon Icon
		{
			get
			{
				return m_servRecord.LogIcon;
			}
		}

		/// <summary>
		/// Get a user property
		/// </summary>
		public override string User
		{
			get
			{
				return m_servRecord.UserName;
			}
		}

		/// <summary>
		/// Get the Event text
		/// </summary>
		public override string EventText
		{
			get
			{
				return m_servRecord.Message;
			}
		}

		/// <summary>
		/// Write the record as a CSV line
		/// </summary>
		/// <param name="writer">The writer to write the line to</param>
		public override void WriteCsvLine( TextWriter writer )
		{
			// Fields are tab-separated, and the leading and trailing tabs give an empty first and
			// last column.
			writer.WriteLine( "\t{0}\t{1}\t{2}\t{3}\t", DateTime, Icon, User, EventCsvText );
		}

		/// <summary>
		/// Get the entry ID, do not show client type
		/// </summary>
		public uint EventID
		{
			get
			{
				// Keeps only the low 16 bits, e.g. 0x00030412 gives 0x0412. This hides the base
				// member, so code holding a LogRecord reference still gets the full ID.
				return ( base.EventID & 0xFFFF );
			}
		}
	}
}
