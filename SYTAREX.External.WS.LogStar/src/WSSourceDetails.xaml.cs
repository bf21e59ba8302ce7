/*
 * A WPF settings view for a weather station driver, whose parameters live in a Driver built from a
 * parameter text. Setting DriverProp parses that text and copies the server address, API key,
 * station name, ET and preview into fields; the DriverProp getter returns the driver's parameter
 * text. Changing the server address, API key or station name restarts a 350 ms timer, and its tick
 * fetches the station's channel list, so typing causes one fetch after a pause. Channel and analog
 * input assignments write straight through to the driver parameters, and each has a command that
 * resets it to 0. The OK and Cancel buttons set Cancelled and close the host window.
 */
using SYTAREX.Resources;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Waf.Applications;
using SYTAREX.Application;
using SYTAREX.Common;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Threading;
using SYTAREX.Service.Interfaces.DataEntities;
using SYTAREX.External.WeatherStation;
using SYTAREX.UI.Controls;

namespace SYTAREX.External.WS.LogStar
{
    /// <summary>
    /// Interaction logic for WSSourceDetails.xaml
    /// </summary>
    public partial class WSSourceDetails : System.Windows.Controls.UserControl, IDriverView, IView, INotifyPropertyChanged
    {
        /// <summary>
        /// Assigned only in the DriverProp setter, so any setter that writes driver.DriverPars
        /// needs DriverProp to have been set first.
        /// </summary>
        Driver driver;

        /// <summary>
        /// Default used until DriverProp supplies a value; a loaded address equal to it makes the
        /// ServerAddress setter skip its work.
        /// </summary>
        string serverAddress = "https://logstar-online.de/api/";
        /// <summary>
        /// Null while no fetch is scheduled; StartGetChannelsTimer creates it on demand and the
        /// tick handler discards it again.
        /// </summary>
        DispatcherTimer getChannelsTimer = null;

        /// <summary>
        /// This field, and apiKey and serverAddress, are the values that UpdateOkButton and
        /// GetChannels check.
        /// </summary>
        string stationName = string.Empty;
        /// <summary>
        /// Backing field only for ET; the Et property reads and writes driver.DriverPars.ET
        /// directly and does not touch it.
        /// </summary>
        int et = 0;
        string apiKey = string.Empty;
        /// <summary>
        /// Kept alongside driver.DriverPars.Preview, which the Preview setter updates together with
        /// it.
        /// </summary>
        string preview = string.Empty;

        /// <summary>
        /// Filled by GetChannels; stays null until the first fetch that succeeds.
        /// </summary>
        List<LookupData> availableChannels;
        /// <summary>
        /// Filled once, after Translate, in the constructor's background step, and exposed through
        /// AvailableAIs.
        /// </summary>
        List<SensorLookupData> avaiableAIs;

        /// <summary>
        /// True while GetChannels awaits the remote call, so an overlapping tick defers instead of
        /// starting a second fetch.
        /// </summary>
        bool inGetChannels = false;

        /// <summary>
        /// Within this class only the OK handler and the public Cancelled setter change it to
        /// false.
        /// </summary>
        bool cancelled = true;
        #region Constructor

        /// <summary>Initializes a new instance of the WSSourceDetails class.</summary>
        public WSSourceDetails()
        {
            // Must run first, because the lines below use named elements that the XAML creates.
            InitializeComponent();
            // XAML bindings resolve against this control's own properties and commands.
            this.DataContext = this;

            // OK stays disabled until UpdateOkButton finds the server address, API key and station
            // name all non-empty.
            PART_OKButton.IsEnabled = false;

            Utilities.AwaitTask(async () =>
            {
                // Translate awaits the license lookup and check, so the AI lookup and the first
                // channel fetch start only after it has finished.
                await Translate();

                AnalogInputSAL sal = new AnalogInputSAL();
                avaiableAIs = await sal.GetLookup(0, 0);
                // The AvailableAIs setter raises nothing, so the loaded list is announced here for
                // bound pickers.
                RaisePropertyChanged("AvailableAIs");

                // Schedules the first channel fetch; if DriverProp has already supplied all three
                // connection settings it runs 350 ms later, otherwise GetChannels returns without
                // calling out.
                StartGetChannelsTimer();
            }, 50);
        }

        #endregion


        #region IDriverView Members
        /// <summary>
        /// A change writes through to the driver parameters, reschedules the channel fetch and
        /// re-evaluates OK; assigning the current value does none of these.
        /// </summary>
        public string ServerAddress
        {
            get { return serverAddress; }
            set
            {
                if (serverAddress != value)
                {
                    serverAddress = value;
                    driver.DriverPars.ServerAddress = value;
                    StartGetChannelsTimer();
                    UpdateOkButton();
                }
            }
        }

        /// <summary>
        /// Debounces channel fetches by stopping and restarting one 350 ms timer, so only the last
        /// call of a burst fires. Example: edits at 0, 100 and 200 ms give a single tick at about
        /// 550 ms.
        /// </summary>
        void StartGetChannelsTimer()
        {
            if (getChannelsTimer == null)
            {
                // A new timer is needed after every tick, because the tick handler discards the
                // old one.
                getChannelsTimer = new DispatcherTimer();
                getChannelsTimer.Interval = TimeSpan.FromMilliseconds(350);
                getChannelsTimer.Tick += GetChannelsTimer_Tick;
            }

            // Stopping first resets the countdown of a timer that is already running, so an
            // earlier schedule cannot fire early.
            getChannelsTimer.Stop();
            getChannelsTimer.Start();
        }

        /// <summary>
        /// The timer is torn down before the await, so a StartGetChannelsTimer call during the
        /// fetch builds a fresh timer instead of restarting this one.
        /// </summary>
        private async void GetChannelsTimer_Tick(object sender, EventArgs e)
        {
            if (getChannelsTimer != null)
            {
                getChannelsTimer.Stop();
                // Detaching the handler leaves the discarded timer with no reference back to this
                // view.
                getChannelsTimer.Tick -= GetChannelsTimer_Tick;
                getChannelsTimer = null;
            }
            await GetChannels();
        }
        
        /// <summary>
        /// Follows the same pattern as ServerAddress: a changed value writes through, reschedules
        /// the fetch and re-evaluates OK.
        /// </summary>
        public string StationName
        {
            get { return stationName; }
            set
            {
                if (stationName != value)
                {
                    stationName = value;
                    driver.DriverPars.StationName = value;
                    StartGetChannelsTimer();
                    UpdateOkButton();
                }
            }
        }

        /// <summary>
        /// Unlike the three connection settings, a change does not reschedule the channel fetch,
        /// because GetChannels does not use ET.
        /// </summary>
        public int ET
        {
            get { return et; }
            set
            {
                if (et != value)
                {
                    et = value;
                    driver.DriverPars.ET = value;
                    UpdateOkButton();
                }
            }
        }

        /// <summary>
        /// Follows the same pattern as ServerAddress and StationName; the key is one of the three
        /// values GetChannels sends.
        /// </summary>
        public string ApiKey
        {
            get { return apiKey; }
            set
            {
                if (apiKey != value)
                {
                    apiKey = value;
                    driver.DriverPars.ApiKey = value;
                    StartGetChannelsTimer();
                    UpdateOkButton();
                }
            }
        }

        /// <summary>
        /// Whitespace-only text passes this check, but GetChannels rejects whitespace in the server
        /// address and station name, so OK can be enabled while no channel fetch runs.
        /// </summary>
        private void UpdateOkButton()
        {
            if (string.IsNullOrEmpty(serverAddress) || string.IsNullOrEmpty(apiKey) || string.IsNullOrEmpty(stationName))
            {
                PART_OKButton.IsEnabled = false;
            }
            else
            {
                PART_OKButton.IsEnabled = true;
            }
        }

        /// <summary>
        /// Unlike the other settings, it writes through on every assignment, equal or not, and
        /// neither schedules a fetch nor touches OK.
        /// </summary>
        public string Preview
        {
            get { return preview; }
            set
            {
                preview = value;
                driver.DriverPars.Preview = value;
            }
        }


        /// <summary>
        /// Fetches the channel list for the current server address, API key and station name, and
        /// publishes it through AvailableChannels.
        /// </summary>
        async Task GetChannels()
        {
            // A timer tick that arrives while a fetch is running restarts the timer, so the fetch
            // is tried again with the current settings after the running one ends.
            if (inGetChannels == true)
            {
                StartGetChannelsTimer();
                return;
            }

            // An incomplete connection setup ends the attempt without a call; the next edit of one
            // of the three settings schedules another.
            if (string.IsNullOrWhiteSpace(serverAddress) || string.IsNullOrEmpty(apiKey) || string.IsNullOrWhiteSpace(stationName))
            {
                return;
            }

            // Set only after validation, so a rejected attempt never blocks later ones.
            inGetChannels = true;

            try
            {
                // If any exception is thrown, availableChannels keeps its previous list and no
                // change is raised.
                DriverActions da = new DriverActions();
                availableChannels = await da.GetAvailableChannels(serverAddress, apiKey, stationName);
                // The AvailableChannels setter raises nothing, so bound channel pickers refresh
                // only through this call.
                RaisePropertyChanged("AvailableChannels");
            }
            catch (Exception)
            {

            }

            // Placed after the try/catch, so the flag clears after both success and failure.
            inGetChannels = false;
        }
        #endregion

        /// <summary>
        /// Fills labels and buttons with localized text and shows the license state. A code that
        /// passes CheckLicense appears green and read-only with the activate button hidden; any
        /// other code appears yellow and editable with the button visible.
        /// </summary>
        private async Task Translate()
        {
            lblServerURL.Text = SytarexDictionary.ServerAddress;
            PART_ApiKeyLabel.Text = SytarexDictionary.ApiKey;

            lblStationName.Text = SytarexDictionary.MainMenu_WeatherStation;

            PART_LicenseCodeLabel.Text = SytarexDictionary.SYTAREX_Service_License_LicenseKey;
            PART_LicenseCodeBtn.Content = SytarexDictionary.Activate;

            PART_RainLabel.Text = SytarexDictionary.RainField;
            PART_EtLabel.Text = SytarexDictionary.ETField;

            string licenseCode = await DriverActions.GetLicenseCode();
            PART_LicenseCode.Text = licenseCode;
            if (await DriverActions.CheckLicense(licenseCode))
            {
                PART_LicenseCode.Background = Brushes.LightGreen;
                PART_LicenseCode.IsReadOnly = true;
                PART_LicenseCodeBtn.Visibility = Visibility.Hidden;
            }
            else
            {
                PART_LicenseCode.Background = Brushes.Yellow;
                PART_LicenseCode.IsReadOnly = false;
                PART_LicenseCodeBtn.Visibility = Visibility.Visible;
            }

            // The unit is appended after the label in square brackets, with a space inside each
            // bracket.
            PART_SampleDelayLabel.Text = SytarexDictionary.IODef_VirtualAI_SampleDelay + " [ " + SytarexDictionary.Times_Minutes + " ]";
            PART_OKButton.Content = SytarexDictionary.OK;
            PART_CancelButton.Content = SytarexDictionary.Cancel;
        }

        #region INotifyPropertyChange Members

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises nothing when no handler is subscribed; the empty name that DriverProp passes
        /// tells WPF bindings that every property changed.
        /// </summary>
        public void RaisePropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion

        #region Buttons BackGround

        /// <summary>
        /// cancelled is set before Close so a caller reading Cancelled after the window closes sees
        /// the user's choice. Closing the window any other way leaves it at its last value, true
        /// unless set elsewhere.
        /// </summary>
        private void PART_OKButton_Click(object sender, RoutedEventArgs e)
        {
            cancelled = false;
            Window.GetWindow(this).Close();
        }

        /// <summary>
        /// Sets the flag to true explicitly, because an earlier Cancelled assignment may have left
        /// it false.
        /// </summary>
        private void PART_CancelButton_Click(object sender, RoutedEventArgs e)
        {
            cancelled = true;
            Window.GetWindow(this).Close();
        }
        #endregion

        /// <summary>
        /// Lets the hosting code read the user's choice after the window closes, or preset it.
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

        /// <summary>
        /// Loading entry point: the setter parses the text into a new Driver, and the getter
        /// returns driver.DriverParametersText.
        /// </summary>
        public string DriverProp
        {
            get
            {
                return driver.DriverParametersText;
            }

            set
            {
                // Replaces the driver wholesale; the setters below copy its values into the
                // backing fields and write each one back to the same DriverPars field.
                driver = new Driver(value);
                // Each setter acts only when the value differs from its field; otherwise a
                // connection setter restarts the fetch timer, so a single fetch follows about 350
                // ms after loading.
                ServerAddress = driver.DriverPars.ServerAddress;
                ApiKey = driver.DriverPars.ApiKey;
                StationName = driver.DriverPars.StationName;
                ET = driver.DriverPars.ET;
                Preview = driver.DriverPars.Preview;
                // The channel, AI and sample interval properties read straight from DriverPars and
                // have no notification of their own, so this all-properties event is what
                // refreshes their bindings.
                RaisePropertyChanged(string.Empty);
            }
        }

        /// <summary>
        /// Checks the typed code, and only a valid code is stored with SetLicense. The box then
        /// matches Translate's licensed state and a confirmation is shown; an invalid code keeps
        /// the box editable and shows a warning.
        /// </summary>
        private async void PART_LicenseCodeBtn_Click(object sender, RoutedEventArgs e)
        {
            if (await DriverActions.CheckLicense(PART_LicenseCode.Text))
            {
                await DriverActions.SetLicense(PART_LicenseCode.Text);
                PART_LicenseCode.Background = Brushes.LightGreen;
                PART_LicenseCode.IsReadOnly = true;
                PART_LicenseCodeBtn.Visibility = Visibility.Hidden;
                MessageBox.Show(UI.Controls.Utils.GetWindow(this), SytarexDictionary.DriverActivated, SytarexDictionary.WeatherStationDef_Driver, MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
            else
            {
                PART_LicenseCode.Background = Brushes.Yellow;
                PART_LicenseCode.IsReadOnly = false;
                PART_LicenseCodeBtn.Visibility = Visibility.Visible;
                MessageBox.Show(UI.Controls.Utils.GetWindow(this), SytarexDictionary.InvalidDriverLicense, SytarexDictionary.WeatherStationDef_Driver, MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
        }
        #region Specific

        /// <summary>
        /// Delay between samples; Translate labels it in minutes. The value is written straight to
        /// DriverPars with no check and no notification.
        /// </summary>
        public int SamplesInterval
        {
            get
            {
                return driver.DriverPars.DelayBetweenSamples;
            }
            set
            {
                driver.DriverPars.DelayBetweenSamples = value;
            }
        }

        /// <summary>
        /// Each channel and AI property writes straight to DriverPars without raising
        /// PropertyChanged, then refreshes its clear command, which is enabled only for non-zero
        /// values.
        /// </summary>
        public int Ch1
        {
            get
            {
                return driver.DriverPars.CH1;
            }
            set
            {
                driver.DriverPars.CH1 = value;
                // Goes through the lazily created command property, so the command exists even if
                // the view never asked for it.
                ClearChannel1Command.RaiseCanExecuteChanged();
            }
        }

        public int Ch1_AI
        {
            get
            {
                return driver.DriverPars.AI_CH1;
            }
            set
            {
                driver.DriverPars.AI_CH1 = value;
                // Uses the field directly, so ClearAI1Command must already have been read once
                // before this setter runs.
                clearAI1Command.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Channel 2 and the pairs below repeat the channel 1 write-through and command refresh,
        /// each with its own DriverPars member.
        /// </summary>
        public int Ch2
        {
            get
            {
                return driver.DriverPars.CH2;
            }
            set
            {
                driver.DriverPars.CH2 = value;
                ClearChannel2Command.RaiseCanExecuteChanged();
            }
        }

        public int Ch2_AI
        {
            get
            {
                return driver.DriverPars.AI_CH2;
            }
            set
            {
                driver.DriverPars.AI_CH2 = value;
                clearAI2Command.RaiseCanExecuteChanged();
            }
        }

        public int Ch3
        {
            get
            {
                return driver.DriverPars.CH3;
            }
            set
            {
                driver.DriverPars.CH3 = value;
                ClearChannel3Command.RaiseCanExecuteChanged();
            }
        }
        public int Ch3_AI
        {
            get
            {
                return driver.DriverPars.AI_CH3;
            }
            set
            {
                driver.DriverPars.AI_CH3 = value;
                clearAI3Command.RaiseCanExecuteChanged();
            }
        }

        public int Ch4
        {
            get
            {
                return driver.DriverPars.CH4;
            }
            set
            {
                driver.DriverPars.CH4 = value;
                ClearChannel4Command.RaiseCanExecuteChanged();
            }
        }
        public int Ch4_AI
        {
            get
            {
                return driver.DriverPars.AI_CH4;
            }
            set
            {
                driver.DriverPars.AI_CH4 = value;
                clearAI4Command.RaiseCanExecuteChanged();
            }
        }

        public int Ch5
        {
            get
            {
                return driver.DriverPars.CH5;
            }
            set
            {
                driver.DriverPars.CH5 = value;
                ClearChannel5Command.RaiseCanExecuteChanged();
            }
        }
        public int Ch5_AI
        {
            get
            {
                return driver.DriverPars.AI_CH5;
            }
            set
            {
                driver.DriverPars.AI_CH5 = value;
                clearAI5Command.RaiseCanExecuteChanged();
            }
        }

        public int Ch6
        {
            get
            {
                return driver.DriverPars.CH6;
            }
            set
            {
                driver.DriverPars.CH6 = value;
                ClearChannel6Command.RaiseCanExecuteChanged();
            }
        }
        public int Ch6_AI
        {
            get
            {
                return driver.DriverPars.AI_CH6;
            }
            set
            {
                driver.DriverPars.AI_CH6 = value;
                clearAI6Command.RaiseCanExecuteChanged();
            }
        }

        public int Ch7
        {
            get
            {
                return driver.DriverPars.CH7;
            }
            set
            {
                driver.DriverPars.CH7 = value;
                ClearChannel7Command.RaiseCanExecuteChanged();
            }
        }
        public int Ch7_AI
        {
            get
            {
                return driver.DriverPars.AI_CH7;
            }
            set
            {
                driver.DriverPars.AI_CH7 = value;
                clearAI7Command.RaiseCanExecuteChanged();
            }
        }

        public int Ch8
        {
            get
            {
                return driver.DriverPars.CH8;
            }
            set
            {
                driver.DriverPars.CH8 = value;
                ClearChannel8Command.RaiseCanExecuteChanged();
            }
        }
        public int Ch8_AI
        {
            get
            {
                return driver.DriverPars.AI_CH8;
            }
            set
            {
                driver.DriverPars.AI_CH8 = value;
                clearAI8Command.RaiseCanExecuteChanged();
            }
        }

        public int Ch9
        {
            get
            {
                return driver.DriverPars.CH9;
            }
            set
            {
                driver.DriverPars.CH9 = value;
                ClearChannel9Command.RaiseCanExecuteChanged();
            }
        }
        public int Ch9_AI
        {
            get
            {
                return driver.DriverPars.AI_CH9;
            }
            set
            {
                driver.DriverPars.AI_CH9 = value;
                clearAI9Command.RaiseCanExecuteChanged();
            }
        }
        
        /// <summary>
        /// The rain channel and its AI assignment follow the same pairing as the numbered channels.
        /// </summary>
        public int Rain
        {
            get
            {
                return driver.DriverPars.Rain;
            }
            set
            {
                driver.DriverPars.Rain = value;
                ClearChannelRainCommand.RaiseCanExecuteChanged();
            }
        }
        public int Rain_AI
        {
            get
            {
                return driver.DriverPars.AI_Rain;
            }
            set
            {
                driver.DriverPars.AI_Rain = value;
                clearRainCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Reads and writes the same DriverPars.ET as ET, but without the et field or
        /// UpdateOkButton; it refreshes the ET clear command instead.
        /// </summary>
        public int Et
        {
            get
            {
                return driver.DriverPars.ET;
            }
            set
            {
                driver.DriverPars.ET = value;
                ClearChannelEtCommand.RaiseCanExecuteChanged();
            }
        }
        public int Et_AI
        {
            get
            {
                return driver.DriverPars.AI_ET;
            }
            set
            {
                driver.DriverPars.AI_ET = value;
                clearEtCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// The setter raises nothing; GetChannels announces each new list itself.
        /// </summary>
        public List<LookupData> AvailableChannels
        {
            get
            {
                return availableChannels;
            }

            set
            {
                availableChannels = value;
            }
        }
        /// <summary>
        /// The setter raises nothing; the constructor announces the loaded list itself.
        /// </summary>
        public List<SensorLookupData> AvailableAIs
        {
            get
            {
                return avaiableAIs;
            }

            set
            {
                avaiableAIs = value;
            }
        }

        
        #region Commands

        /// <summary>
        /// Cached command; Ch1_AI's setter refreshes it through this field.
        /// </summary>
        DelegateCommand clearAI1Command;
        /// <summary>
        /// Created on first read and then reused, so the view and the Ch1_AI setter share one
        /// instance.
        /// </summary>
        public DelegateCommand ClearAI1Command
        {
            get
            {
                if (clearAI1Command == null)
                {
                    clearAI1Command = new DelegateCommand(ClearAI1, CanClearAI1);
                }
                return clearAI1Command;
            }
        }
        /// <summary>
        /// Setting Ch1_AI to 0 refreshes the command's enabled state, and the explicit notification
        /// updates the binding because the setter raises none. Example: with AI 7 assigned,
        /// clearing gives 0 and the button turns disabled.
        /// </summary>
        private void ClearAI1(object p)
        {
            Ch1_AI = 0;
            RaisePropertyChanged("Ch1_AI");
        }
        /// <summary>
        /// Enabled only while an AI is assigned, meaning any value other than 0.
        /// </summary>
        private bool CanClearAI1(object p)
        {
            if (Ch1_AI != 0)
                return true;
            return false;
        }

        DelegateCommand clearAI2Command;
        /// <summary>
        /// Same lazy, cached pattern for AI input 2, and likewise for the inputs up to 9 below.
        /// </summary>
        public DelegateCommand ClearAI2Command
        {
            get
            {
                if (clearAI2Command == null)
                {
                    clearAI2Command = new DelegateCommand(ClearAI2, CanClearAI2);
                }
                return clearAI2Command;
            }
        }
        private void ClearAI2(object p)
        {
            Ch2_AI = 0;
            RaisePropertyChanged("Ch2_AI");
        }
        private bool CanClearAI2(object p)
        {
            if (Ch2_AI != 0)
                return true;
            return false;
        }

        DelegateCommand clearAI3Command;
        public DelegateCommand ClearAI3Command
        {
            get
            {
                if (clearAI3Command == null)
                {
                    clearAI3Command = new DelegateCommand(ClearAI3, CanClearAI3);
                }
                return clearAI3Command;
            }
        }
        private void ClearAI3(object p)
        {
            Ch3_AI = 0;
            RaisePropertyChanged("Ch3_AI");
        }
        private bool CanClearAI3(object p)
        {
            if (Ch3_AI != 0)
                return true;
            return false;
        }

        DelegateCommand clearAI4Command;
        public DelegateCommand ClearAI4Command
        {
            get
            {
                if (clearAI4Command == null)
                {
                    clearAI4Command = new DelegateCommand(ClearAI4, CanClearAI4);
                }
                return clearAI4Command;
            }
        }
        private void ClearAI4(object p)
        {
            Ch4_AI = 0;
            RaisePropertyChanged("Ch4_AI");
        }
        private bool CanClearAI4(object p)
        {
            if (Ch4_AI != 0)
                return true;
            return false;
        }

        DelegateCommand clearAI5Command;
        public DelegateCommand ClearAI5Command
        {
            get
            {
                if (clearAI5Command == null)
                {
                    clearAI5Command = new DelegateCommand(ClearAI5, CanClearAI5);
                }
                return clearAI5Command;
            }
        }
        private void ClearAI5(object p)
        {
            Ch5_AI = 0;
            RaisePropertyChanged("Ch5_AI");
        }
        private bool CanClearAI5(object p)
        {
            if (Ch5_AI != 0)
                return true;
            return false;
        }

        DelegateCommand clearAI6Command;
        public DelegateCommand ClearAI6Command
        {
            get
            {
                if (clearAI6Command == null)
                {
                    clearAI6Command = new DelegateCommand(ClearAI6, CanClearAI6);
                }
                return clearAI6Command;
            }
        }
        private void ClearAI6(object p)
        {
            Ch6_AI = 0;
            RaisePropertyChanged("Ch6_AI");
        }
        private bool CanClearAI6(object p)
        {
            if (Ch6_AI != 0)
                return true;
            return false;
        }

        DelegateCommand clearAI7Command;
        public DelegateCommand ClearAI7Command
        {
            get
            {
                if (clearAI7Command == null)
                {
                    clearAI7Command = new DelegateCommand(ClearAI7, CanClearAI7);
                }
                return clearAI7Command;
            }
        }
        private void ClearAI7(object p)
        {
            Ch7_AI = 0;
            RaisePropertyChanged("Ch7_AI");
        }
        private bool CanClearAI7(object p)
        {
            if (Ch7_AI != 0)
                return true;
            return false;
        }

        DelegateCommand clearAI8Command;
        public DelegateCommand ClearAI8Command
        {
            get
            {
                if (clearAI8Command == null)
                {
                    clearAI8Command = new DelegateCommand(ClearAI8, CanClearAI8);
                }
                return clearAI8Command;
            }
        }
        private void ClearAI8(object p)
        {
            Ch8_AI = 0;
            RaisePropertyChanged("Ch8_AI");
        }
        private bool CanClearAI8(object p)
        {
            if (Ch8_AI != 0)
                return true;
            return false;
        }

        DelegateCommand clearAI9Command;
        public DelegateCommand ClearAI9Command
        {
            get
            {
                if (clearAI9Command == null)
                {
                    clearAI9Command = new DelegateCommand(ClearAI9, CanClearAI9);
                }
                return clearAI9Command;
            }
        }
        private void ClearAI9(object p)
        {
            Ch9_AI = 0;
            RaisePropertyChanged("Ch9_AI");
        }
        private bool CanClearAI9(object p)
        {
            if (Ch9_AI != 0)
                return true;
            return false;
        }

        /// <summary>
        /// Clears the rain AI assignment (Rain_AI); the rain channel number is reset by
        /// ClearChannelRainCommand.
        /// </summary>
        DelegateCommand clearRainCommand;
        public DelegateCommand ClearRainCommand
        {
            get
            {
                if (clearRainCommand == null)
                {
                    clearRainCommand = new DelegateCommand(ClearRain, CanClearRain);
                }
                return clearRainCommand;
            }
        }
        private void ClearRain(object p)
        {
            Rain_AI = 0;
            RaisePropertyChanged("Rain_AI");
        }
        private bool CanClearRain(object p)
        {
            if (Rain_AI != 0)
                return true;
            return false;
        }

        /// <summary>
        /// Clears the ET AI assignment (Et_AI); the ET channel is reset by ClearChannelEtCommand.
        /// </summary>
        DelegateCommand clearEtCommand;
        public DelegateCommand ClearEtCommand
        {
            get
            {
                if (clearEtCommand == null)
                {
                    clearEtCommand = new DelegateCommand(ClearEt, CanClearEt);
                }
                return clearEtCommand;
            }
        }
        private void ClearEt(object p)
        {
            Et_AI = 0;
            RaisePropertyChanged("Et_AI");
        }
        private bool CanClearEt(object p)
        {
            if (Et_AI != 0)
                return true;
            return false;
        }

        DelegateCommand clearChannel1Command;
        /// <summary>
        /// Same pattern for channel numbers: it resets Ch1 to 0 and is enabled only while Ch1 is
        /// non-zero.
        /// </summary>
        public DelegateCommand ClearChannel1Command
        {
            get
            {
                if (clearChannel1Command == null)
                {
                    clearChannel1Command = new DelegateCommand(ClearChannel1, CanClearChannel1);
                }
                return clearChannel1Command;
            }
        }
        /// <summary>
        /// The notification is needed because the Ch1 setter refreshes only the command, not the
        /// binding.
        /// </summary>
        private void ClearChannel1(object p)
        {
            Ch1 = 0;
            RaisePropertyChanged("Ch1");
        }
        private bool CanClearChannel1(object p)
        {
            if (Ch1 != 0)
                return true;
            return false;
        }

        DelegateCommand clearChannel2Command;
        public DelegateCommand ClearChannel2Command
        {
            get
            {
                if (clearChannel2Command == null)
                {
                    clearChannel2Command = new DelegateCommand(ClearChannel2, CanClearChannel2);
                }
                return clearChannel2Command;
            }
        }
        private void ClearChannel2(object p)
        {
            Ch2 = 0;
            RaisePropertyChanged("Ch2");
        }
        private bool CanClearChannel2(object p)
        {
            if (Ch2 != 0)
                return true;
            return false;
        }

        DelegateCommand clearChannel3Command;
        public DelegateCommand ClearChannel3Command
        {
            get
            {
                if (clearChannel3Command == null)
                {
                    clearChannel3Command = new DelegateCommand(ClearChannel3, CanClearChannel3);
                }
                return clearChannel3Command;
            }
        }
        private void ClearChannel3(object p)
        {
            Ch3 = 0;
            RaisePropertyChanged("Ch3");
        }
        private bool CanClearChannel3(object p)
        {
            if (Ch3 != 0)
                return true;
            return false;
        }

        DelegateCommand clearChannel4Command;
        public DelegateCommand ClearChannel4Command
        {
            get
            {
                if (clearChannel4Command == null)
                {
                    clearChannel4Command = new DelegateCommand(ClearChannel4, CanClearChannel4);
                }
                return clearChannel4Command;
            }
        }
        private void ClearChannel4(object p)
        {
            Ch4 = 0;
            RaisePropertyChanged("Ch4");
        }
        private bool CanClearChannel4(object p)
        {
            if (Ch4 != 0)
                return true;
            return false;
        }

        DelegateCommand clearChannel5Command;
        public DelegateCommand ClearChannel5Command
        {
            get
            {
                if (clearChannel5Command == null)
                {
                    clearChannel5Command = new DelegateCommand(ClearChannel5, CanClearChannel5);
                }
                return clearChannel5Command;
            }
        }
        private void ClearChannel5(object p)
        {
            Ch5 = 0;
            RaisePropertyChanged("Ch5");
        }
        private bool CanClearChannel5(object p)
        {
            if (Ch5 != 0)
                return true;
            return false;
        }

        DelegateCommand clearChannel6Command;
        public DelegateCommand ClearChannel6Command
        {
            get
            {
                if (clearChannel6Command == null)
                {
                    clearChannel6Command = new DelegateCommand(ClearChannel6, CanClearChannel6);
                }
                return clearChannel6Command;
            }
        }
        private void ClearChannel6(object p)
        {
            Ch6 = 0;
            RaisePropertyChanged("Ch6");
        }
        private bool CanClearChannel6(object p)
        {
            if (Ch6 != 0)
                return true;
            return false;
        }

        DelegateCommand clearChannel7Command;
        public DelegateCommand ClearChannel7Command
        {
            get
            {
                if (clearChannel7Command == null)
                {
                    clearChannel7Command = new DelegateCommand(ClearChannel7, CanClearChannel7);
                }
                return clearChannel7Command;
            }
        }
        private void ClearChannel7(object p)
        {
            Ch7 = 0;
            RaisePropertyChanged("Ch7");
        }
        private bool CanClearChannel7(object p)
        {
            if (Ch7 != 0)
                return true;
            return false;
        }

        DelegateCommand clearChannel8Command;
        public DelegateCommand ClearChannel8Command
        {
            get
            {
                if (clearChannel8Command == null)
                {
                    clearChannel8Command = new DelegateCommand(ClearChannel8, CanClearChannel8);
                }
                return clearChannel8Command;
            }
        }
        private void ClearChannel8(object p)
        {
            Ch8 = 0;
            RaisePropertyChanged("Ch8");
        }
        private bool CanClearChannel8(object p)
        {
            if (Ch8 != 0)
                return true;
            return false;
        }

        DelegateCommand clearChannel9Command;
        public DelegateCommand ClearChannel9Command
        {
            get
            {
                if (clearChannel9Command == null)
                {
                    clearChannel9Command = new DelegateCommand(ClearChannel9, CanClearChannel9);
                }
                return clearChannel9Command;
            }
        }
        private void ClearChannel9(object p)
        {
            Ch9 = 0;
            RaisePropertyChanged("Ch9");
        }
        private bool CanClearChannel9(object p)
        {
            if (Ch9 != 0)
                return true;
            return false;
        }

        DelegateCommand clearChannelRainCommand;
        /// <summary>
        /// Resets the rain channel number through Rain; the command stays disabled while Rain is 0.
        /// </summary>
        public DelegateCommand ClearChannelRainCommand
        {
            get
            {
                if (clearChannelRainCommand == null)
                {
                    clearChannelRainCommand = new DelegateCommand(ClearChannelRain, CanClearChannelRain);
                }
                return clearChannelRainCommand;
            }
        }
        private void ClearChannelRain(object p)
        {
            Rain = 0;
            RaisePropertyChanged("Rain");
        }
        private bool CanClearChannelRain(object p)
        {
            if (Rain != 0)
                return true;
            return false;
        }

        DelegateCommand clearChannelEtCommand;
        /// <summary>
        /// Resets the ET channel through Et, which writes DriverPars.ET.
        /// </summary>
        public DelegateCommand ClearChannelEtCommand
        {
            get
            {
                if (clearChannelEtCommand == null)
                {
                    clearChannelEtCommand = new DelegateCommand(ClearChannelEt, CanClearChannelEt);
                }
                return clearChannelEtCommand;
            }
        }
        /// <summary>
        /// Writes 0 to DriverPars.ET through Et and then announces Et.
        /// </summary>
        private void ClearChannelEt(object p)
        {
            Et = 0;
            RaisePropertyChanged("Et");
        }
        private bool CanClearChannelEt(object p)
        {
            if (Et != 0)
                return true;
            return false;
        }
        #endregion

        #endregion

        #region IView

        /// <summary>
        /// The explicit IView implementation forwards to the element's own DataContext, which the
        /// constructor set to this control.
        /// </summary>
        object IView.DataContext
        {
            get { return this.DataContext; }
            set { this.DataContext = value; }
        }

        #endregion
    }
}
