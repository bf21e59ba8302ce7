/*
 * A WPF dialog control edits the station id for a weather-station driver. Setting DriverProp
 * parses the text into a new Driver and copies its station id and preview into this control's
 * properties. Those setters write each value straight back into driver.DriverPars, so DriverProp
 * must be assigned before either setter runs. OK and Cancel record the outcome in Cancelled, then
 * close the hosting window.
 */
using SYTAREX.Application;
using SYTAREX.External.WeatherStation;
using SYTAREX.External.WS.AGRIMET.Properties;
using SYTAREX.Resources;
using System.ComponentModel;
using System.Waf.Applications;
using System.Windows;
using System.Windows.Controls;

namespace SYTAREX.External.WS.AGRIMET
{
    /// <summary>
    /// Interaction logic for WSSourceDetails.xaml
    /// </summary>
    public partial class WSSourceDetails : UserControl , IDriverView, IView, INotifyPropertyChanged
    {
        private string stationId = string.Empty;
        private string preview = string.Empty;
        /// <summary>
        /// Stays null until DriverProp is assigned; StationId and Preview both write through it.
        /// </summary>
        private Driver driver; 
        private bool cancelled = false;

        public string StationId
        {
            get { return this.stationId; }
            set
            {
                // Equal values are skipped, so loading an empty station id leaves OK disabled as
                // the constructor set it.
                if (stationId != value)
                {
                    stationId = value;
                    driver.DriverPars.StationID = value;
                    PART_OKButton.IsEnabled = (!string.IsNullOrEmpty(value)) ? true : false;
                }
            }
        }

        public string Preview
        {
            get { return this.preview; }
            set
            {
                this.preview = value;
                driver.DriverPars.Preview = value;

            }
        }

    public WSSourceDetails()
    {
        InitializeComponent();
        // Binding paths in the XAML resolve against this control's own properties.
        DataContext = this;

        PART_OKButton.IsEnabled = false;

        Translate();
    }

    private void Translate()
    {
        PART_FULabel.Text = SytarexDictionary.DriverDef_StationId;

        PART_OKButton.Content = SytarexDictionary.OK;
        PART_CancelButton.Content = SytarexDictionary.Cancel;
    }

        #region INotifyPropertyChanged implementation

        public event PropertyChangedEventHandler PropertyChanged;

        public void RaisePropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion

        private void PART_OKButton_Click(object sender, RoutedEventArgs e)
        {
            cancelled = false;
            // The caller reads Cancelled after the window closes to decide whether to keep
            // DriverProp.
            Window.GetWindow(this).Close();
        }

        private void PART_CancelButton_Click(object sender, RoutedEventArgs e)
        {
            cancelled = true;
            Window.GetWindow(this).Close();
        }

        #region IDriverView implementation
        public bool Cancelled
        {
            get { return cancelled; }
            set { cancelled = value; }
        }

        public string DriverProp
        {
            get { return this.driver.DriverParametersText; }
            set
            {

                // The driver is replaced rather than updated, so values from earlier edits are
                // dropped.
                this.driver = new Driver(value);

                this.StationId = driver.DriverPars.StationID;
                this.Preview = driver.DriverPars.Preview;
            }
        }
        #endregion 

    }
}
