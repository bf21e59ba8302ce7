// ===============================================================================
using SYTAREX.Common;
using System;

namespace SYTAREX.Application
{
    /// <summary>
    /// Lookup item in which Name is only another view of Text, so setting either property changes
    /// both.
    /// </summary>
    public class IdText : ILookupData
    {
        // ----------------------------------------------------------------------- Properties

        public int ItemFilter { get; set; }
        public int AccessId { get; set; }

        public int Id { get; set; }
        public string Text { get; set; }

        // ----------------------------------------------------------------------- Constructors
        public IdText(int id, string text)
        {
            Id = id;
            Text = text;
        }

        // ----------------------------------------------------------------------- Functions
        public string Name { get => Text; set => Text = value; }
        /// <summary>
        /// Description always reads as empty and setting it throws NotSupportedException, so code
        /// that copies or edits descriptions of any ILookupData must skip this type.
        /// </summary>
        public string Description { get => string.Empty; set => throw new NotSupportedException(); }
        public int ItemType { get; set; }
        /// <summary>
        /// Hands Name, which is Text, to SearchUtility.FieldMatch with the caller's case and
        /// whole-word options; Description is never searched.
        /// </summary>
        public bool MatchFilter(string str, bool caseSensitive, bool wholeWord)
        {
           return (SearchUtility.FieldMatch(Name, str, caseSensitive, wholeWord));
        }
        public int OwnerId { get; set; }
        public IccEntityType OwnerType { get; set; }
        public bool NotErasable { get; set; }
        public double? Latitude { get; set; }

        public double? Longitude { get; set; }

        public double? Zoom { get; set; }
    }
    // ===============================================================================
}
