/*
 * A WPF dialog body for editing a weather-station driver's parameters. Assigning DriverProp parses
 * the text into a new Driver and loads its station id and preview into the bound properties, whose
 * setters write edits back into the driver's parameters. OK and Cancel record the user's choice in
 * Cancelled and close the hosting window. OK is enabled only while the station id is nonzero.
 */
using SYTAREX.External.WeatherStation;
using SYTAREX.Resources;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using System.Collections.Generic;
using SYTAREX.Application;

namespace SYTAREX.External.WS.CIMIS
{
    public partial class WSSourceDetails : UserControl, IDriverView, INotifyPropertyChanged
    {
        #region Model properties

        int stationId = 0;
        public int StationId {
            get { return stationId; }
            set
            {
                // Only a changed value touches the driver, so the driver must already exist
                // (assigned through DriverProp) before a differing id arrives.
                if (stationId != value)
                {
                    stationId = value;
                    driver.DriverPars.StationID = value;
                    // An id of 0 means no station chosen, so OK is disabled.
                    PART_OKButton.IsEnabled = value != 0;
                }
            } 
        }

        string preview = string.Empty;

        public string Preview {
            get { return preview; }
            set
            {
                preview = value;
                // No equality check here, so every assignment writes through to the driver.
                driver.DriverPars.Preview = value;
            }
        }

        #endregion Model properties

        /// <summary>
        /// Starts true so that closing the window without pressing a button counts as a cancel.
        /// </summary>
        bool cancelled = true;

        Driver driver;

        public WSSourceDetails()
        {
            InitializeComponent();
            DataContext = this;
            // Matches the initial stationId of 0.
            PART_OKButton.IsEnabled = false;
            Translate();
        }

        void Translate()
        {
            PART_FULabel.Text = SytarexDictionary.DriverDef_StationId;
            PART_OKButton.Content = SytarexDictionary.OK;
            PART_CancelButton.Content = SytarexDictionary.Cancel;
        }

        private void UpdateDomainsList() {

            DomainSAL domainSal = new DomainSAL();
            domainSal.GetLookup();


        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        public void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion INotifyPropertyChanged Members

        #region Dialog buttons event handlers

        private void PART_OKButton_Click(object sender, RoutedEventArgs e)
        {
            // The flag is set before Close so it is already final when the window closes.
            cancelled = false;
            Window.GetWindow(this).Close();
        }

        private void PART_CancelButton_Click(object sender, RoutedEventArgs e)
        {
            cancelled = true;
            Window.GetWindow(this).Close();
        }

        #endregion Dialog buttons event handlers

        #region IDriverView Members

        public bool Cancelled {
            get { return cancelled; }
            set { cancelled = value; }
        }

        public string DriverProp
        {
            get { return driver.DriverParametersText; }
            set {
                // Each assignment replaces the driver, dropping edits made against the previous
                // one.
                driver = new Driver(value);
                StationId = driver.DriverPars.StationID;
                Preview = driver.DriverPars.Preview;
                // An empty name tells bindings that every property changed, since the setters
                // above raise no notifications.
                RaisePropertyChanged(string.Empty);
            }
        }

        #endregion IDriverView Members

    }

}
