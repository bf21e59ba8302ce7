/*
 * Contract for asking the user questions. The ShowQuestion overloads return a TaskDialogResult for
 * the given buttons and optional icon. The yes/no/cancel variants return a nullable bool and the
 * yes/no variants a plain bool. Each kind comes as a question or a warning, with or without a
 * title argument.
 */
using System;
using SYTAREX.Common;

namespace SYTAREX.UI.Application.Services
{
    public interface IQuestionService
    {
        TaskDialogResult ShowQuestion(object parent, String title, String header, String content, TaskDialogButton buttons);
        TaskDialogResult ShowQuestion(object parent, String title, String header, String content, TaskDialogButton buttons, TaskDialogIcon icon);
        Nullable<bool> ShowYesNoCancelQuestion(object parent, String header, String content);
        Nullable<bool> ShowYesNoCancelQuestion(object parent, String title, String header, String content);
        Nullable<bool> ShowYesNoCancelWarning(object parent, String header, String content);
        Nullable<bool> ShowYesNoCancelWarning(object parent, String title, String header, String content);

        bool ShowYesNoQuestion(object parent, String header, String content);
        bool ShowYesNoQuestion(object parent, String title, String header, String content);

        bool ShowYesNoWarning(object parent, String header, String content);
        bool ShowYesNoWarning(object parent, String title, String header, String content);
    }
}
