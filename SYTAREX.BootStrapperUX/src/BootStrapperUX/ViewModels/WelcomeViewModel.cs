/*
 * Welcome-step view model that adds nothing to SeqStepData.
 */
using SYTAREX.BootStrapperUX.Foundation;

namespace SYTAREX.BootStrapperUX.ViewModels
{
    public class WelcomeViewModel : SeqStepData
    {
        public WelcomeViewModel()
        {
        }
    }
}
