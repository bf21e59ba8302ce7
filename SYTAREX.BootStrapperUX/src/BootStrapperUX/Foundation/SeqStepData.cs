/*
 * Holds one wizard step's display state for data binding. Each setter stores a changed value and
 * then calls OnPropertyChanged with the property's own name. It does nothing when the value is
 * unchanged, so repeated assignments cause no refresh.
 */
namespace SYTAREX.BootStrapperUX.Foundation
{
    /// <summary>
    /// One step of the wizard as its tab on the left of the main window shows it: caption, whether
    /// it is the current step (Active), shown at all (Visible), completed (CompleteSuccess), and
    /// the progress bar the welcome step shows during detection.
    /// </summary>
    public class SeqStepData : PropertyNotifyBase
    {
        private string caption;
        public string Caption
        {
            get { return caption; }
            set
            {
                if (caption != value)
                {
                    caption = value;
                    // The name string must match the property name exactly, or bindings to Caption
                    // will not refresh.
                    OnPropertyChanged("Caption");
                }
            }
        }

        private bool active;
        public bool Active
        {
            get { return active; }
            set
            {
                if (active != value)
                {
                    active = value;
                    OnPropertyChanged("Active");
                }
            }
        }

        /// <summary>
        /// Starts true, so a new step is shown until it is hidden; the other flags start false.
        /// </summary>
        private bool visible = true;
        public bool Visible
        {
            get { return visible; }
            set
            {
                if (visible != value)
                {
                    visible = value;
                    OnPropertyChanged("Visible");
                }
            }
        }

        private bool completeSuccess;
        public bool CompleteSuccess
        {
            get { return completeSuccess; }
            set
            {
                if (completeSuccess != value)
                {
                    completeSuccess = value;
                    OnPropertyChanged("CompleteSuccess");
                }
            }
        }

        private bool showProgressBar;
        public bool ShowProgressBar
        {
            get { return showProgressBar; }
            set
            {
                if (showProgressBar != value)
                {
                    showProgressBar = value;
                    OnPropertyChanged("ShowProgressBar");
                }
            }
        }

        /// <summary>
        /// Compared with != on a double, so assigning NaN notifies every time, since NaN never
        /// equals itself.
        /// </summary>
        private double progressPercent;
        public double ProgressPercent
        {
            get { return progressPercent; }
            set
            {
                if (progressPercent != value)
                {
                    progressPercent = value;
                    OnPropertyChanged("ProgressPercent");
                }
            }
        }
    }
}
