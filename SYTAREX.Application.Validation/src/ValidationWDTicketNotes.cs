using SYTAREX.Domain;
using SYTAREX.Service.Interfaces.DataEntities;
using System.Collections.ObjectModel;

namespace SYTAREX.Application.Validation
{
    /// <summary>
    /// Validate a list of ticket notes, check the entire list
    /// </summary>
    public class ValidationWDTicketNotes : ValidationListBase<ValidationWDTicketNote>
    {
        #region Constructors
        /// <summary>
        /// The list is handed to the base constructor with no argument, so the passed collection is
        /// not forwarded.
        /// </summary>
        public ValidationWDTicketNotes(ObservableCollection<WDTicketNote> tickNoteList) : base() { }
        #endregion

    }
}
