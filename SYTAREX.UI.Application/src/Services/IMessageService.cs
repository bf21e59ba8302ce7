/*
 * Contract for showing info, warning, error, exception and general messages to the user. Each call
 * takes a parent object, and the overloads with a title argument add a title to the header and
 * content.
 */
using System;

namespace SYTAREX.UI.Application.Services
{
    public interface IMessageService
    {
        void  ShowInfo(object parent, String header, String content);
        void  ShowError(object parent, String header, String content);
        void  ShowError(object parent, String title, String header, String content);
        void  ShowWarning(object parent, String header, String content);
        void  ShowWarning(object parent, String title, String header, String content);
        void ShowException(object parent, String title, String header, String exceptionMessage, String exceptionDetail);
        void  ShowMessage(object parent, String title, String header, String content);        
    }
}
