using System;

namespace SYTAREX.UI.Application.Services
{
    /// <summary>
    /// The service called to show more detailed information about the server notifications to the user
    /// </summary>
    public interface IPopupNotifyService
    {
        void Show(object context);

        void Hide();

        /// <summary>
        /// Initialize and Shutdown bracket the service's lifetime; Show and Hide are used in
        /// between.
        /// </summary>
        void Initialize();

        void Shutdown();

        void ShowNote(String evntMsg, String evntNote);
    }
}
