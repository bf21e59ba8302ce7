/*
 * Entity Framework Code First configuration that stores SolenoidType rows in the SolenoidTypes
 * table, keyed on Id, with each persisted property mapped to a column of the same name.
 */
namespace SYTAREX.Domain.Mapping
{
	using System.Data.Entity.ModelConfiguration;

	/// <summary>
	/// Configuration class for SolenoidType
	/// </summary>
	public class SolenoidTypeMap  : EntityTypeConfiguration<SolenoidType> 
	{
		/// <summary>
		/// Constructor: Map SolenoidType
		/// </summary>
		public SolenoidTypeMap()
		{
			// Primary Key
			HasKey(t => t.Id);
			// Name is limited to 50 characters; the later column-name call on Name adds to this
			// setting rather than replacing it.
			Property(t => t.Name).HasMaxLength(50);
			
			// Table & Column Mappings
			ToTable("SolenoidTypes");
			Property(t => t.InternalNumber).HasColumnName("InternalNumber");
			Property(t => t.Name).HasColumnName("Name");
			Property(t => t.Description).HasColumnName("Description");
			Property(t => t.TimeStamp).HasColumnName("TimeStamp");
			Property(t => t.Id).HasColumnName("Id");
			Property(t => t.InrushVoltage).HasColumnName("InrushVoltage");
			Property(t => t.HoldVoltage).HasColumnName("HoldVoltage");
			Property(t => t.InrushTime).HasColumnName("InrushTime");
			
			// Validation and the change-tracking state properties live only in memory and get no
			// column.
			Ignore(t => t.Validation);
			Ignore(t => t.TrackingState);
			Ignore(t => t.ModifiedProperties);
		}
	}
}
