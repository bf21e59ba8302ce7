/*
 * A WPF user control edits the settings of a weather-station driver and hands them back as text.
 * Setting DriverProp parses that text into a Driver and pushes each value through the matching
 * property setter. Each setter stores the value in a backing field, writes it into
 * driver.DriverPars, and rechecks whether OK may be enabled. Channel and sample properties read
 * and write driver.DriverPars directly. The constructor binds the view to itself and starts
 * background work that sets the labels, checks the license and loads the list of analog inputs; OK
 * or Cancel then records the outcome and closes the host window.
 */
using SYTAREX.UI.Controls;
using SYTAREX.Common;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using SYTAREX.Resources;
using SYTAREX.External.WeatherStation;
using System.Waf.Applications;
using System.Threading.Tasks;
using SYTAREX.Service.Interfaces.DataEntities;
using SYTAREX.Application;

namespace SYTAREX.External.WS.Metos
{
    /// <summary>
    /// Interaction logic for WSSourceDetails.xaml
    /// </summary>
    public partial class WSSourceDetails : System.Windows.Controls.UserControl, IDriverView, INotifyPropertyChanged
    {
        #region Fields

        /// <summary>
        /// Holds the parsed driver parameters. DriverProp creates it, and every setter writes
        /// through it, so DriverProp must be assigned before any other property is set.
        /// </summary>
        private Driver driver;

        /// <summary>
        /// The backing fields keep the last value shown, so each setter can skip work when the
        /// value has not changed.
        /// </summary>
        private string privateKey = string.Empty;
        private string publicKey = string.Empty;
        private bool useNewAPI = false;

        private string stationId = string.Empty;
        private string userName = string.Empty;
        private string password = string.Empty;
        private string preview = string.Empty;

        /// <summary>
        /// Lookup rows for the analog-input choices, filled once by the constructor's background
        /// task.
        /// </summary>
        private List<SensorLookupData> avaiableAIs;

        /// <summary>
        /// Starting at true means that a window closed any way other than the OK button reports a
        /// cancel.
        /// </summary>
        private bool cancelled = true;

        #endregion

        #region Properties

        /// <summary>
        /// The setter acts only on a real change: it writes the key into driver.DriverPars and
        /// rechecks the OK button, because an empty key blocks OK while the new API is on.
        /// </summary>
        public string PrivateKey
        {
            get
            {
                return privateKey;
            }
            set
            {
                if (privateKey != value)
                {
                    privateKey = value;
                    driver.DriverPars.PrivateKey = value;
                    UpdateOkButton();
                }
            }
        }

        public string PublicKey
        {
            get
            {
                return publicKey;
            }
            set
            {
                if (publicKey != value)
                {
                    publicKey = value;
                    driver.DriverPars.PublicKey = value;
                    UpdateOkButton();
                }
            }
        }

        /// <summary>
        /// Turning this on enables the two key boxes and makes both keys required for OK; turning
        /// it off disables them and drops that requirement.
        /// </summary>
        public bool UseNewAPI
        {
            get
            {
                return useNewAPI;
            }
            set
            {
                if (useNewAPI != value)
                {
                    useNewAPI = value;
                    // The getter is read after the field is assigned, so both boxes follow the new
                    // value.
                    PART_PrivateKey.IsEnabled = UseNewAPI;
                    PART_PublicKey.IsEnabled = UseNewAPI;
                    driver.DriverPars.UseNewAPI = value;
                    UpdateOkButton();
                }

            }
        }

        /// <summary>
        /// Station id, user name and password follow the same pattern. All three must be non-empty
        /// before UpdateOkButton enables OK.
        /// </summary>
        public string StationId
        {
            get
            {
                return stationId;
            }

            set
            {
                if (stationId != value)
                {
                    stationId = value;
                    driver.DriverPars.StationID = value;
                    UpdateOkButton();
                }
            }
        }

        public string UserName
        {
            get
            {
                return userName;
            }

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

        public string Password
        {
            get
            {
                return password;
            }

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
        /// The base rule needs station id, user name and password. The key check then only narrows
        /// it. Example: station "12", user "u", password "p" enables OK; with the new API on and an
        /// empty private key, it is disabled again.
        /// </summary>
        private void UpdateOkButton()
        {
            if (string.IsNullOrEmpty(stationId) || string.IsNullOrEmpty(userName) || string.IsNullOrEmpty(password))
            {
                PART_OKButton.IsEnabled = false;
            }
            else
            {
                PART_OKButton.IsEnabled = true;

            }


            // This runs after the first check, so it can only turn OK off, never on.
            if (useNewAPI && (string.IsNullOrEmpty(privateKey) || string.IsNullOrEmpty(publicKey)))
            {
                PART_OKButton.IsEnabled = false;
            }
        }

        /// <summary>
        /// This setter has no change guard and no OK check, so it writes to driver.DriverPars on
        /// every assignment.
        /// </summary>
        public string Preview
        {
            get
            {
                return preview;
            }

            set
            {
                preview = value;
                driver.DriverPars.Preview = value;
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Labels, license state and the input list appear only once the background task finishes.
        /// Until then OK stays disabled.
        /// </summary>
        public WSSourceDetails()
        {
            InitializeComponent();

            // Bindings in the XAML resolve against this control's own properties, including the
            // channel and command properties below.
            DataContext = this;

            PART_OKButton.IsEnabled = false;

            // The label texts must be set before the lookup loads. AvailableAIs has no change
            // notification of its own, so the event is raised by hand after assignment.
            Utilities.AwaitTask(async () =>
            {
                await Translate();
                AnalogInputSAL sal = new AnalogInputSAL();
                AvailableAIs = await sal.GetLookup(0, 0);
                RaisePropertyChanged("AvailableAIs");
            }, 50);
        }

        /// <summary>
        /// Besides setting the label texts, this fetches the stored license code and colours the
        /// license box by whether the code validates.
        /// </summary>
        private async Task Translate()
        {
            PART_FULabel.Text = SytarexDictionary.DriverDef_StationId;

            PART_UserNameLabel.Text = SytarexDictionary.Name;
            PART_UserNameLabel.Text = SytarexDictionary.User;

            PART_PasswordLabel.Text = SytarexDictionary.IFIDef_Password;
            PART_LicenseCodeLabel.Text = SytarexDictionary.SYTAREX_Service_License_LicenseKey;
            PART_LicenseCodeBtn.Content = SytarexDictionary.Activate;
            PART_RainLabel.Text = SytarexDictionary.RainField;

            // The code is fetched first so that the same text is both shown and checked.
            string licenseCode = await DriverActions.GetLicenseCode();
            PART_LicenseCode.Text = licenseCode;
            // A valid code turns the box green and read-only and hides Activate. An invalid one
            // turns it yellow and editable and shows Activate so a new code can be entered.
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

            // The sample-delay label is shown in minutes. SamplesInterval passes its number
            // through unchanged.
            PART_SampleDelayLabel.Text = SytarexDictionary.IODef_VirtualAI_SampleDelay + " [ " + SytarexDictionary.Times_Minutes + " ]";
            PART_UseNewAPI.Content = SytarexDictionary.WS_Metos_UseNewAPI;

            PART_PublicKeyLabel.Text = SytarexDictionary.PublicKey;
            PART_PrivateKeyLabel.Text = SytarexDictionary.PrivateKey;

            PART_OKButton.Content = SytarexDictionary.OK;
            PART_CancelButton.Content = SytarexDictionary.Cancel;
        }

        #endregion

        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Used both for single names and, with an empty name, to make WPF refresh every binding at
        /// once.
        /// </summary>
        public void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

        #region Handlers

        /// <summary>
        /// Cancelled must be set before the window closes, because the caller reads it after
        /// closing.
        /// </summary>
        private void PART_OKButton_Click(object sender, RoutedEventArgs e)
        {
            Cancelled = false;
            // Window.GetWindow returns null when the control is not hosted in a Window, so this
            // handler needs a hosting window.
            Window.GetWindow(this).Close();
        }

        private void PART_CancelButton_Click(object sender, RoutedEventArgs e)
        {
            Cancelled = true;
            Window.GetWindow(this).Close();
        }

        #endregion

        #region IDriverView implementation

        /// <summary>
        /// This starts true and is changed only by the OK and Cancel handlers.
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
        /// The getter returns the driver's own text form of the parameters, so edits reach the
        /// caller only through driver.DriverPars.
        /// </summary>
        public string DriverProp
        {
            get
            {
                return driver.DriverParametersText;
            }

            set
            {
                // A new Driver replaces the old one. Every later setter writes into this instance.
                driver = new Driver(value);

                // Each assignment goes through the property setter. When a parsed value equals the
                // current field (for example both empty), the setter does nothing, which is fine
                // because the new driver already holds that value.
                StationId = driver.DriverPars.StationID;
                UserName = driver.DriverPars.UserName;
                Password = driver.DriverPars.Password;
                Preview = driver.DriverPars.Preview;

                // The keys are assigned before UseNewAPI, so the last UpdateOkButton call sees
                // both keys together with the flag.
                PrivateKey = driver.DriverPars.PrivateKey;
                PublicKey = driver.DriverPars.PublicKey;
                // Because the field starts false, the key boxes are only touched here when the
                // parsed flag is true.
                UseNewAPI = driver.DriverPars.UseNewAPI;
                // Nothing else raises notifications for the field-backed or channel properties, so
                // this one call refreshes every binding after loading.
                RaisePropertyChanged(string.Empty);
            }
        }
        #endregion

        /// <summary>
        /// The typed code is checked first. It is stored through SetLicense only when it validates,
        /// and a message box reports the result either way.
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
                // A rejected code leaves the box editable and Activate visible, so the user can
                // correct the code and try again.
                PART_LicenseCode.Background = Brushes.Yellow;
                PART_LicenseCode.IsReadOnly = false;
                PART_LicenseCodeBtn.Visibility = Visibility.Visible;
                MessageBox.Show(Utils.GetWindow(this), SytarexDictionary.InvalidDriverLicense, SytarexDictionary.WeatherStationDef_Driver, MessageBoxButton.OK, MessageBoxImage.Warning, MessageBoxResult.OK);
            }
        }


        #region "General"



        /// <summary>
        /// Reads and writes driver.DriverPars directly with no change notification. The value is
        /// saved exactly as entered.
        /// </summary>
        public int SamplesInterval 
        { get { return driver.DriverPars.DelayBetweenSamples; } 
          set { driver.DriverPars.DelayBetweenSamples = value; } }



        /// <summary>
        /// Each channel has a pair: ChN goes straight to driver.DriverPars, and ChN_AI holds the
        /// chosen analog input.
        /// </summary>
        public int Ch1 { get { return driver.DriverPars.CH1; } set { driver.DriverPars.CH1 = value; } }
        /// <summary>
        /// Setting the input asks the clear command to recheck CanClearAI1, so the clear button
        /// enables or disables with the value.
        /// </summary>
        public int Ch1_AI { 
            get { return driver.DriverPars.AI_CH1; }
            set { driver.DriverPars.AI_CH1 = value; clearAI1Command.RaiseCanExecuteChanged(); }
        }


        public int Ch2 { get { return driver.DriverPars.CH2; } set { driver.DriverPars.CH2 = value; } }
        public int Ch2_AI
        {
            get { return driver.DriverPars.AI_CH2; }
            set { driver.DriverPars.AI_CH2 = value; clearAI2Command.RaiseCanExecuteChanged(); }
        }

        public int Ch3 { get { return driver.DriverPars.CH3; } set { driver.DriverPars.CH3 = value; } }
        public int Ch3_AI
        {
            get { return driver.DriverPars.AI_CH3; }
            set { driver.DriverPars.AI_CH3 = value; clearAI3Command.RaiseCanExecuteChanged(); }
        }

        public int Ch4 { get { return driver.DriverPars.CH4; } set { driver.DriverPars.CH4 = value; } }
        public int Ch4_AI
        {
            get { return driver.DriverPars.AI_CH4; }
            set { driver.DriverPars.AI_CH4 = value; clearAI4Command.RaiseCanExecuteChanged(); }
        }

        public int Ch5 { get { return driver.DriverPars.CH5; } set { driver.DriverPars.CH5 = value; } }
        public int Ch5_AI
        {
            get { return driver.DriverPars.AI_CH5; }
            set { driver.DriverPars.AI_CH5 = value; clearAI5Command.RaiseCanExecuteChanged(); }
        }

        public int Ch6 { get { return driver.DriverPars.CH6; } set { driver.DriverPars.CH6 = value; } }
        public int Ch6_AI
        {
            get { return driver.DriverPars.AI_CH6; }
            set { driver.DriverPars.AI_CH6 = value; clearAI6Command.RaiseCanExecuteChanged(); }
        }

        public int Ch7 { get { return driver.DriverPars.CH7; } set { driver.DriverPars.CH7 = value; } }
        public int Ch7_AI
        {
            get { return driver.DriverPars.AI_CH7; }
            set { driver.DriverPars.AI_CH7 = value; clearAI7Command.RaiseCanExecuteChanged(); }
        }

        public int Ch8 { get { return driver.DriverPars.CH8; } set { driver.DriverPars.CH8 = value; } }
        public int Ch8_AI
        {
            get { return driver.DriverPars.AI_CH8; }
            set { driver.DriverPars.AI_CH8 = value; clearAI8Command.RaiseCanExecuteChanged(); }
        }

        public int Ch9 { get { return driver.DriverPars.CH9; } set { driver.DriverPars.CH9 = value; } }
        public int Ch9_AI
        {
            get { return driver.DriverPars.AI_CH9; }
            set { driver.DriverPars.AI_CH9 = value; clearAI9Command.RaiseCanExecuteChanged(); }
        }

        /// <summary>
        /// Rain follows the same pair layout as the numbered channels.
        /// </summary>
        public int Rain { get { return driver.DriverPars.Rain; } set { driver.DriverPars.Rain = value; } }
        public int Rain_AI
        {
            get { return driver.DriverPars.AI_Rain; }
            // The null-conditional call lets Rain_AI be set before the ClearRainCommand getter has
            // first created the command.
            set { driver.DriverPars.AI_Rain = value; clearRainCommand?.RaiseCanExecuteChanged(); }
        }


        #endregion

        #region "commands"

        /// <summary>
        /// Has no change notification of its own. The constructor raises the event itself after
        /// filling the list.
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

        #region Clear AI 1

        /// <summary>
        /// Created lazily on the first read of ClearAI1Command. After that, the Ch1_AI setter uses
        /// it to trigger a recheck.
        /// </summary>
        private DelegateCommand clearAI1Command;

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
        /// The Ch1_AI setter refreshes the command's enabled state, but not the binding. The event
        /// raised next updates the view. Example: 7 becomes 0, CanClearAI1 returns false, and the
        /// button disables.
        /// </summary>
        private void ClearAI1(object p)
        {
            Ch1_AI = 0;
            RaisePropertyChanged("Ch1_AI");
        }
        /// <summary>
        /// Clearing is allowed only when an input is set, since 0 is the value ClearAI1 writes.
        /// </summary>
        private bool CanClearAI1(object p)
        {
            if (Ch1_AI != 0)
                return true;
            else
                return false;
        }

        #endregion


        #region Clear AI 2

        /// <summary>
        /// Channels 2 to 9 repeat the channel 1 pattern: a lazy command, a clear that writes 0 and
        /// notifies, and a check that allows clearing only when the value is non-zero.
        /// </summary>
        private DelegateCommand clearAI2Command;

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
        /// <summary>
        /// The setter refreshes the command state, and the event updates the bound view.
        /// </summary>
        private void ClearAI2(object p)
        {
            Ch2_AI = 0;
            RaisePropertyChanged("Ch2_AI");
        }
        private bool CanClearAI2(object p)
        {
            if (Ch2_AI != 0)
                return true;
            else
                return false;
        }
        #endregion

        #region Clear AI 3

        private DelegateCommand clearAI3Command;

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
            else
                return false;
        }
        #endregion

        #region Clear AI 4

        private DelegateCommand clearAI4Command;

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
            else
                return false;
        }
        #endregion

        #region Clear AI 5

        private DelegateCommand clearAI5Command;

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
        /// <summary>
        /// As with the other channels, a value of 0 disables the clear button for channel 5.
        /// </summary>
        private bool CanClearAI5(object p)
        {
            if (Ch5_AI != 0)
                return true;
            else
                return false;
        }
        #endregion


        #region Clear AI 6

        private DelegateCommand clearAI6Command;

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
            else
                return false;
        }
        #endregion


        #region Clear AI 7

        private DelegateCommand clearAI7Command;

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
            else
                return false;
        }
        #endregion

        #region Clear AI 8

        private DelegateCommand clearAI8Command;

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
            else
                return false;
        }
        #endregion

        #region Clear AI 9

        private DelegateCommand clearAI9Command;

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
        /// <summary>
        /// For channel 9, a value of 0 leaves nothing to clear.
        /// </summary>
        private bool CanClearAI9(object p)
        {
            if (Ch9_AI != 0)
                return true;
            else
                return false;
        }
        #endregion

        #region Clear Rain

        /// <summary>
        /// Created lazily like the channel commands.
        /// </summary>
        private DelegateCommand clearRainCommand;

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
        /// Writing 0 also rechecks CanClearRain through the Rain_AI setter. The event then
        /// refreshes the view.
        /// </summary>
        private void ClearRain(object p)
        {
            Rain_AI = 0;
            RaisePropertyChanged("Rain_AI");
        }
        /// <summary>
        /// Allows clearing only when a rain input other than 0 is selected.
        /// </summary>
        private bool CanClearRain(object p)
        {
            if (Rain_AI != 0)
                return true;
            else
                return false;
        }
        #endregion

        #endregion
    }
}
