namespace SYTAREX.Common
{
using SYTAREX.Application;

    using System;
    using System.ComponentModel;

    /// <summary>
    /// Lookup Data interface
    /// </summary>
	public interface ILookupData
	{       
        /// <summary>
        /// Gets or sets the access identifier.
        /// </summary>
        /// <value>
        /// The access identifier.
        /// </value>
        int AccessId { get; set; }

        /// <summary>
        /// Gets or sets the id.
        /// </summary>
        /// <value>
        /// The id.
        /// </value>
        int Id { get; set; }

		/// <summary>
		/// Gets or sets the name.
		/// </summary>
		/// <value>
		/// The name.
		/// </value>
        string Name { get; set; }

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        /// <value>
        /// The description.
        /// </value>
        string Description { get; set; }

        /// <summary>
        /// Gets or sets the type of the item.
        /// </summary>
        /// <value>
        /// The type of the item.
        /// </value>
        int ItemType { get; set; }

        /// <summary>
        /// Gets or sets the owner identifier.
        /// </summary>
        /// <value>
        /// The owner identifier.
        /// </value>
        int OwnerId { get; set; }

        /// <summary>
        /// Gets or sets the type of the owner.
        /// </summary>
        /// <value>
        /// The type of the owner.
        /// </value>
        IccEntityType OwnerType { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is deletable.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is not erasable; otherwise, <c>false</c>.
        /// </value>
        /// Not possible to delete data source if NotErasable = True (datasource is related wtih some protected data ==> irrigation program)
        bool NotErasable { get; set; }

        /// <summary>
        /// Matches the filter.
        /// </summary>
        /// <param name="str">The string.</param>
        /// <param name="caseSensitive">if set to <c>true</c> [case sensitive].</param>
        /// <param name="wholeWord">if set to <c>true</c> [whole word].</param>
        /// <returns></returns>
        bool MatchFilter(string str, bool caseSensitive, bool wholeWord);

        /// <summary>
        /// Gets or sets the item filter (defines the grouping of items (on treeview within dialogues) of the group row.
        /// </summary>
        /// <value>
        /// The item filter.
        /// </value>
        int ItemFilter { get; set; }

        /// <summary>
        /// Gets or sets the latitude.
        /// </summary>
        /// <value>
        /// The latitude.
        /// </value>
        Nullable<double> Latitude { get; set; }

        /// <summary>
        /// Gets or sets the longitude.
        /// </summary>
        /// <value>
        /// The longitude.
        /// </value>
        Nullable<double> Longitude { get; set; }

        /// <summary>
        /// Gets or sets the zoom.
        /// </summary>
        /// <value>
        /// The zoom (for background maps)
        /// </value>
        Nullable<double> Zoom { get; set; }
	}
}
