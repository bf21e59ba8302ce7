/*
 * Provides a WPF dialog page for editing a driver's connection settings, channel-to-sensor
 * assignments and licence. Setting DriverProp parses parameter text into a Driver, copies its
 * values through the bound properties and refreshes every binding. Each later edit writes straight
 * into driver.DriverPars, so reading DriverProp back returns the edited text. The control is its
 * own DataContext: connection properties keep mirror fields and re-evaluate the OK button, while
 * the channel properties go directly to DriverPars and signal the matching clear command.
 * Construction starts an asynchronous pass that localizes labels, shows the stored licence state
 * and loads the sensor lookup list, and OK or Cancel records the outcome in Cancelled before
 * closing the host window.
 */
using SYTAREX.External.WeatherStation;
using SYTAREX.Application;
using SYTAREX.Domain;
using SYTAREX.Resources;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Runtime.CompilerServices;
using System.Waf.Applications;
using SYTAREX.Service.Interfaces.DataEntities;
using SYTAREX.UI.Controls;
using static SYTAREX.Common.Utilities;

namespace SYTAREX.External.WS.NetSens
{
    /// <summary>
    /// Interaction logic for WSSourceDetails.xaml
    /// </summary>
    public partial class WSSourceDetails : UserControl, IDriverView, INotifyPropertyChanged
    {
        /// <summary>
        /// Created only by the DriverProp setter. Most properties and every clear command
        /// dereference it, so DriverProp must be assigned before any of them is read or written.
        /// </summary>
        private Driver driver;
        /// <summary>
        /// Sensor lookup entries loaded once in the constructor's asynchronous body; null until
        /// that load finishes.
        /// </summary>
        private List<SensorLookupData> avaiableAIs;
        /// <summary>
        /// Clear commands for the nine channel sensor slots and the rain slot, each created on
        /// first read of its public getter and cached here.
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
        /// Default address kept until DriverProp loads the stored one. Together with the other
        /// mirror fields below, it lets the setters skip unchanged values and lets UpdateOkButton
        /// check the form without reading the driver.
        /// </summary>
        private string serverAddress = "https://live.netsens.it/export/xml_export_1A.php";
        private int gateway = 0;
        private int unitId = 0;
        private int et = 0;
        private string userName = string.Empty;
        private string password = string.Empty;
        private string preview = string.Empty;

        /// <summary>
        /// Like the other connection properties, the setter acts only on a real change: it updates
        /// the mirror field, writes through to the driver parameters and re-evaluates OK, but
        /// raises no change notification itself.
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
                    UpdateOkButton();
                }
            }
        }

        /// <summary>
        /// Gateway plays no part in the OK check, so any integer, zero included, is accepted here.
        /// </summary>
        public int Gateway
        {
            get { return gateway; }
            set
            {
                if (gateway != value)
                {
                    gateway = value;
                    driver.DriverPars.Gateway = value;
                    UpdateOkButton();
                }
            }
        }

        /// <summary>
        /// UnitId, like Gateway and ET, cannot change whether OK is enabled; the UpdateOkButton
        /// call here only re-checks the text fields.
        /// </summary>
        public int UnitId
        {
            get { return unitId; }
            set
            {
                if (unitId != value)
                {
                    unitId = value;
                    driver.DriverPars.UnitId = value;
                    UpdateOkButton();
                }
            }
        }


        /// <summary>
        /// ET is stored as given with no range check, and zero is a valid value.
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
        /// User name is one of the three fields that must be non-empty for OK to be enabled.
        /// </summary>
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

        /// <summary>
        /// Password follows the same write-through pattern and is also required by the OK check.
        /// </summary>
        public string Password
        {
            get { return password; }
            set
            {
                if (password != value)
                {
                    password = value;
                    driver.DriverPars.Password = value;
                    UpdateOkButton();
                }
            }
        }

        /// <summary>
        /// OK is enabled only when server address, user name and password are all non-empty; for
        /// example, an address and a user name with a blank password leave it disabled. The check
        /// reads the mirror fields, so each setter must assign its field before calling here.
        /// </summary>
        private void UpdateOkButton()
        {
            if (string.IsNullOrEmpty(serverAddress) || string.IsNullOrEmpty(userName) || string.IsNullOrEmpty(password))
                PART_OKButton.IsEnabled = false;
            else
                PART_OKButton.IsEnabled = true;
        }

        /// <summary>
        /// Unlike the connection setters, this one writes unconditionally, even when the value is
        /// unchanged, and does not touch the OK button.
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
        /// Binding to itself means XAML binding paths name this control's own properties. OK starts
        /// disabled until loaded settings or user input pass UpdateOkButton.
        /// </summary>
        public WSSourceDetails()
        {
            InitializeComponent();
            DataContext = this;
            PART_OKButton.IsEnabled = false;
            // Labels, the licence state and the sensor list are filled inside this asynchronous
            // body, so they stay blank until it runs; the argument 50 is passed to AwaitTask as
            // given.
            AwaitTask(async () =>
            {
                await Translate();

                var sal = new AnalogInputSAL();
                avaiableAIs = await sal.GetLookup(0, 0);
                // AvailableAIs raises no notification of its own, so this explicit change is what
                // lets the sensor selectors pick up the list once it has arrived.
                RaisePropertyChanged("AvailableAIs");

            }, 50);
        }

        /// <summary>
        /// Sets every label and button text from SytarexDictionary, since the XAML leaves them
        /// blank, and shows the stored licence state.
        /// </summary>
        private async Task Translate()
        {
            lblServerURL.Text = SytarexDictionary.ServerAddress;
            lblGateway.Text = SytarexDictionary.DriverDef_UnitId;
            lblUnitID.Text = SytarexDictionary.DriverDef_StationId;
            PART_ETAILabel.Text = SytarexDictionary.ETField;
            PART_UserNameLabel.Text = SytarexDictionary.User;
            PART_PasswordLabel.Text = SytarexDictionary.IFIDef_Password;
            PART_LicenseCodeLabel.Text = SytarexDictionary.SYTAREX_Service_License_LicenseKey;
            PART_LicenseCodeBtn.Content = SytarexDictionary.Activate;
            PART_RainLabel.Text = SytarexDictionary.RainField;

            // The stored code is shown before it is checked, so an invalid code still appears in
            // the box where the user can correct it.
            var licenseCode = await DriverActions.GetLicenseCode();

            PART_LicenseCode.Text = licenseCode;

            // A valid code turns the box green, makes it read-only and hides Activate. Otherwise
            // the box turns yellow and stays editable with Activate visible, the same two states
            // the Activate handler sets.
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

            // The unit is appended in square brackets after the sample delay caption, giving text
            // of the form caption [ unit ].
            PART_SampleDelayLabel.Text = SytarexDictionary.IODef_VirtualAI_SampleDelay + " [ " + SytarexDictionary.Times_Minutes + " ]";

            PART_OKButton.Content = SytarexDictionary.OK;
            PART_CancelButton.Content = SytarexDictionary.Cancel;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises the event only when a handler is attached. An empty name, as sent by DriverProp,
        /// tells WPF bindings that every property changed.
        /// </summary>
        public void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Neither handler validates again; OK can only be clicked while UpdateOkButton has enabled
        /// it.
        /// </summary>
        private void PART_OKButton_Click(object sender, RoutedEventArgs e)
        {
            Cancelled = false;
            Window.GetWindow(this).Close();
        }

        private void PART_CancelButton_Click(object sender, RoutedEventArgs e)
        {
            Cancelled = true;
            Window.GetWindow(this).Close();
        }

        /// <summary>
        /// Defaults to true, so closing the host window any way other than OK counts as cancelled.
        /// </summary>
        public bool Cancelled { get; set; } = true;

        /// <summary>
        /// The getter serializes the current driver, which already holds every edit because the
        /// setters write into driver.DriverPars directly.
        /// </summary>
        public string DriverProp
        {
            get
            {
                return driver.DriverParametersText;
            }
            set
            {
                // Replaces the driver with one parsed from the text. Values are then copied
                // through the public setters so the mirror fields and the OK button follow. A
                // value equal to the current mirror field is skipped by the setter's equality
                // check; that is harmless because the new driver already holds it.
                driver = new Driver(value);
                ServerAddress = driver.DriverPars.ServerAddress;
                Gateway = driver.DriverPars.Gateway;
                UnitId = driver.DriverPars.UnitId;
                ET = driver.DriverPars.ET;
                UserName = driver.DriverPars.UserName;
                Password = driver.DriverPars.Password;
                Preview = driver.DriverPars.Preview;
                // An empty name refreshes all bindings. This covers the channel properties, which
                // have no mirror fields, and the values the equality checks skipped.
                RaisePropertyChanged(string.Empty);
            }
        }

        /// <summary>
        /// The typed code is checked before it is stored, so SetLicense is only reached with a code
        /// that passed CheckLicense. Either way the box, the Activate button and a message box show
        /// the same valid or invalid state that Translate uses.
        /// </summary>
        private async void PART_LicenseCodeBtn_Click(object sender, RoutedEventArgs e)
        {
            if (await DriverActions.CheckLicense(PART_LicenseCode.Text))
            {
                await DriverActions.SetLicense(PART_LicenseCode.Text);
                PART_LicenseCode.Background = Brushes.LightGreen;
                PART_LicenseCode.IsReadOnly = true;
                PART_LicenseCodeBtn.Visibility = Visibility.Hidden;
                MessageBox.Show(Utils.GetWindow(this), SytarexDictionary.DriverActivated, SytarexDictionary.WeatherStationDef_Driver, MessageBoxButton.OK, MessageBoxImage.Information, MessageBoxResult.OK);
            }
            else
            {
                PART_LicenseCode.Background = Brushes.Yellow;
                PART_LicenseCode.IsReadOnly = false;
                PART_LicenseCodeBtn.Visibility = Visibility.Visible;
                MessageBox.Show(Utils.GetWindow(this), SytarexDictionary.InvalidDriverLicense, SytarexDictionary.WeatherStationDef_Driver, MessageBoxButton.OK, MessageBoxImage.Warning, MessageBoxResult.OK);
            }
        }

        /// <summary>
        /// From here on, the properties bypass mirror fields. They read and write driver.DriverPars
        /// directly, with no equality check, validation or change notification.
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
        /// Channel 1 value, stored as given; Ch2 to Ch9 and Rain follow the same pass-through
        /// pattern.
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
            }
        }

        /// <summary>
        /// Storing a sensor id makes the clear command re-query CanClearAI1, so its button enables
        /// as soon as a non-zero id is chosen and disables again after clearing.
        /// </summary>
        public int Ch1_AI
        {
            get
            {
                return driver.DriverPars.AI_CH1;
            }
            set
            {
                driver.DriverPars.AI_CH1 = value;
                clearAI1Command.RaiseCanExecuteChanged();
            }
        }

        public int Ch2
        {
            get
            {
                return driver.DriverPars.CH2;
            }
            set
            {
                driver.DriverPars.CH2 = value;
            }
        }

        /// <summary>
        /// Same pattern as Ch1_AI, re-querying the channel 2 clear command.
        /// </summary>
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
            }
        }

        /// <summary>
        /// Same pattern as Ch1_AI, for channel 3.
        /// </summary>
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
            }
        }

        /// <summary>
        /// Same pattern as Ch1_AI, for channel 4.
        /// </summary>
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
            }
        }

        /// <summary>
        /// Same pattern as Ch1_AI, for channel 5.
        /// </summary>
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
            }
        }

        /// <summary>
        /// Same pattern as Ch1_AI, for channel 6.
        /// </summary>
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
            }
        }

        /// <summary>
        /// Same pattern as Ch1_AI, for channel 7.
        /// </summary>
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
            }
        }

        /// <summary>
        /// Same pattern as Ch1_AI, for channel 8.
        /// </summary>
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
            }
        }

        /// <summary>
        /// Same pattern as Ch1_AI, for channel 9.
        /// </summary>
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
        /// Rain channel value, stored like CH1 to CH9.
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
            }
        }

        /// <summary>
        /// Rain sensor id; setting it re-queries the rain clear command exactly as the channel AI
        /// setters do.
        /// </summary>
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
        /// A plain property without notification; the constructor raises its change by hand after
        /// loading the list.
        /// </summary>
        public List<SensorLookupData> AvailableAIs
        {
            get { return avaiableAIs; }
            set { avaiableAIs = value; }
        }

        /// <summary>
        /// Built on first read and reused afterwards, pairing ClearAI1 with CanClearAI1 as its
        /// enable test.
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
        /// Zero is the value the CanClear tests treat as no sensor assigned. The explicit
        /// notification is needed because the Ch1_AI setter raises none, and without it the
        /// selector would keep showing the old sensor.
        /// </summary>
        private void ClearAI1(object p)
        {
            this.Ch1_AI = 0;
            RaisePropertyChanged("Ch1_AI");
        }
        /// <summary>
        /// True only for a non-zero id: for example, 7 enables clearing and 0 disables it.
        /// </summary>
        private bool CanClearAI1(object p)
        {
            if (this.Ch1_AI != 0)
                return true;

            return false;
        }

        /// <summary>
        /// Same lazy creation and zero rule as ClearAI1Command, for channel 2.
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
            this.Ch2_AI = 0;
            RaisePropertyChanged("Ch2_AI");
        }
        private bool CanClearAI2(object p)
        {
            if (this.Ch2_AI != 0)
                return true;

            return false;
        }

        /// <summary>
        /// Same lazy creation and zero rule as ClearAI1Command, for channel 3.
        /// </summary>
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
            this.Ch3_AI = 0;
            RaisePropertyChanged("Ch3_AI");
        }
        private bool CanClearAI3(object p)
        {
            if (this.Ch3_AI != 0)
                return true;

            return false;
        }

        /// <summary>
        /// Same lazy creation and zero rule as ClearAI1Command, for channel 4.
        /// </summary>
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
            this.Ch4_AI = 0;
            RaisePropertyChanged("Ch4_AI");
        }
        private bool CanClearAI4(object p)
        {
            if (this.Ch4_AI != 0)
                return true;

            return false;
        }

        /// <summary>
        /// Same lazy creation and zero rule as ClearAI1Command, for channel 5.
        /// </summary>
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
            this.Ch5_AI = 0;
            RaisePropertyChanged("Ch5_AI");
        }
        private bool CanClearAI5(object p)
        {
            if (this.Ch5_AI != 0)
                return true;

            return false;
        }

        /// <summary>
        /// Same lazy creation and zero rule as ClearAI1Command, for channel 6.
        /// </summary>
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
            this.Ch6_AI = 0;
            RaisePropertyChanged("Ch6_AI");
        }
        private bool CanClearAI6(object p)
        {
            if (this.Ch6_AI != 0)
                return true;

            return false;
        }

        /// <summary>
        /// Same lazy creation and zero rule as ClearAI1Command, for channel 7.
        /// </summary>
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
            this.Ch7_AI = 0;
            RaisePropertyChanged("Ch7_AI");
        }
        private bool CanClearAI7(object p)
        {
            if (this.Ch7_AI != 0)
                return true;

            return false;
        }

        /// <summary>
        /// Same lazy creation and zero rule as ClearAI1Command, for channel 8.
        /// </summary>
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
            this.Ch8_AI = 0;
            RaisePropertyChanged("Ch8_AI");
        }
        private bool CanClearAI8(object p)
        {
            if (this.Ch8_AI != 0)
                return true;

            return false;
        }

        /// <summary>
        /// Same lazy creation and zero rule as ClearAI1Command, for channel 9.
        /// </summary>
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
            this.Ch9_AI = 0;
            RaisePropertyChanged("Ch9_AI");
        }
        private bool CanClearAI9(object p)
        {
            if (this.Ch9_AI != 0)
                return true;

            return false;
        }

        /// <summary>
        /// Rain counterpart of the channel clear commands, built on first read and cached.
        /// </summary>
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
        /// <summary>
        /// Resets the rain sensor id to zero and notifies by hand, since the Rain_AI setter raises
        /// no change.
        /// </summary>
        private void ClearRain(object p)
        {
            this.Rain_AI = 0;
            RaisePropertyChanged("Rain_AI");
        }
        /// <summary>
        /// Enabled only while a non-zero rain sensor id is assigned.
        /// </summary>
        private bool CanClearRain(object p)
        {
            if (this.Rain_AI != 0)
                return true;

            return false;
        }

        /// <summary>
        /// Explicit IView member that forwards to the WPF DataContext, which the constructor sets
        /// to this control.
        /// </summary>
        object IView.DataContext
        {
            get => DataContext;
            set => DataContext = value;
        }
    }
}
