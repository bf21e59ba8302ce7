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
        public ValidationWDTicketNotes(ObservableCollection<WDTicketNote> tickNoteList) : base(tickNoteList) { }
        #endregion

    }
}
