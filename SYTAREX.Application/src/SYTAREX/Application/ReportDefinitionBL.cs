/*
 * Gives report definitions an empty array of runtime property names.
 */
using SYTAREX.Common;
using SYTAREX.Resources;
using SYTAREX.Domain;
using SYTAREX.Service.Interfaces;

namespace SYTAREX.Application
{
    public class ReportDefinitionBL
    {
		public static string[] RuntimeProperties = new string[] {};
    }
}
