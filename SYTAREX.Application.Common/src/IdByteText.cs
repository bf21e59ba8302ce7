// ===============================================================================
using SYTAREX.Common;
using System;

namespace SYTAREX.Application
{
    /// <summary>
    /// Lookup item with a byte key, for ids in the range 0 to 255.
    /// </summary>
    public class IdByteText : ILookupData
    {
        // ----------------------------------------------------------------------- Properties

        public int ItemFilter { get; set; }
        public int AccessId { get; set; }

        /// <summary>
        /// Id is a byte, so the key covers only 0 to 255.
        /// </summary>
        public byte Id { get; set; }
        public string Text { get; set; }

        // ----------------------------------------------------------------------- Constructors
        public IdByteText(byte id, string text)
        {
            // ItemType, the owner fields, NotErasable, ItemFilter, AccessId and the map position
            // keep their defaults unless they are set afterwards.
            Id = id;
            Text = text;
        }

        // ----------------------------------------------------------------------- Functions
        int ILookupData.Id { get => Id;
                             // Writes through the ILookupData view cast the int to byte, so in the
                             // default unchecked context a value above 255 keeps only its low
                             // byte: setting 300 stores 44.
                             set => Id = (byte)value;}
        /// <summary>
        /// Name is an alias for Text, so setting either one changes both.
        /// </summary>
        public string Name { get => Text; set => Text = value; }
        /// <summary>
        /// Description always reads empty and throws on assignment.
        /// </summary>
        public string Description { get => string.Empty; set => throw new NotSupportedException(); }
        public int ItemType { get; set; }

        public int OwnerId { get; set; }
        public IccEntityType OwnerType { get; set; }
        public bool NotErasable { get; set; }
        public bool MatchFilter(string str, bool caseSensitive, bool wholeWord)
        {
            // Only Text is searched, since Description always reads empty.
            return (SearchUtility.FieldMatch(Text, str, caseSensitive, wholeWord));
        }
        /// <summary>
        /// The nullable position lets null mean "no position", which stays distinct from zero.
        /// </summary>
        public double? Latitude { get; set; }

        public double? Longitude { get; set; }

        public double? Zoom { get; set; }
    }
    // ===============================================================================
}
