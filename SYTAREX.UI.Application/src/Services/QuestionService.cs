/*
 * Every question goes through the six-argument ShowQuestion, which opens a TaskDialog with no
 * detail text and returns its raw result. The yes/no methods reduce that result to a bool by
 * comparing it with Yes. The yes/no/cancel methods reduce it to a nullable bool through
 * YesNoCancel. The overloads that take an icon as an argument are the only ones that hand the
 * caller the TaskDialogResult itself.
 */
using System;
using System.ComponentModel.Composition;
using SYTAREX.Common;
using SYTAREX.UI.Controls;

namespace SYTAREX.UI.Application.Services
{
    /// <summary>
    /// Asks questions as a TaskDialog over the window of the parent view; the overloads without a
    /// title take the header as the title.
    /// </summary>
    [Export(typeof(IQuestionService))]
    public class QuestionService : IQuestionService
    {
        public TaskDialogResult ShowQuestion(object parent, String title, String header, String content, TaskDialogButton buttons)
        {
            // Fills in the question icon for callers who choose their own buttons but not an icon.
            return ShowQuestion(parent, title, header, content, buttons, TaskDialogIcon.Question);
        }

        public TaskDialogResult ShowQuestion(object parent, String title, String header, String content, TaskDialogButton buttons, TaskDialogIcon icon)
        {
            // The detail argument is always null here, so question dialogs never show a detail
            // section.
            return TaskDialog.Show(Utils.GetWindow(parent), title, header, content, null, buttons, icon);
        }

        public bool? ShowYesNoCancelQuestion(object parent, String header, String content)
        {
            return ShowYesNoCancelQuestion(parent, header, header, content);
        }

        public bool? ShowYesNoCancelQuestion(object parent, String title, String header, String content)
        {
            // Uses the question icon with Yes, No and Cancel buttons, then turns the three-way
            // result into true, false or null.
            return YesNoCancel(ShowQuestion(parent, title, header, content, TaskDialogButton.YesNoCancel, TaskDialogIcon.Question));
        }

        public bool? ShowYesNoCancelWarning(object parent, String header, String content)
        {
            return ShowYesNoCancelWarning(parent, header, header, content);
        }

        public bool? ShowYesNoCancelWarning(object parent, String title, String header, String content)
        {
            // Same as the question version except for the warning icon.
            return YesNoCancel(ShowQuestion(parent, title, header, content, TaskDialogButton.YesNoCancel, TaskDialogIcon.Warning));
        }

        public bool ShowYesNoQuestion(object parent, String header, String content)
        {
            return ShowYesNoQuestion(parent, header, header, content);
        }

        public bool ShowYesNoQuestion(object parent, String title, String header, String content)
        {
            // Any result other than Yes gives false. A caller cannot tell "No" apart from a dialog
            // that ended some other way.
            return ShowQuestion(parent, title, header, content, TaskDialogButton.YesNo, TaskDialogIcon.Question) == TaskDialogResult.Yes;
        }

        public bool ShowYesNoWarning(object parent, String header, String content)
        {
            return ShowYesNoWarning(parent, header, header, content);
        }

        public bool ShowYesNoWarning(object parent, String title, String header, String content)
        {
            // Same comparison as ShowYesNoQuestion, but the dialog shows the warning icon.
            return ShowQuestion(parent, title, header, content, TaskDialogButton.YesNo, TaskDialogIcon.Warning) == TaskDialogResult.Yes;
        }

        /// <summary>
        /// Yes gives true and No gives false. Every other result, such as Cancel, gives null, so
        /// callers can tell a cancel from a refusal.
        /// </summary>
        private static bool? YesNoCancel(TaskDialogResult result)
        {
            if (result == TaskDialogResult.Yes)
                return true;
            if (result == TaskDialogResult.No)
                return false;
            return null;
        }
    }
}
