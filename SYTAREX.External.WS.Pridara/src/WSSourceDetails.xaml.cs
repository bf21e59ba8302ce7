/*
 * A settings view for a weather-station driver: it shows the driver's server address, station,
 * credentials, channel assignments and license, and edits them in place. Each editable property
 * writes straight through to the driver's parameters, so the parameter text that DriverProp
 * returns already holds every edit. Setting DriverProp must come before anything else: it builds
 * the driver that all other properties read and write, and it starts a debounced fetch of the
 * station list. Credential text changes restart that debounce, and a fetch runs only once all five
 * connection values are present. OK and Cancel record the outcome in Cancelled and then close the
 * host window.
 */
using SYTAREX.Application;
using SYTAREX.External.WeatherStation;
using SYTAREX.Resources;
using SYTAREX.Common;
using System;
using System.Collections.Generic;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Waf.Applications;
using System.Windows.Threading;
using SYTAREX.Service.Interfaces.DataEntities;
using SYTAREX.UI.Controls;
using System.Threading.Tasks;

namespace SYTAREX.External.WS.Pridara
{
    public partial class WSSourceDetails : UserControl, IDriverView, INotifyPropertyChanged
    {
        /// <summary>
        /// Stays null until DriverProp is set, and nearly every property accessor dereferences it,
        /// so DriverProp has to be assigned before any other property is read or written.
        /// </summary>
        private Driver driver;
        /// <summary>
        /// Default address used until DriverProp loads the stored one; since it is not empty, it
        /// satisfies the server check in UpdateOkButton from the start.
        /// </summary>
        private string serverAddress = "https://api.weatherlink.com/v2";
        private string stationSerialNum = string.Empty;
        private string stationName = string.Empty;

        private int et = 0;
        private string apiKey = string.Empty;
        private string apiSecret = string.Empty;
        private string userName = string.Empty;
        private string userPassword = string.Empty;

        private string preview = string.Empty;

        /// <summary>
        /// Outcome of the dialog, set by the OK and Cancel handlers just before the window closes
        /// and read back through Cancelled.
        /// </summary>
        private bool cancelled = false;

        /// <summary>
        /// Filled once, asynchronously, by the constructor; the view learns of it through the
        /// "AvailableAIs" change notification raised there.
        /// </summary>
        private List<SensorLookupData> avaiableAIs;

        /// <summary>
        /// Each channel's clear command is created lazily by its public getter, so these fields
        /// stay null until that getter is first used.
        /// </summary>
        private DelegateCommand clearAI1Command;
        private DelegateCommand clearAI2Command;
        private DelegateCommand clearAI3Command;
        private DelegateCommand clearAI4Command;
        private DelegateCommand clearAI5Command;
        private DelegateCommand clearAI6Command;
        private DelegateCommand clearAI7Command;
        private DelegateCommand clearAI8Command;
        private DelegateCommand clearAI9Command;
        private DelegateCommand clearRainCommand;
        /// <summary>
        /// Lookup entries for the known stations; StationName searches this list to find the
        /// matching serial number.
        /// </summary>
        List<LookupData> stations;

        /// <summary>
        /// One-shot debounce timer; a non-null value means a station fetch is pending.
        /// </summary>
        DispatcherTimer updateStationsTimer = null;

        /// <summary>
        /// Gets or sets the server address.
        /// </summary>
        public string ServerAddress
        {
            get { return serverAddress; }
            set
            {
                // Every setter of this kind is skipped when the value is unchanged, so reloading
                // identical values neither writes the driver nor re-evaluates the OK button. None
                // of them raises PropertyChanged.
                if (serverAddress != value)
                {
                    serverAddress = value;

                    // Writes through to the driver's parameters, which is the only place
                    // DriverProp reads edits back from.
                    driver.DriverPars.ServerAddress = value;
                    UpdateOkButton();
                }
            }
        }

        public string StationSerialNum
        {
            get { return stationSerialNum; }
            set
            {
                if (stationSerialNum != value)
                {
                    stationSerialNum = value;

                    driver.DriverPars.StationSerialNum = value;
                    UpdateOkButton();
                }
            }
        }

        public string StationName
        {
            get { return stationName; }
            set
            {
                if (stationName != value)
                {
                    stationName = value;

                    driver.DriverPars.StationName = value;

                    // Selecting a station by name also updates its serial from the entry whose
                    // Name matches, taking the Description as the serial. When there is no list or
                    // no match, the serial keeps its current value.
                    if (Stations != null)
                    {
                        foreach (LookupData lsd in Stations)
                        {
                            if (lsd.Name == value)
                            {
                                StationSerialNum = lsd.Description;
                                break;
                            }
                        }
                    }

                    UpdateOkButton();
                }
            }
        }

        /// <summary>
        /// Read-only combined label. For example, name "North" with serial "123" gives "North
        /// (123)". It is only refreshed in the view when FillStations raises "Station".
        /// </summary>
        public string Station
        {
            get
            {
                return string.Format("{0} ({1})", StationName, StationSerialNum); ;
            }
        }

        /// <summary>
        /// Stored in the driver as AI_ET; it has no bearing on whether OK is enabled.
        /// </summary>
        public int ET
        {
            get { return et; }
            set
            {
                if (et != value)
                {
                    et = value;

                    driver.DriverPars.AI_ET = value;
                    UpdateOkButton();
                }
            }
        }

        public string ApiKey
        {
            get { return apiKey; }
            set
            {
                if (apiKey != value)
                {
                    apiKey = value;

                    driver.DriverPars.ApiKey = value;
                    UpdateOkButton();
                }
            }
        }

        public string ApiSecret
        {
            get { return apiSecret; }
            set
            {
                if (apiSecret != value)
                {
                    apiSecret = value;

                    driver.DriverPars.ApiSecret = value;
                    UpdateOkButton();
                }
            }
        }

        public string UserName
        {
            get { return userName; }
            set
            {
                if (userName != value)
                {
                    userName = value;

                    driver.DriverPars.UserName = value;
                    UpdateOkButton();
                }
            }
        }

        public string UserPassword
        {
            get { return userPassword; }
            set
            {
                if (userPassword != value)
                {
                    userPassword = value;

                    driver.DriverPars.UserPassword = value;
                    UpdateOkButton();
                }
            }
        }

        /// <summary>
        /// OK is enabled only when the server address, API key, API secret, user name and password
        /// are all non-empty; station, ET and channels are not required. For example, if everything
        /// is filled except the password, OK stays disabled.
        /// </summary>
        private void UpdateOkButton()
        {
            // The check uses null-or-empty, so a value of spaces passes here, even though
            // UpdateStationsTimer_Tick treats the same value as missing and skips the fetch.
            if (string.IsNullOrEmpty(serverAddress) ||
                string.IsNullOrEmpty(apiKey) ||
                string.IsNullOrEmpty(UserName) ||
                string.IsNullOrEmpty(UserPassword) ||
                string.IsNullOrEmpty(apiSecret)
                )
            {
                this.PART_OKButton.IsEnabled = false;
            }
            else
            {
                this.PART_OKButton.IsEnabled = true;
            }
        }

        /// <summary>
        /// Gets or sets the Preview.
        /// </summary>
        public string Preview
        {
            get { return preview; }
            set
            {
                // Unlike the other settings, this setter has no unchanged-value check and does not
                // touch the OK button.
                preview = value;
                driver.DriverPars.Preview = value;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="WSSourceDetails"/> class.
        /// </summary>
        public WSSourceDetails()
        {
            InitializeComponent();

            // Binds the XAML to this control's own properties, such as the channel values, the
            // commands and Stations.
            this.DataContext = this;
            // Starts disabled; the first credential setters that run from DriverProp re-evaluate
            // it.
            this.PART_OKButton.IsEnabled = false;

            // Translation and loading of the analog-input lookup run together in one async block,
            // handed to Utilities.AwaitTask along with the value 50.
            Utilities.AwaitTask(async () =>
            {
                await Translate();
                AnalogInputSAL sal = new AnalogInputSAL();
                // Assigns the backing field directly because the AvailableAIs setter raises no
                // notification; the explicit RaisePropertyChanged below is what updates the view.
                avaiableAIs = await sal.GetLookup(0, 0);

                this.RaisePropertyChanged("AvailableAIs");
            }, 50);
        }

        /// <summary>
        /// Translate UI labels
        /// </summary>
        private async Task Translate()
        {
            this.lblServerURL.Text = IccDictionary.ServerAddress;
            this.lblStation.Text = IccDictionary.DriverDef_StationId;
            this.PART_ETAILabel.Text = IccDictionary.ET;
            this.PART_Ch1AILabel.Text = SytarexDictionary.Temperature;
            this.PART_Ch2AILabel.Text = IccDictionary.Humidity;
            this.PART_Ch3AILabel.Text = SytarexDictionary.WindSpeed;
            this.PART_Ch4AILabel.Text = SytarexDictionary.WindDirection;
            this.PART_Ch5AILabel.Text = IccDictionary.BarometicPressure;
            this.PART_Ch7AILabel.Text = IccDictionary.BatteryVoltage;

            this.PART_ApiKeyLabel.Text = IccDictionary.ApiKey;
            this.PART_ApiSecretLabel.Text = IccDictionary.ApiSecret;
            this.PART_UserNameLabel.Text = IccDictionary.ICC_Service_Controller_DatabaseUserName;
            this.PART_UserPasswordLabel.Text = IccDictionary.IFIDef_StsUserPassword;

            this.PART_LicenseCodeLabel.Text = IccDictionary.ICC_Service_License_LicenseKey;
            this.PART_LicenseCodeBtn.Content = IccDictionary.Activate;

            this.PART_RainLabel.Text = IccDictionary.Precipitation;

            // The license state is restored here, when the view is built. A valid stored code
            // locks the field in green and hides Activate, while an invalid one leaves it editable
            // in yellow with Activate shown.
            string licenseCode = await DriverActions.GetLicenseCode();
            PART_LicenseCode.Text = licenseCode;
            if (await DriverActions.CheckLicense(licenseCode))
            {
                this.PART_LicenseCode.Background = System.Windows.Media.Brushes.LightGreen;
                PART_LicenseCode.IsReadOnly = true;
                PART_LicenseCodeBtn.Visibility = System.Windows.Visibility.Hidden;
            }
            else
            {
                this.PART_LicenseCode.Background = System.Windows.Media.Brushes.Yellow;
                PART_LicenseCode.IsReadOnly = false;
                PART_LicenseCodeBtn.Visibility = System.Windows.Visibility.Visible;
            }

            // The label shows the delay unit in brackets, such as "… [ minutes ]", so
            // SamplesInterval is presented in minutes.
            this.PART_SampleDelayLabel.Text = IccDictionary.IODef_VirtualAI_SampleDelay + " [ " + SytarexDictionary.Times_Minutes + " ]";

            this.PART_OKButton.Content = IccDictionary.OK;
            this.PART_CancelButton.Content = IccDictionary.Cancel;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Used to notify the view about properties whose setters stay silent, such as
        /// AvailableAIs, the channels after a clear, and the station fields after a fetch.
        /// </summary>
        public void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }            
        }

        #region button events
        /// <summary>
        /// The flag is set before Close so that code reading Cancelled after the window shuts sees
        /// the result.
        /// </summary>
        private void PART_OKButton_Click(object sender, RoutedEventArgs e)
        {
            cancelled = false;
            Window.GetWindow(this).Close();
        }

        private void PART_CancelButton_Click(object sender, RoutedEventArgs e)
        {
            cancelled = true;
            Window.GetWindow(this).Close();
        }
        #endregion

        /// <summary>
        /// Reports whether the dialog ended through Cancel. Its value is false from construction,
        /// so a window closed by other means also reads as not cancelled.
        /// </summary>
        public bool Cancelled
        {
            get
            {
                return cancelled;
            }
            set
            {
                cancelled = value;
            }
        }

        #region IDriverView Members
        /// <summary>
        /// Gets or sets the driver properties.
        /// </summary>
        public string DriverProp
        {
            get
            {
                // Returns the driver's parameter text; because every setter writes into
                // DriverPars, this reflects the current edits. It fails if DriverProp has never
                // been set.
                return driver.DriverParametersText;
            }

            set
            {
                // Parses the given parameter text into a fresh driver. The property assignments
                // below then copy its values into the fields, each writing the same value back
                // into DriverPars.
                driver = new Driver(value);

                // Server
                ServerAddress = driver.DriverPars.ServerAddress;
                StationSerialNum = driver.DriverPars.StationSerialNum;
                // This runs before Stations is rebuilt below, so the serial lookup in the
                // StationName setter uses the previous list, which is null on the first load; the
                // serial here comes from the stored parameters.
                StationName = driver.DriverPars.StationName;

                // List of Stations
                List<LookupData> stationList = new List<LookupData>();
                // Rebuilds the selectable list from stations saved in the parameters, so a choice
                // can be shown before any fetch completes.
                if (driver.DriverPars.Stations != null)
                {
                    // Saved stations are numbered 1, 2, 3… in stored order, whereas a live fetch
                    // numbers them using each device's positioning value.
                    int pos = 1;
                    foreach (Device station in driver.DriverPars.Stations)
                    {
                        stationList.Add(new LookupData(pos++, station.id, station.sn));
                    }

                }
                // Assigned through the property so the view is notified of the new list.
                Stations = stationList;

                // ET
                ET = driver.DriverPars.AI_ET;

                // Access Options
                ApiKey = driver.DriverPars.ApiKey;
                ApiSecret = driver.DriverPars.ApiSecret;
                UserName = driver.DriverPars.UserName;
                UserPassword = driver.DriverPars.UserPassword;

                // preview
                Preview = driver.DriverPars.Preview;

                // Queues a station fetch 500 ms later; it runs only if all credentials loaded
                // above are present.
                StartUpdateStations();
            }
        }

        /// <summary>
        /// Checks the entered code first and stores it through SetLicense only when it is valid.
        /// The UI then switches to the same locked or editable state that Translate applies at
        /// startup, and a message box reports the result.
        /// </summary>
        private async void PART_LicenseCodeBtn_Click(object sender, RoutedEventArgs e)
        {
            if (await DriverActions.CheckLicense(this.PART_LicenseCode.Text))
            {
                await DriverActions.SetLicense(this.PART_LicenseCode.Text);

                this.PART_LicenseCode.Background = System.Windows.Media.Brushes.LightGreen;
                PART_LicenseCode.IsReadOnly = true;
                PART_LicenseCodeBtn.Visibility = System.Windows.Visibility.Hidden;

                System.Windows.MessageBox.Show(Utils.GetWindow(this), IccDictionary.DriverActivated, SytarexDictionary.WeatherStationDef_Driver, MessageBoxButton.OK, MessageBoxImage.Information, MessageBoxResult.OK);
            }
            else
            {
                this.PART_LicenseCode.Background = System.Windows.Media.Brushes.Yellow;
                PART_LicenseCode.IsReadOnly = false;
                PART_LicenseCodeBtn.Visibility = System.Windows.Visibility.Visible;

                System.Windows.MessageBox.Show(Utils.GetWindow(this), IccDictionary.InvalidDriverLicense, SytarexDictionary.WeatherStationDef_Driver, MessageBoxButton.OK, MessageBoxImage.Warning, MessageBoxResult.OK);
            }
        }

        /// <summary>
        /// Gets or sets the delay between samples.
        /// </summary>
        public int SamplesInterval
        {
            // No backing field: the value lives only in the driver's parameters.
            get { return driver.DriverPars.DelayBetweenSamples; }
            set { driver.DriverPars.DelayBetweenSamples = value; }
        }

        /// <summary>
        /// Channel accessors 1–9 read and write the driver's AI_CH1…AI_CH9 directly. Each setter
        /// then asks its clear command to re-query CanExecute, so the clear button turns on or off
        /// as the value moves away from or back to 0.
        /// </summary>
        public int Ch1_AI
        {
            get { return driver.DriverPars.AI_CH1; }

            set
            {
                driver.DriverPars.AI_CH1 = value;
                // Dereferences the command field without a null check, so this setter depends on
                // ClearAI1Command having been read first, which creates the command.
                this.clearAI1Command.RaiseCanExecuteChanged();
            }
        }

        public int Ch2_AI
        {
            get { return driver.DriverPars.AI_CH2; }

            set
            {
                driver.DriverPars.AI_CH2 = value;
                this.clearAI2Command.RaiseCanExecuteChanged();
            }
        }

        public int Ch3_AI
        {
            get { return driver.DriverPars.AI_CH3; }

            set
            {
                driver.DriverPars.AI_CH3 = value;
                this.clearAI3Command.RaiseCanExecuteChanged();
            }
        }

        public int Ch4_AI
        {
            get { return driver.DriverPars.AI_CH4; }

            set
            {
                driver.DriverPars.AI_CH4 = value;
                this.clearAI4Command.RaiseCanExecuteChanged();
            }
        }

        public int Ch5_AI
        {
            get { return driver.DriverPars.AI_CH5; }

            set
            {
                driver.DriverPars.AI_CH5 = value;
                this.clearAI5Command.RaiseCanExecuteChanged();
            }
        }

        public int Ch6_AI
        {
            get { return driver.DriverPars.AI_CH6; }

            set
            {
                driver.DriverPars.AI_CH6 = value;
                this.clearAI6Command.RaiseCanExecuteChanged();
            }
        }

        public int Ch7_AI
        {
            get { return driver.DriverPars.AI_CH7; }

            set
            {
                driver.DriverPars.AI_CH7 = value;
                this.clearAI7Command.RaiseCanExecuteChanged();
            }
        }

        public int Ch8_AI
        {
            get { return driver.DriverPars.AI_CH8; }

            set
            {
                driver.DriverPars.AI_CH8 = value;
                this.clearAI8Command.RaiseCanExecuteChanged();
            }
        }

        public int Ch9_AI
        {
            get { return driver.DriverPars.AI_CH9; }

            set
            {
                driver.DriverPars.AI_CH9 = value;
                this.clearAI9Command.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Works the same way as the numbered channels, but the null-conditional call lets this
        /// setter run before ClearRainCommand has been created.
        /// </summary>
        public int Rain_AI
        {
            get { return driver.DriverPars.AI_Rain; }

            set
            {
                driver.DriverPars.AI_Rain= value;
                this.clearRainCommand?.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// AvailableAIs
        /// </summary>
        public List<SensorLookupData> AvailableAIs
        {
            // Assigning through this setter raises no change notification.
            set
            {
                avaiableAIs = value;

            }
            get
            {
                return avaiableAIs;
            }
        }

        /// <summary>
        /// Created on first access. Execution calls ClearAI1, and CanClearAI1 decides whether the
        /// command is enabled. Commands 2–9 and Rain follow the same pattern.
        /// </summary>
        public DelegateCommand ClearAI1Command
        {
            get
            {
                if (this.clearAI1Command == null)
                {
                    this.clearAI1Command = new DelegateCommand(
                        this.ClearAI1,
                        this.CanClearAI1);
                }
                return this.clearAI1Command;
            }
        }

        /// <summary>
        /// Resetting to 0 goes through Ch1_AI, which disables this command. The explicit
        /// notification then refreshes the bound value, because the channel setter does not raise
        /// one.
        /// </summary>
        private void ClearAI1(object p)
        {
            Ch1_AI = 0;
            RaisePropertyChanged("Ch1_AI");
        }

        /// <summary>
        /// Enabled only while the channel holds a non-zero value.
        /// </summary>
        private bool CanClearAI1(object p)
        {
            if (Ch1_AI != 0) return true;
            return false;
        }

        public DelegateCommand ClearAI2Command
        {
            get
            {
                if (this.clearAI2Command == null)
                {
                    this.clearAI2Command = new DelegateCommand(
                        this.ClearAI2,
                        this.CanClearAI2);
                }
                return this.clearAI2Command;
            }
        }

        private void ClearAI2(object p)
        {
            Ch2_AI = 0;
            RaisePropertyChanged("Ch2_AI");
        }

        private bool CanClearAI2(object p)
        {
            if (Ch2_AI != 0) return true;
            return false;
        }

        public DelegateCommand ClearAI3Command
        {
            get
            {
                if (this.clearAI3Command == null)
                {
                    this.clearAI3Command = new DelegateCommand(
                        this.ClearAI3,
                        this.CanClearAI3);
                }
                return this.clearAI3Command;
            }
        }

        private void ClearAI3(object p)
        {
            Ch3_AI = 0;
            RaisePropertyChanged("Ch3_AI");
        }

        private bool CanClearAI3(object p)
        {
            if (Ch3_AI != 0) return true;
            return false;
        }

        public DelegateCommand ClearAI4Command
        {
            get
            {
                if (this.clearAI4Command == null)
                {
                    this.clearAI4Command = new DelegateCommand(
                        this.ClearAI4,
                        this.CanClearAI4);
                }
                return this.clearAI4Command;
            }
        }

        private void ClearAI4(object p)
        {
            Ch4_AI = 0;
            RaisePropertyChanged("Ch4_AI");
        }

        private bool CanClearAI4(object p)
        {
            if (Ch4_AI != 0) return true;
            return false;
        }

        public DelegateCommand ClearAI5Command
        {
            get
            {
                if (this.clearAI5Command == null)
                {
                    this.clearAI5Command = new DelegateCommand(
                        this.ClearAI5,
                        this.CanClearAI5);
                }
                return this.clearAI5Command;
            }
        }

        private void ClearAI5(object p)
        {
            Ch5_AI = 0;
            RaisePropertyChanged("Ch5_AI");
        }

        private bool CanClearAI5(object p)
        {
            if (Ch5_AI != 0) return true;
            return false;
        }

        public DelegateCommand ClearAI6Command
        {
            get
            {
                if (this.clearAI6Command == null)
                {
                    this.clearAI6Command = new DelegateCommand(
                        this.ClearAI6,
                        this.CanClearAI6);
                }
                return this.clearAI6Command;
            }
        }

        private void ClearAI6(object p)
        {
            Ch6_AI = 0;
            RaisePropertyChanged("Ch6_AI");
        }

        private bool CanClearAI6(object p)
        {
            if (Ch6_AI != 0) return true;
            return false;
        }

        public DelegateCommand ClearAI7Command
        {
            get
            {
                if (this.clearAI7Command == null)
                {
                    this.clearAI7Command = new DelegateCommand(
                        this.ClearAI7,
                        this.CanClearAI7);
                }
                return this.clearAI7Command;
            }
        }

        private void ClearAI7(object p)
        {
            Ch7_AI = 0;
            RaisePropertyChanged("Ch7_AI");
        }

        private bool CanClearAI7(object p)
        {
            if (Ch7_AI != 0) return true;
            return false;
        }

        public DelegateCommand ClearAI8Command
        {
            get
            {
                if (this.clearAI8Command == null)
                {
                    this.clearAI8Command = new DelegateCommand(
                        this.ClearAI8,
                        this.CanClearAI8);
                }
                return this.clearAI8Command;
            }
        }

        private void ClearAI8(object p)
        {
            Ch8_AI = 0;
            RaisePropertyChanged("Ch8_AI");
        }

        private bool CanClearAI8(object p)
        {
            if (Ch8_AI != 0) return true;
            return false;
        }

        public DelegateCommand ClearAI9Command
        {
            get
            {
                if (this.clearAI9Command == null)
                {
                    this.clearAI9Command = new DelegateCommand(
                        this.ClearAI9,
                        this.CanClearAI9);
                }
                return this.clearAI9Command;
            }
        }

        private void ClearAI9(object p)
        {
            Ch9_AI = 0;
            RaisePropertyChanged("Ch9_AI");
        }

        private bool CanClearAI9(object p)
        {
            if (Ch9_AI != 0) return true;
            return false;
        }


        public DelegateCommand ClearRainCommand
        {
            get
            {
                if (this.clearRainCommand == null)
                {
                    this.clearRainCommand = new DelegateCommand(
                        this.ClearRain,
                        this.CanClearRain);
                }
                return this.clearRainCommand;
            }
        }

        /// <summary>
        /// Goes through Rain_AI so that the command state is refreshed, then notifies the view of
        /// the new value.
        /// </summary>
        private void ClearRain(object p)
        {
            this.Rain_AI = 0;
            RaisePropertyChanged("Rain_AI");
        }

        private bool CanClearRain(object p)
        {
            if (this.Rain_AI != 0) return true;
            return false;
        }

        /// <summary>
        /// List of Stations
        /// </summary>
        public List<LookupData> Stations
        {
            get
            {
                return stations;
            }

            set
            {
                // Every assignment raises "Stations", including the empty list set when a fetch
                // returns null.
                stations = value;
                RaisePropertyChanged("Stations");
            }
        }

        /// <summary>
        /// Fetches the station list from the server with the current credentials and rebuilds
        /// Stations from it. It auto-selects the station when exactly one exists and none is
        /// chosen, then saves the raw device list into the driver parameters. Any exception is
        /// shown in tbError rather than propagated.
        /// </summary>
        private async Task FillStations()
        {
            try
            {
                DriverActions da = new DriverActions();
                List<Device> stations = await da.GetStations(serverAddress,ApiKey,ApiSecret,UserName,UserPassword);

                // Hides an earlier error as soon as a fetch succeeds, even if the result turns out
                // to be null.
                tbError.Visibility = System.Windows.Visibility.Collapsed;

                // A null result empties the list and returns early, leaving the saved devices in
                // the parameters and the current selection untouched.
                if (stations == null)
                {
                    Stations = new List<LookupData>();
                    return;
                }

                List<LookupData> stationList = new List<LookupData>(30);
                
                foreach (Device station in stations)
                {
                    // Uses each device's positioning as the entry's first value, unlike the
                    // 1-based counter in DriverProp.
                    stationList.Add(new LookupData(station.positioning, station.id, station.sn));
                }
                Stations = stationList;

                // With exactly one station and no name chosen, that station is selected. Setting
                // the serial first and then the name lets the name setter's lookup in the new list
                // confirm the same serial.
                if (stations.Count == 1 && string.IsNullOrEmpty(stationName))
                {
                    StationSerialNum = stations[0].sn;
                    StationName = stations[0].id;
                }

                // Raised explicitly because the station setters do not notify; this also refreshes
                // the combined Station label.
                this.RaisePropertyChanged("Station");
                this.RaisePropertyChanged("StationSerialNum");
                this.RaisePropertyChanged("StationName");

                // Saves the fetched devices so that the next DriverProp load can rebuild the list
                // without a fetch.
                driver.DriverPars.Stations = stations;
            }
            catch (Exception ex)
            {
                // Only the exception message is shown; Stations and the selection keep their
                // earlier values.
                tbError.Text = ex.Message;
                tbError.Visibility = System.Windows.Visibility.Visible;
            }
        }

        /// <summary>
        /// Restarts the debounce window: any pending timer is stopped and discarded, and a new one
        /// fires in 500 ms. Typing in a credential box keeps pushing the fetch back until there is
        /// a 500 ms pause.
        /// </summary>
        private void StartUpdateStations()
        {
            if (this.updateStationsTimer != null)
            {
                updateStationsTimer.Stop();
                updateStationsTimer = null;
            }

            updateStationsTimer = new DispatcherTimer();
            // A tick fires only after this delay with no further call to StartUpdateStations.
            updateStationsTimer.Interval = TimeSpan.FromMilliseconds(500);
            updateStationsTimer.Tick += new EventHandler(UpdateStationsTimer_Tick);
            updateStationsTimer.Start();
            return;
        }

        /// <summary>
        /// Runs once per debounce window and fetches the stations if every connection value is
        /// filled in.
        /// </summary>
        private async void UpdateStationsTimer_Tick(object sender, EventArgs e)
        {
            // Stops and clears the timer first so the tick cannot repeat; only a new
            // StartUpdateStations call schedules another fetch.
            if (this.updateStationsTimer != null)
            {
                updateStationsTimer.Stop();
                updateStationsTimer = null;
            }

            // A missing or whitespace-only value for any of the five settings skips the fetch
            // silently, without touching tbError or the station list.
            if (string.IsNullOrWhiteSpace(serverAddress) || string.IsNullOrWhiteSpace(ApiKey) || string.IsNullOrWhiteSpace(ApiSecret) || string.IsNullOrWhiteSpace(UserName) || string.IsNullOrWhiteSpace(UserPassword))
                return;

            await FillStations();
        }

        /// <summary>
        /// Each of the four credential boxes restarts the debounce on every text change.
        /// </summary>
        private void PART_ApiKey_TextChanged(object sender, TextChangedEventArgs e)
        {
            StartUpdateStations();
        }

        private void PART_ApiSecret_TextChanged(object sender, TextChangedEventArgs e)
        {
            StartUpdateStations();
        }

        private void PART_UserName_TextChanged(object sender, TextChangedEventArgs e)
        {
            StartUpdateStations();
        }

        private void PART_UserPassword_TextChanged(object sender, TextChangedEventArgs e)
        {
            StartUpdateStations();
        }
        #endregion
    }
}
