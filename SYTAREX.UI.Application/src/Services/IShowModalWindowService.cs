/*
 * Contract for showing a view in a separate window, with size, title, modality and always-on-top
 * settings, and a Closed event.
 */
using System;
using System.Waf.Applications;

namespace SYTAREX.UI.Application.Services
{
    public interface IShowModalWindowService
    {
        void Show(IView view);

        bool SmallWindow { get; set; }

        string Title { get; set; }

        void Show(object owner, IView view);
        bool IsModal { get; set; }
        bool AlwaysOnTop { get; set; }

        bool Show();

        bool Close();

        event EventHandler Closed; 
    }
}
