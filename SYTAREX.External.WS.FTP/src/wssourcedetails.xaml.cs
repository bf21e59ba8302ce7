/*
 * Dialog content for editing a weather-station driver's settings: server address, folder, file
 * name, credentials, first data row, date field, sample delay and twelve channel/analog-input
 * pairs. Setting DriverProp builds a Driver from parameter text and copies its values into the
 * bound properties. Every later edit is written straight into driver.DriverPars, and DriverProp's
 * getter returns the driver's parameter text. Because nearly every property reaches through the
 * driver field, DriverProp must be set before bindings write to them. The constructor localizes
 * labels, checks the stored license and loads the analog-input lookup in the background. The OK
 * and Cancel handlers record the outcome in Cancelled and close the hosting window.
 */
using SYTAREX.Application;
using SYTAREX.UI.Controls;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows.Controls;
using WAF = System.Waf.Applications;
using SYTAREX.Service.Interfaces.DataEntities;
using System.Collections.Generic;
using SYTAREX.Resources;
using SYTAREX.Common;
using System.Windows;
using System.Windows.Media;

namespace SYTAREX.External.WS.FTP
{
    /// <summary>
    /// Interaction logic for WSSourceDetails.xaml
    /// </summary>
    public partial class WSSourceDetails : UserControl, WeatherStation.IDriverView, WAF.IView, INotifyPropertyChanged
    {

        /// <summary>
        /// Initial value only; the DriverProp setter replaces it with the address stored in the
        /// driver parameters.
        /// </summary>
        private string serverAddress = "https://live.netsens.it/export/xml_export_1A.php";
        private string folder = "/";
        private string fileName = string.Empty;
        private string userName = string.Empty;
        private string password = string.Empty;
        /// <summary>
        /// These two defaults are replaced on load by the DriverProp setter, which assigns the
        /// fields directly and skips their property setters.
        /// </summary>
        private int firstDataRow = 3;
        private int dateField = 1;
        private string preview = string.Empty;
        /// <summary>
        /// Starts as true, so the dialog counts as cancelled unless the OK handler clears it.
        /// </summary>
        private bool cancelled = true;

        /// <summary>
        /// Null until DriverProp is set; every write-through setter and every Ch property
        /// dereferences it.
        /// </summary>
        private Driver driver;
        /// <summary>
        /// Filled asynchronously from the constructor, so it is null while the lookup is still
        /// loading.
        /// </summary>
        private List<SensorLookupData> avaiableAIs;

        /// <summary>
        /// Created lazily by the matching ClearAINCommand getter. The ChN_AI setters call
        /// RaiseCanExecuteChanged on these fields, so they rely on the command having been read,
        /// normally by the binding, before the value is first assigned.
        /// </summary>
        private WAF.DelegateCommand clearAI1Command;
        private WAF.DelegateCommand clearAI2Command;
        private WAF.DelegateCommand clearAI3Command;
        private WAF.DelegateCommand clearAI4Command;
        private WAF.DelegateCommand clearAI5Command;
        private WAF.DelegateCommand clearAI6Command;
        private WAF.DelegateCommand clearAI7Command;
        private WAF.DelegateCommand clearAI8Command;
        private WAF.DelegateCommand clearAI9Command;
        private WAF.DelegateCommand clearAI10Command;
        private WAF.DelegateCommand clearAI11Command;
        private WAF.DelegateCommand clearAI12Command;

        public string ServerAddress
        {
            get
            {
                return serverAddress;
            }
            set
            {
                // The equality check turns a repeated value into a no-op, so neither the driver
                // nor the OK button is touched.
                if (serverAddress != value)
                {
                    serverAddress = value;
                    // Each change is written straight into the driver parameters, so no separate
                    // save step is needed before the text is read back.
                    driver.DriverPars.ServerAddress = value;
                    // Only server address, user name and password decide the button state, but
                    // every setter re-evaluates it.
                    UpdateOkButton();
                }
            }
        }
        public string Folder
        {
            get
            {
                return folder;
            }
            set
            {
                if (folder != value)
                {
                    folder = value;
                    driver.DriverPars.Folder = value;
                    UpdateOkButton();
                }
            }
        }
        public string FileName
        {
            get
            {
                return fileName;
            }
            set
            {
                if (fileName != value)
                {
                    fileName = value;
                    driver.DriverPars.FileName = value;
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
        /// Unlike the string settings, this value has no emptiness rule, so UpdateOkButton ignores
        /// it; any int is accepted, including zero or negative.
        /// </summary>
        public int FirstDataRow
        {
            get
            {
                return firstDataRow;
            }
            set
            {
                if (firstDataRow != value)
                {
                    firstDataRow = value;
                    driver.DriverPars.FirstDataRow = value;
                    UpdateOkButton();
                }
            }
        }
        public int DateField
        {
            get
            {
                return dateField;
            }
            set
            {
                if (dateField != value)
                {
                    dateField = value;
                    driver.DriverPars.DateField = value;
                    UpdateOkButton();
                }
            }
        }

        /// <summary>
        /// Enables OK only when all three required values are non-empty. For example, a server and
        /// user "a" with an empty password leaves OK disabled. Folder and FileName may be empty.
        /// </summary>
        private void UpdateOkButton()
        {
            if (string.IsNullOrEmpty(serverAddress) || string.IsNullOrEmpty(userName) || string.IsNullOrEmpty(password))
            {
                PART_OKButton.IsEnabled = false;
            }
            else
            {
                PART_OKButton.IsEnabled = true;
            }
        }

        /// <summary>
        /// No equality check and no OK-button update, unlike the other settings.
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

        /// <summary>
        /// Requires the XAML parts to exist, so InitializeComponent must run before anything
        /// touches PART_ controls.
        /// </summary>
        public WSSourceDetails()
        {
            InitializeComponent();
            // The control is its own binding source, which is why it implements
            // INotifyPropertyChanged itself.
            this.DataContext = this;

            // OK stays disabled until a setter finds server, user and password all filled in.
            PART_OKButton.IsEnabled = false;

            // Runs through Utilities.AwaitTask with an argument of 50. Labels are translated
            // before the lookup loads.
            Utilities.AwaitTask(async () =>
            {
                await Translate();
                var sal = new AnalogInputSAL();
                // The lookup is assigned to the backing field, which skips the AvailableAIs
                // setter, so the change notification below is what makes bound lists pick up the
                // new items.
                avaiableAIs = await sal.GetLookup(0, 0);
                RaisePropertyChanged("AvailableAIs");
            }, 50);
        }

        #region Support
        /// <summary>
        /// Mostly synchronous label assignment. The two awaited license calls are what make it
        /// asynchronous, so the license box colour is set only after they finish.
        /// </summary>
        private async Task Translate()
        {
            lblServerURL.Text = SytarexDictionary.ServerAddress;
            lblFolder.Text = SytarexDictionary.DriverDef_Folder;
            lblFileName.Text = SytarexDictionary.DriverDef_FileName;            
            PART_Ch1AILabel.Text = SytarexDictionary.ETField;
            PART_Ch2AILabel.Text = SytarexDictionary.RainField;
            PART_UserNameLabel.Text = SytarexDictionary.User;
            PART_PasswordLabel.Text = SytarexDictionary.IFIDef_Password;
            PART_FirstDataRowLabel.Text = SytarexDictionary.DriverDef_FirstDataRow;
            PART_DateTimeFieldLabel.Text = SytarexDictionary.DriverDef_DateField;
            PART_LicenseCodeLabel.Text = SytarexDictionary.SYTAREX_Service_License_LicenseKey;
            PART_LicenseCodeBtn.Content = SytarexDictionary.Activate; 
            // The stored license code is shown even when it fails validation, so the user can
            // correct it in place.
            string licenseCode = await DriverActions.GetLicenseCode();
            PART_LicenseCode.Text = licenseCode;
            // A valid code turns the box green and read-only and hides the activate button. An
            // invalid one turns it yellow and editable and shows the button. The activate handler
            // repeats this branching.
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

            // Produces the label followed by the minutes unit in brackets, for example "Delay [
            // min ]" if those were the two translated strings.
            PART_SampleDelayLabel.Text = SytarexDictionary.IODef_VirtualAI_SampleDelay + " [ " + SytarexDictionary.Times_Minutes + " ]";
            PART_OKButton.Content = SytarexDictionary.OK;
            PART_CancelButton.Content = SytarexDictionary.Cancel;            
            // Channels 3 to 12 all share the same generic field-number label, while channels 1 and
            // 2 have their own captions.
            PART_Ch3AILabel.Text = SytarexDictionary.DriverDef_FieldNum;
            PART_Ch4AILabel.Text = SytarexDictionary.DriverDef_FieldNum;
            PART_Ch5AILabel.Text = SytarexDictionary.DriverDef_FieldNum;
            PART_Ch6AILabel.Text = SytarexDictionary.DriverDef_FieldNum;
            PART_Ch7AILabel.Text = SytarexDictionary.DriverDef_FieldNum;
            PART_Ch8AILabel.Text = SytarexDictionary.DriverDef_FieldNum;
            PART_Ch9AILabel.Text = SytarexDictionary.DriverDef_FieldNum;
            PART_Ch10AILabel.Text = SytarexDictionary.DriverDef_FieldNum;
            PART_Ch11AILabel.Text = SytarexDictionary.DriverDef_FieldNum;
            PART_Ch12AILabel.Text = SytarexDictionary.DriverDef_FieldNum;
        }
        #endregion

        #region PropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Public so that code outside the setters, such as the constructor's background task and
        /// the clear commands, can raise notifications. An empty name refreshes every binding.
        /// </summary>
        public void RaisePropertyChanged(string propertyName)
        {
            // Does nothing when no binding has subscribed yet.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion

        #region Events
        private void PART_OKButton_Click(object sender, RoutedEventArgs e)
        {
            // Cancelled is set before Close, so it already holds the outcome once the window has
            // closed. Closing the window by any other route leaves Cancelled unchanged, which is
            // true unless OK was pressed earlier.
            Cancelled = false;
            var win = System.Windows.Window.GetWindow(this);
            win.Close();
        }

        /// <summary>
        /// The explicit assignment matters if OK had been pressed earlier and cleared the flag.
        /// </summary>
        private void PART_CancelButton_Click(object sender, RoutedEventArgs e)
        {
            Cancelled = true;
            var win = System.Windows.Window.GetWindow(this);
            win.Close();
        }
        #endregion

        #region Public
        /// <summary>
        /// Read by the host after the window closes to decide whether to keep the edited
        /// parameters.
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
        /// The round trip is: set the parameter text, show the dialog, and if not cancelled read
        /// the text back.
        /// </summary>
        public string DriverProp
        {
            get
            {
                // The text comes from the Driver created by the last set. Nothing is cached here,
                // so reading before any set dereferences a null driver.
                return driver.DriverParametersText;
            }
            set
            {
                // A new Driver replaces the old one, so edits made to the previous driver's
                // parameters are dropped.
                driver = new Driver(value);
                // Going through the setters writes each value back into the same DriverPars it
                // came from. Because of the equality check, a value equal to the current field,
                // such as an empty user name, skips the OK-button update.
                ServerAddress = driver.DriverPars.ServerAddress;
                Folder = driver.DriverPars.Folder;
                FileName = driver.DriverPars.FileName;
                UserName = driver.DriverPars.UserName;
                Password = driver.DriverPars.Password;
                Preview = driver.DriverPars.Preview;                
                // Assigned to the fields directly, so these two neither write back nor re-evaluate
                // the OK button.
                firstDataRow = driver.DriverPars.FirstDataRow;
                dateField = driver.DriverPars.DateField;
                // An empty property name refreshes every binding, so the view shows the loaded values.
                RaisePropertyChanged(string.Empty);
            }
        }

        /// <summary>
        /// async void is required for an event handler. Exceptions from the awaited calls therefore
        /// escape to the dispatcher rather than to a caller.
        /// </summary>
        private async void PART_LicenseCodeBtn_Click(object sender, RoutedEventArgs e)
        {
            // The typed code is validated first and saved only if it passes. A failed check leaves
            // the stored license untouched.
            if (await DriverActions.CheckLicense(PART_LicenseCode.Text))
            {
                // The box is locked only after the save completes, so a save that throws leaves it
                // editable.
                await DriverActions.SetLicense(PART_LicenseCode.Text);
                PART_LicenseCode.Background = Brushes.LightGreen;
                PART_LicenseCode.IsReadOnly = true;
                PART_LicenseCodeBtn.Visibility = Visibility.Hidden;

                MessageBox.Show(
                    Utils.GetWindow(this),
                    SytarexDictionary.DriverActivated,
                    SytarexDictionary.WeatherStationDef_Driver,
                    MessageBoxButton.OK,
                    MessageBoxImage.Information,
                    MessageBoxResult.OK);
            }
            else
            {
                PART_LicenseCode.Background = Brushes.Yellow;
                PART_LicenseCode.IsReadOnly = false;
                PART_LicenseCodeBtn.Visibility = Visibility.Visible;
                MessageBox.Show(
                    Utils.GetWindow(this),
                    SytarexDictionary.InvalidDriverLicense,
                    SytarexDictionary.WeatherStationDef_Driver,
                    MessageBoxButton.OK,
                    MessageBoxImage.Warning,
                    MessageBoxResult.OK);
            }
        }
        #endregion

        #region VirtualAI management
        /// <summary>
        /// The unit is minutes, per the label set in Translate. Like the Ch properties, it has no
        /// backing field and raises no notification of its own.
        /// </summary>
        public int SamplesInterval
        {
            get { return driver.DriverPars.DelayBetweenSamples; }
            set { driver.DriverPars.DelayBetweenSamples = value; }
        }

        /// <summary>
        /// Channel values are kept only in the driver parameters. The view learns of them through
        /// the empty-name refresh that DriverProp raises.
        /// </summary>
        public int Ch1
        {
            get { return driver.DriverPars.CH1; }
            set { driver.DriverPars.CH1 = value; }
        }

        /// <summary>
        /// Zero is the cleared state tested by CanClearAI1. Any non-zero value enables the clear
        /// command.
        /// </summary>
        public int Ch1_AI
        {
            get { return driver.DriverPars.AI_CH1; }
            // Re-queries the command so the clear button follows the new value. This setter raises
            // no PropertyChanged itself.
            set { driver.DriverPars.AI_CH1 = value; clearAI1Command.RaiseCanExecuteChanged(); }
        }

        public int Ch2
        {
            get { return driver.DriverPars.CH2; }
            set { driver.DriverPars.CH2 = value; }
        }

        public int Ch2_AI
        {
            get { return driver.DriverPars.AI_CH2; }
            set { driver.DriverPars.AI_CH2 = value; clearAI2Command.RaiseCanExecuteChanged(); }
        }

        public int Ch3
        {
            get { return driver.DriverPars.CH3; }
            set { driver.DriverPars.CH3 = value; }
        }

        public int Ch3_AI
        {
            get { return driver.DriverPars.AI_CH3; }
            set { driver.DriverPars.AI_CH3 = value; clearAI3Command.RaiseCanExecuteChanged(); }
        }

        public int Ch4
        {
            get { return driver.DriverPars.CH4; }
            set { driver.DriverPars.CH4 = value; }
        }

        public int Ch4_AI
        {
            get { return driver.DriverPars.AI_CH4; }
            set { driver.DriverPars.AI_CH4 = value; clearAI4Command.RaiseCanExecuteChanged(); }
        }
        /// <summary>
        /// Channels 5 to 12 repeat the Ch1 pattern: a field value plus an analog-input value, each
        /// stored in the matching DriverPars member.
        /// </summary>
        public int Ch5
        {
            get { return driver.DriverPars.CH5; }
            set { driver.DriverPars.CH5 = value; }
        }

        public int Ch5_AI
        {
            get { return driver.DriverPars.AI_CH5; }
            set { driver.DriverPars.AI_CH5 = value; clearAI5Command.RaiseCanExecuteChanged(); }
        }

        public int Ch6
        {
            get { return driver.DriverPars.CH6; }
            set { driver.DriverPars.CH6 = value; }
        }

        public int Ch6_AI
        {
            get { return driver.DriverPars.AI_CH6; }
            set { driver.DriverPars.AI_CH6 = value; clearAI6Command.RaiseCanExecuteChanged(); }
        }
        public int Ch7
        {
            get { return driver.DriverPars.CH7; }
            set { driver.DriverPars.CH7 = value; }
        }

        public int Ch7_AI
        {
            get { return driver.DriverPars.AI_CH7; }
            set { driver.DriverPars.AI_CH7 = value; clearAI7Command.RaiseCanExecuteChanged(); }
        }

        public int Ch8
        {
            get { return driver.DriverPars.CH8; }
            set { driver.DriverPars.CH8 = value; }
        }

        public int Ch8_AI
        {
            get { return driver.DriverPars.AI_CH8; }
            set { driver.DriverPars.AI_CH8 = value; clearAI8Command.RaiseCanExecuteChanged(); }
        }
        public int Ch9
        {
            get { return driver.DriverPars.CH9; }
            set { driver.DriverPars.CH9 = value; }
        }

        public int Ch9_AI
        {
            get { return driver.DriverPars.AI_CH9; }
            set { driver.DriverPars.AI_CH9 = value; clearAI9Command.RaiseCanExecuteChanged(); }
        }
        public int Ch10
        {
            get { return driver.DriverPars.CH10; }
            set { driver.DriverPars.CH10 = value; }
        }

        public int Ch10_AI
        {
            get { return driver.DriverPars.AI_CH10; }
            set { driver.DriverPars.AI_CH10 = value; clearAI10Command.RaiseCanExecuteChanged(); }
        }

        public int Ch11
        {
            get { return driver.DriverPars.CH11; }
            set { driver.DriverPars.CH11 = value; }
        }

        public int Ch11_AI
        {
            get { return driver.DriverPars.AI_CH11; }
            set { driver.DriverPars.AI_CH11 = value; clearAI11Command.RaiseCanExecuteChanged(); }
        }
        public int Ch12
        {
            get { return driver.DriverPars.CH12; }
            set { driver.DriverPars.CH12 = value; }
        }

        public int Ch12_AI
        {
            get { return driver.DriverPars.AI_CH12; }
            set { driver.DriverPars.AI_CH12 = value; clearAI12Command.RaiseCanExecuteChanged(); }
        }

        /// <summary>
        /// The setter replaces the list without notifying, unlike the constructor's load, which
        /// raises AvailableAIs explicitly.
        /// </summary>
        public List<SensorLookupData> AvailableAIs
        {
            get { return avaiableAIs; }
            set { avaiableAIs = value; }
        }

        /// <summary>
        /// Built on first read and then reused. The ChN_AI setters refresh this same instance's
        /// CanExecute state.
        /// </summary>
        public WAF.DelegateCommand ClearAI1Command
        {
            get
            {
                if (clearAI1Command == null)
                {
                    clearAI1Command = new WAF.DelegateCommand(ClearAI1, CanClearAI1);
                }

                return clearAI1Command;
            }
        }

        /// <summary>
        /// Assigning through Ch1_AI updates the driver and disables the command. The explicit
        /// notification is needed because the setter does not tell the view the value changed.
        /// </summary>
        private void ClearAI1(object p)
        {
            Ch1_AI = 0;
            RaisePropertyChanged("Ch1_AI");
            return;
        }

        /// <summary>
        /// Returns true only for a non-zero input, so the clear button is disabled when nothing is
        /// selected.
        /// </summary>
        private bool CanClearAI1(object p)
        {
            if (Ch1_AI != 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// The same lazy pattern is repeated for channels 2 to 12. Each command is bound only to
        /// its own channel's property.
        /// </summary>
        public WAF.DelegateCommand ClearAI2Command
        {
            get
            {
                if (clearAI2Command == null)
                {
                    clearAI2Command = new WAF.DelegateCommand(ClearAI2, CanClearAI2);
                }

                return clearAI2Command;
            }
        }

        private void ClearAI2(object p)
        {
            Ch2_AI = 0;
            RaisePropertyChanged("Ch2_AI");
            return;
        }

        private bool CanClearAI2(object p)
        {
            if (Ch2_AI != 0)
            {
                return true;
            }
            return false;
        }

        public WAF.DelegateCommand ClearAI3Command
        {
            get
            {
                if (clearAI3Command == null)
                {
                    clearAI3Command = new WAF.DelegateCommand(ClearAI3, CanClearAI3);
                }

                return clearAI3Command;
            }
        }

        /// <summary>
        /// The channel is cleared to zero through the property, then the view is notified.
        /// Reversing the two steps would refresh the view with the old value.
        /// </summary>
        private void ClearAI3(object p)
        {
            Ch3_AI = 0;
            RaisePropertyChanged("Ch3_AI");
            return;
        }

        private bool CanClearAI3(object p)
        {
            if (Ch3_AI != 0)
            {
                return true;
            }
            return false;
        }

        public WAF.DelegateCommand ClearAI4Command
        {
            get
            {
                if (clearAI4Command == null)
                {
                    clearAI4Command = new WAF.DelegateCommand(ClearAI4, CanClearAI4);
                }

                return clearAI4Command;
            }
        }

        private void ClearAI4(object p)
        {
            Ch4_AI = 0;
            RaisePropertyChanged("Ch4_AI");
            return;
        }

        /// <summary>
        /// The parameter p is ignored by every CanClear method; only the channel's current value
        /// matters.
        /// </summary>
        private bool CanClearAI4(object p)
        {
            if (Ch4_AI != 0)
            {
                return true;
            }
            return false;
        }

        public WAF.DelegateCommand ClearAI5Command
        {
            get
            {
                if (clearAI5Command == null)
                {
                    clearAI5Command = new WAF.DelegateCommand(ClearAI5, CanClearAI5);
                }

                return clearAI5Command;
            }
        }

        private void ClearAI5(object p)
        {
            Ch5_AI = 0;
            RaisePropertyChanged("Ch5_AI");
            return;
        }

        private bool CanClearAI5(object p)
        {
            if (Ch5_AI != 0)
            {
                return true;
            }
            return false;
        }

        public WAF.DelegateCommand ClearAI6Command
        {
            get
            {
                if (clearAI6Command == null)
                {
                    clearAI6Command = new WAF.DelegateCommand(ClearAI6, CanClearAI6);
                }

                return clearAI6Command;
            }
        }

        private void ClearAI6(object p)
        {
            Ch6_AI = 0;
            RaisePropertyChanged("Ch6_AI");
            return;
        }

        private bool CanClearAI6(object p)
        {
            if (Ch6_AI != 0)
            {
                return true;
            }
            return false;
        }

        public WAF.DelegateCommand ClearAI7Command
        {
            get
            {
                if (clearAI7Command == null)
                {
                    clearAI7Command = new WAF.DelegateCommand(ClearAI7, CanClearAI7);
                }

                return clearAI7Command;
            }
        }

        private void ClearAI7(object p)
        {
            Ch7_AI = 0;
            RaisePropertyChanged("Ch7_AI");
            return;
        }

        private bool CanClearAI7(object p)
        {
            if (Ch7_AI != 0)
            {
                return true;
            }
            return false;
        }

        public WAF.DelegateCommand ClearAI8Command
        {
            get
            {
                if (clearAI8Command == null)
                {
                    clearAI8Command = new WAF.DelegateCommand(ClearAI8, CanClearAI8);
                }

                return clearAI8Command;
            }
        }

        private void ClearAI8(object p)
        {
            Ch8_AI = 0;
            RaisePropertyChanged("Ch8_AI");
            return;
        }

        private bool CanClearAI8(object p)
        {
            if (Ch8_AI != 0)
            {
                return true;
            }
            return false;
        }

        public WAF.DelegateCommand ClearAI9Command
        {
            get
            {
                if (clearAI9Command == null)
                {
                    clearAI9Command = new WAF.DelegateCommand(ClearAI9, CanClearAI9);
                }

                return clearAI9Command;
            }
        }

        /// <summary>
        /// As with the other channels, clearing an already-zero value still raises the
        /// notification, although CanClearAI9 normally keeps the button disabled then.
        /// </summary>
        private void ClearAI9(object p)
        {
            Ch9_AI = 0;
            RaisePropertyChanged("Ch9_AI");
            return;
        }

        private bool CanClearAI9(object p)
        {
            if (Ch9_AI != 0)
            {
                return true;
            }
            return false;
        }

        public WAF.DelegateCommand ClearAI10Command
        {
            get
            {
                if (clearAI10Command == null)
                {
                    clearAI10Command = new WAF.DelegateCommand(ClearAI10, CanClearAI10);
                }

                return clearAI10Command;
            }
        }

        private void ClearAI10(object p)
        {
            Ch10_AI = 0;
            RaisePropertyChanged("Ch10_AI");
            return;
        }

        private bool CanClearAI10(object p)
        {
            if (Ch10_AI != 0)
            {
                return true;
            }
            return false;
        }

        public WAF.DelegateCommand ClearAI11Command
        {
            get
            {
                if (clearAI11Command == null)
                {
                    clearAI11Command = new WAF.DelegateCommand(ClearAI11, CanClearAI11);
                }

                return clearAI11Command;
            }
        }

        private void ClearAI11(object p)
        {
            Ch11_AI = 0;
            RaisePropertyChanged("Ch11_AI");
            return;
        }

        private bool CanClearAI11(object p)
        {
            if (Ch11_AI != 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// This is the last of the twelve channel commands and follows the same create-once rule as
        /// ClearAI1Command.
        /// </summary>
        public WAF.DelegateCommand ClearAI12Command
        {
            get
            {
                if (clearAI12Command == null)
                {
                    clearAI12Command = new WAF.DelegateCommand(ClearAI12, CanClearAI12);
                }

                return clearAI12Command;
            }
        }

        /// <summary>
        /// After this runs, CanClearAI12 returns false because Ch12_AI is now zero.
        /// </summary>
        private void ClearAI12(object p)
        {
            Ch12_AI = 0;
            RaisePropertyChanged("Ch12_AI");
            return;
        }

        /// <summary>
        /// Reads through Ch12_AI into the driver parameters, so it needs DriverProp to have been
        /// set.
        /// </summary>
        private bool CanClearAI12(object p)
        {
            if (Ch12_AI != 0)
            {
                return true;
            }
            return false;
        }
        #endregion
    }
}
