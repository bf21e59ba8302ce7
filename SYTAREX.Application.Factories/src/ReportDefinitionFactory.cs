/*
 * Creates report definitions with empty name, description, schedule, definition and formatting
 * text. SetDefault resets an existing definition to those same empty values.
 */
using SYTAREX.Domain;

namespace SYTAREX.Application.Factories
{
	[System.ComponentModel.Composition.Export]
	public class ReportDefinitionFactory
	{
		public ReportDefinition CreateReportDefinition()
		{
			ReportDefinition rd = new ReportDefinition();

			SetDefault(rd);

			return rd;
		}
		public void CopyFromOther(ReportDefinition sourceEntity, ReportDefinition entity)
		{
		}
		public void SetDefault(ReportDefinition rd)
		{
			rd.Name = string.Empty;
			rd.Description = string.Empty;
			rd.Schedule = string.Empty;
			rd.Definition = string.Empty;
			rd.Formatting = string.Empty;
		}
	}
}
