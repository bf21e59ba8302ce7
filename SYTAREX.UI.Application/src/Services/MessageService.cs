/*
 * Every public method funnels into the private Show, which opens a TaskDialog whose only button is
 * OK. The methods therefore differ only in the title, the detail text and the icon they pass
 * along.
 */
using System;
using System.ComponentModel.Composition;
using SYTAREX.Common;
using SYTAREX.UI.Controls;

namespace SYTAREX.UI.Application.Services
{
    /// <summary>
    /// Shows messages as a TaskDialog with an OK button over the window of the parent view; the
    /// overloads without a title take the header as the title.
    /// </summary>
    [Export(typeof(IMessageService))]
    public class MessageService : IMessageService
    {
        public void ShowInfo(object parent, String header, String content)
        {
            Show(parent, header, header, content, null, TaskDialogIcon.Information);
        }

        public void ShowError(object parent, String header, String content)
        {
            Show(parent, header, header, content, null, TaskDialogIcon.Error);
        }

        public void ShowError(object parent, String title, String header, String content)
        {
            Show(parent, title, header, content, null, TaskDialogIcon.Error);
        }

        public void ShowWarning(object parent, String header, String content)
        {
            Show(parent, header, header, content, null, TaskDialogIcon.Warning);
        }

        public void ShowWarning(object parent, String title, String header, String content)
        {
            Show(parent, title, header, content, null, TaskDialogIcon.Warning);
        }

        /// <summary>
        /// The exception message becomes the dialog's content, and exceptionDetail becomes its
        /// detail text. This is the only method here that passes a detail; all the others pass
        /// null.
        /// </summary>
        public void ShowException(object parent, String title, String header, String exceptionMessage, String exceptionDetail)
        {
            Show(parent, title, header, exceptionMessage, exceptionDetail, TaskDialogIcon.Error);
        }

        /// <summary>
        /// Passes TaskDialogIcon.None, unlike the info, warning and error methods, so the dialog
        /// shows no icon.
        /// </summary>
        public void ShowMessage(object parent, String title, String header, String content)
        {
            Show(parent, title, header, content, null, TaskDialogIcon.None);
        }

        private static void Show(object parent, string title, string header, string content, string detail, TaskDialogIcon icon)
        {
            // Utils.GetWindow turns the parent view into the window the dialog opens over. The
            // value TaskDialog.Show returns is not used, since OK is the only choice.
            TaskDialog.Show(Utils.GetWindow(parent), title, header, content, detail, TaskDialogButton.Ok, icon);
        }
    }
}
