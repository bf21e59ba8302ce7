using System;
using System.Diagnostics;
using System.Diagnostics.Eventing;
using System.IO;
using System.ServiceModel;
using Pritatro.Brivenex.SecClient.ServiceReference;
using System.Xml;
using System.Xml.Linq;
using System.Text;

namespace App.Integrity
{
	public class AssemblyInfoAttribute : System.Attribute {
		public AssemblyInfoAttribute( string str )
		{
		}
	}

	[CallbackBehavior]
	internal sealed class SecurityServiceCallback : ISecurityServiceCallback
	{
		/// <summary>
		/// Save an XML document to file
		/// </summary>
		/// <param name="doc">The document</param>
		/// <param name="fileName">The file name to save the document in</param>
		public void SaveXmlDocument( XElement doc, string fileName )
		{
			Trace.WriteLine( @"Saving XML document named " + fileName );

			try
			{
				new XDocument( doc ).Save( fileName );
			}
			catch ( Exception e )
			{
				Trace.WriteLine( @"Exception: " + e.Message );
				// Rewrapped as FaultException so the caller receives a fault carrying only the
				// message; the other methods rethrow the original exception.
				throw new FaultException( e.Message );
			}
		}

		/// <summary>
		/// Loads an XML document from file
		/// </summary>
		/// <param name="fileName">The file name to load the document from</param>
		/// <returns>The root element of the loaded document</returns>
		public XElement LoadXmlDocument( string fileName )
		{
			Trace.WriteLine( @"Loading XML document named " + fileName );

			try
			{
				XmlReaderSettings settings = new XmlReaderSettings();
				settings.DtdProcessing = DtdProcessing.Parse;
				settings.XmlResolver = null;
				// Whitespace-only nodes are dropped, so saving the result again loses the file's
				// original layout.
				settings.IgnoreWhitespace = true;
				using ( XmlReader reader = XmlReader.Create( fileName, settings ) )
				{
					return XDocument.Load( reader ).Root;
				}
			}
			catch ( Exception e )
			{
				Trace.WriteLine( @"Exception: " + e.Message );
				// A bare throw keeps the original exception type and stack trace.
				throw;
			}
		}

		/// <summary>
		/// Reads text from file (return file content)
		/// </summary>
		/// <param name="fileName">The file name to read text from</param>
		/// <returns>File content in the named file in string</returns>
		public string ReadTextFromFile( string fileName )
		{
			Trace.WriteLine( @"Reading text from text-file named " + fileName );

			try
			{
				// Non-ASCII bytes decode as '?', unless the file starts with a byte-order mark,
				// which still selects its encoding.
				return File.ReadAllText( fileName, Encoding.ASCII );
			}
			catch ( Exception e )
			{
				Trace.WriteLine( @"Exception: " + e.Message );
				throw;
			}
		}
	}
}
