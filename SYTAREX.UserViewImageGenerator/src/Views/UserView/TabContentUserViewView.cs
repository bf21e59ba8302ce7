using System.Waf.Applications;
using System.Windows.Controls;
using SYTAREX.Domain;

namespace SYTAREX.UI.Presentation.Views.UserView
{
    /// <summary>
    /// The content of the user views tab: the form of the user view shown (CurrentViewForm).
    /// </summary>
    public class TabContentUserViewView : UserControl, IView
    {
        public UserViewForm CurrentViewForm { get; private set; }

        /// <summary>
        /// Shows the view: its form is filled from the details' designer items.
        /// </summary>
        public void UpdateView(View view, ViewDetails details)
        {
            if (CurrentViewForm == null)
            {
                CurrentViewForm = new UserViewForm();
                Content = CurrentViewForm;
            }
            CurrentViewForm.Load(details);
        }
    }
}
