/*
 * Hosts the settings editor for a uManage weather-station driver: it loads a driver from its
 * parameter text, lets the user edit connection details, the ET series, daily ET mode, sample
 * schedule, sensor and flag lists and the license, and writes each edit straight into the shared
 * driver.DriverPars object. DriverProp must be set before any other property is touched, because
 * almost every setter and getter dereferences driver. The constructor starts background work that
 * translates labels, checks the license, prepares the uManage service and fetches the sensor and
 * flag lookups. The click handlers reuse those lookup tasks. OK and Cancel only set Cancelled and
 * close the host window.
 */
using SYTAREX.Common;
using SYTAREX.External.WeatherStation;
using SYTAREX.External.WS.uManage.uManageService;
using SYTAREX.Resources;
using SYTAREX.Service.Interfaces.DataEntities;
using SYTAREX.UI.Controls;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace SYTAREX.External.WS.uManage
{
    public partial class WSSourceDetails : UserControl, IDriverView, System.Waf.Applications.IView, INotifyPropertyChanged
    {
        /// <summary>
        /// Backing fields for the bound properties. Each public setter mirrors its value into
        /// driver.DriverPars, while DriverProp fills these fields directly from the loaded
        /// parameters.
        /// </summary>
        private string serverAddress = string.Empty;
        private string etSeriesCode = string.Empty;
        private string userName = string.Empty;
        private string password = string.Empty;
        private string preview = string.Empty;
        /// <summary>
        /// Starts true, so closing the window any way other than the OK button leaves the edit
        /// reported as cancelled.
        /// </summary>
        private bool cancelled = true;
	
	    private Driver driver;
        /// <summary>
        /// dailySumET and dailyLastET are always kept as opposites. Only DailyLastET is stored in
        /// DriverPars; the sum mode is derived as its inverse.
        /// </summary>
        private bool dailySumET;
        private bool dailyLastET;

        /// <summary>
        /// Lookup tasks shared between the constructor's background work and the two link click
        /// handlers. Whichever runs first creates a task, and later awaits on the same task reuse
        /// its result instead of querying again.
        /// </summary>
        private Task<List<SensorLookupData>> taskAIs = null;
        private Task<List<SYTAREX.Application.LookupData>> taskFlags = null;
        /// <summary>
        /// Filled once both lookup tasks finish in the constructor; exposed through AvailableAIs
        /// and AvailableFlags.
        /// </summary>
        List<SYTAREX.Service.Interfaces.DataEntities.SensorLookupData> avaiableAIs;
        List<SYTAREX.Application.LookupData> avaiableFlags;

        public string ServerAddress
        {
            get { return serverAddress;}
	        set
	        {
		        // Only a real change writes through, so rebinding the same text does not call
		        // ClearMap again.
		        if (serverAddress != value)
		        {
			        serverAddress = value;
                    driver.DriverPars.ServerAddress = value;
                    // Passes this driver's id to uManageHelper.ClearMap. The same id keys
                    // MapSensorFullNameToId, which the series picker checks before deciding
                    // whether to run PrepareService again with the current connection settings.
                    uManageHelper.ClearMap(driver.DriverPars.DriverId);
                    UpdateOkButton();
                }
	        }
        }

        public string ETSeriesCode
        {
            get { return etSeriesCode; }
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
                    uManageHelper.ClearMap(driver.DriverPars.DriverId);
                    UpdateOkButton();
                }
	        }
        }

        public string Password
        {
            get { return password; }
	        set 
	        {
		        if (password != value)
		        {
			        password = value;
                    driver.DriverPars.Password = value;
                    uManageHelper.ClearMap(driver.DriverPars.DriverId);
                    UpdateOkButton();
                }
	        }
        }

        public bool DailySumET
        {
            get { return dailySumET; }
            set
            {
                if (dailySumET != value)
                {
                    dailySumET = value;
                    // Selecting one mode clears the other. Both names are raised so that two bound
                    // radio buttons stay in step. Example: setting DailySumET true stores
                    // DailyLastET = false in DriverPars.
                    dailyLastET = !value;
                    driver.DriverPars.DailyLastET = !value;
                    RaisePropertyChanged("DailySumET");
                    RaisePropertyChanged("DailyLastET");
                }
            }
        }

        public bool DailyLastET
        {
            get { return dailyLastET; }
            set
            {
                if (dailyLastET != value)
                {
                    dailyLastET = value;
                    dailySumET = !value;
                    driver.DriverPars.DailyLastET = value;
                    RaisePropertyChanged("DailySumET");
                    RaisePropertyChanged("DailyLastET");
                }
            }
        }

        /// <summary>
        /// The OK button depends only on user name and password being non-empty; the server address
        /// is not checked here.
        /// </summary>
        private void UpdateOkButton()
        {
	        if (String.IsNullOrEmpty(userName) || String.IsNullOrEmpty(password))
	        {
		        PART_OKButton.IsEnabled = false;
		        return;
	        }

            PART_OKButton.IsEnabled = true;
        }

        public string Preview
        {
            get { return preview; }
            set
            {
                // Unlike the other connection setters, this one writes unconditionally and neither
                // raises a change notification nor calls ClearMap.
                preview = value;
                driver.DriverPars.Preview = value;
            }
        }


        public WSSourceDetails()
        {
            InitializeComponent();
            // The control is its own binding source, so XAML bindings resolve against the
            // properties declared here.
            DataContext = this;
	        // Kept disabled until DriverProp loads credentials and UpdateOkButton re-evaluates
	        // them.
	        PART_OKButton.IsEnabled = false;

            Utilities.AwaitTask(async () =>
            {
                await Translate();

                SYTAREX.Application.AnalogInputSAL aiSal = new SYTAREX.Application.AnalogInputSAL();
                SYTAREX.Application.ExternalFlagSAL fSal = new SYTAREX.Application.ExternalFlagSAL();
                
                // Both lookups are started before PrepareService is awaited, so they run alongside
                // the service preparation rather than after it.
                taskAIs = aiSal.GetLookup(0);
                taskFlags = fSal.GetLookup(0);

                uManageHelper helper = new uManageHelper();
                // A failure to prepare the service is ignored here. The series picker calls
                // PrepareService again and shows any error it raises.
                try
                {
                    await helper.PrepareService(driver.DriverPars, driver.DriverPars.DriverId);
                }
                catch
                {
                }
                
                avaiableAIs = await taskAIs;
                avaiableFlags = await taskFlags;

                // The lists are assigned to the fields directly, which raise nothing, so the
                // change is announced here by name for the bindings.
                RaisePropertyChanged("AvailableAIs");
                RaisePropertyChanged("AvailableFlags");
                
                // Hiding the busy images goes through the dispatcher so the visibility changes run
                // on the UI thread.
                Dispatcher.Invoke(() =>
                {
                    imgBusy1.Visibility = Visibility.Collapsed;
                    imgBusy2.Visibility = Visibility.Collapsed;
                    imgBusy3.Visibility = Visibility.Collapsed;
                });
            }, 50);

	        // Handlers are attached after the background work is queued. A click that arrives
	        // before that work creates the tasks falls back to starting its own lookups.
	        lblFlags.MouseDown += LblFlags_MouseDown;
	        lblSensors.MouseDown += LblSensors_MouseDown;
        }

        private async void LblSensors_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Creates the lookup only if the constructor's background work has not already done
            // so; otherwise the existing task, finished or pending, is awaited.
            if (taskAIs == null)
            {
                SYTAREX.Application.AnalogInputSAL aiSal = new SYTAREX.Application.AnalogInputSAL();
                taskAIs = aiSal.GetLookup(0);
            }

            if (taskFlags == null)
            {
                SYTAREX.Application.ExternalFlagSAL fSal = new SYTAREX.Application.ExternalFlagSAL();
                taskFlags = fSal.GetLookup(0);
            }

            // The sensor list is edited in the same EditFlags dialog as the flags, given the
            // analog-input lookup and the Sensors collection.
            EditFlags w = new EditFlags();
            w.DriverId = driver.DriverPars.DriverId;
            if (driver.DriverPars.Sensors == null)
            {
                // A null list is replaced by an empty one, so the dialog always receives a
                // collection and the count below never sees null after OK.
                driver.DriverPars.Sensors = new List<uManageItem>();
            }

            // imgBusy3 is shown only while the lookup task is still being awaited; with a
            // completed task it flickers off at once.
            imgBusy3.Visibility = Visibility.Visible;
            w.AvailableAIs = await taskAIs;
            imgBusy3.Visibility = Visibility.Collapsed;
            // The dialog edits a new ObservableCollection built from the list, so cancelling
            // leaves driver.DriverPars.Sensors untouched.
            w.Sensors = new System.Collections.ObjectModel.ObservableCollection<uManageItem>(driver.DriverPars.Sensors);
            w.FlowDirection = this.FlowDirection;
            w.Owner = Utils.GetWindow(this);

            if (w.ShowDialog() == true)
            {
                // Only an OK result copies the edited items back and refreshes the "(n)" counter;
                // for example, three items give "(3)".
                driver.DriverPars.Sensors = w.Sensors.ToList();

                int cnt = 0;
                if (driver.DriverPars.Sensors != null)
                {
                    cnt = driver.DriverPars.Sensors.Count;
                }
                SensorsCount.Text = $"({cnt})";
            }
        }

        private async void LblFlags_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Same lazy-start rule as in the sensor handler: the flag lookup is only created if no
            // task exists yet.
            if (taskFlags == null)
            {
                SYTAREX.Application.ExternalFlagSAL fSal = new SYTAREX.Application.ExternalFlagSAL();
                taskFlags = fSal.GetLookup(0);
            }

	        EditFlags w = new EditFlags();
	        w.DriverId = driver.DriverPars.DriverId;
	        if (driver.DriverPars.Flags == null)
	        {
		        // An empty list stands in for null so the dialog and the count below always have a
		        // collection.
		        driver.DriverPars.Flags = new List<uManageItem>();
	        }

            imgBusy2.Visibility = Visibility.Visible;
	        w.AvailableFlags = await taskFlags;
            imgBusy2.Visibility = Visibility.Collapsed;
            // As with sensors, the dialog works on a copy; DriverPars.Flags changes only when the
            // dialog returns true.
            w.Flags = new System.Collections.ObjectModel.ObservableCollection<uManageItem>(driver.DriverPars.Flags);
            w.FlowDirection = this.FlowDirection;
		    w.Owner = Utils.GetWindow(this);

	        if (w.ShowDialog() == true)
	        {
                driver.DriverPars.Flags = w.Flags.ToList();

                int cnt = 0;
		        if (driver.DriverPars.Flags != null)
		        {
			        cnt = driver.DriverPars.Flags.Count;
		        }
		        FlagsCount.Text = $"({cnt})";
	        }
        }

        /// <summary>
        /// Sets every label and checkbox caption from SytarexDictionary, then checks the stored
        /// license and styles the license box to match. The six sample-time captions share one
        /// text, followed by their number.
        /// </summary>
        private async Task Translate()
        {
	        PART_ServerAddressLabel.Text = SytarexDictionary.ServerAddress;
	        PART_UserNameLabel.Text = SytarexDictionary.User;
	        PART_PasswordLabel.Text = SytarexDictionary.IFIDef_Password;
	        PART_LicenseCodeLabel.Text = SytarexDictionary.SYTAREX_Service_License_LicenseKey;
            PART_LicenseCodeBtn.Content = SytarexDictionary.Activate;
	        PART_SeriesCodeLabel.Text = SytarexDictionary.ETField;
	        PART_ETTypeLabel.Text = SytarexDictionary.ETMethod;
	        PART_DailyLastET.Content = SytarexDictionary.DailyLastET;
	        PART_DailySumET.Content = SytarexDictionary.DailySumET;
	        cbSampleInterval.Content = SytarexDictionary.IODef_AI_SamplesDelay;
            cbSampleTime1.Content = $"{SytarexDictionary.SampleProgramDef_SampleTime} 1";
            cbSampleTime2.Content = $"{SytarexDictionary.SampleProgramDef_SampleTime} 2";
            cbSampleTime3.Content = $"{SytarexDictionary.SampleProgramDef_SampleTime} 3";
            cbSampleTime4.Content = $"{SytarexDictionary.SampleProgramDef_SampleTime} 4";
            cbSampleTime5.Content = $"{SytarexDictionary.SampleProgramDef_SampleTime} 5";
            cbSampleTime6.Content = $"{SytarexDictionary.SampleProgramDef_SampleTime} 6";
            
            PART_OKButton.Content = SytarexDictionary.OK;
	        PART_CancelButton.Content = SytarexDictionary.Cancel;

            lblFlags.LinkText = SytarexDictionary.DomainDef_ExternalFlags;
            lblSensors.LinkText = SytarexDictionary.IODef_Sensors;

            // The stored license code is shown whatever the check result. A valid code turns the
            // box green, locks it and hides Activate; an invalid one turns it yellow, keeps it
            // editable and shows Activate.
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

            // With at least five characters, selects three of them starting five from the end.
            // Example: for a 12-character series code the selection covers characters 7 to 9.
            if (PART_SeriesCode.Text.Length >= 5)
            {
                PART_SeriesCode.Select(PART_SeriesCode.Text.Length - 5, 3);
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raising with an empty name, as DriverProp does, tells WPF bindings that every property
        /// may have changed.
        /// </summary>
        public void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        private void PART_OKButton_Click(object sender, RoutedEventArgs e)
        {
            // Cancelled is set before closing, so the caller reads false once the window is gone.
            Cancelled = false;
            Window.GetWindow(this).Close();
        }

        private void PART_CancelButton_Click(object sender, RoutedEventArgs e)
        {
            Cancelled = true;
            Window.GetWindow(this).Close();
        }

        public bool Cancelled {
            get { return cancelled; }
            set {cancelled = value;}
        }

        /// <summary>
        /// The setter replaces the whole driver from parameter text and reloads every field from
        /// it. The getter returns driver.DriverParametersText, while edits made here go into
        /// driver.DriverPars. Reading it before the setter has run dereferences a null driver.
        /// </summary>
        public string DriverProp
        {
            get { return driver.DriverParametersText; }
            set
            {
                driver = new Driver(value);
                // Fields are set directly rather than through their properties, so loading neither
                // calls ClearMap nor writes the same values back to DriverPars.
                serverAddress = driver.DriverPars.ServerAddress;
                userName = driver.DriverPars.UserName;
                password = driver.DriverPars.Password;
                Preview = driver.DriverPars.Preview;
                dailyLastET = driver.DriverPars.DailyLastET;
                // Only DailyLastET is stored; the sum option is loaded as its inverse.
                dailySumET = !driver.DriverPars.DailyLastET;
                UpdateOkButton();

                if (string.IsNullOrEmpty(driver.DriverPars.ETSeries))
                {
                    etSeriesCode = string.Empty;
                }
                else
                {
                    etSeriesCode = driver.DriverPars.ETSeries;
                }

                // A negative DelayBetweenSamples means interval sampling is off. Going through
                // SampleByInterval also enables or disables the interval editor. Example: a stored
                // 0 counts as on, and SampleByInterval's setter then replaces it with
                // SPD_SampleByIntervalDefault (3600). A stored -1 stays -1 and the editor is
                // disabled.
                SampleInterval = driver.DriverPars.DelayBetweenSamples;
                if (driver.DriverPars.DelayBetweenSamples < 0)
                {
                    SampleByInterval = false;
                }
                else
                {
                    SampleByInterval = true;
                }
                // Each sample time follows the same rule: a value of 0 or more checks its box, a
                // negative value unchecks it and disables its editor. As with the interval, a
                // stored 0 becomes SPD_SampleByTimeDefault once its box is checked.
                SampleTime1 = driver.DriverPars.SampleTime1;
                SampleByTime1 = driver.DriverPars.SampleTime1 >= 0;
                SampleTime2 = driver.DriverPars.SampleTime2;
                SampleByTime2 = driver.DriverPars.SampleTime2 >= 0;
                SampleTime3 = driver.DriverPars.SampleTime3;
                SampleByTime3 = driver.DriverPars.SampleTime3 >= 0;
                SampleTime4 = driver.DriverPars.SampleTime4;
                SampleByTime4 = driver.DriverPars.SampleTime4 >= 0;
                SampleTime5 = driver.DriverPars.SampleTime5;
                SampleByTime5 = driver.DriverPars.SampleTime5 >= 0;
                SampleTime6 = driver.DriverPars.SampleTime6;
                SampleByTime6 = driver.DriverPars.SampleTime6 >= 0;

                // One empty-name notification refreshes all bindings after the bulk load. The
                // series text box then gets its caret placed at the end of its text.
                RaisePropertyChanged(string.Empty);
                PART_SeriesCode.Select(PART_SeriesCode.Text.Length, 0);

                // The link counters show the number of loaded items in parentheses, "(0)" when the
                // list is null.
                int cnt = 0;
		        if (driver.DriverPars.Flags != null)
		        {
			        cnt = driver.DriverPars.Flags.Count;
		        }
		        FlagsCount.Text = $"({cnt})";

                cnt = 0;
                if (driver.DriverPars.Sensors != null)
                {
                    cnt = driver.DriverPars.Sensors.Count;
                }
                SensorsCount.Text = $"({cnt})";
            }
        }

	    private async void PART_LicenseCodeBtn_Click(object sender, RoutedEventArgs e)
        {
            // The code typed in the box is checked first and saved with SetLicense only when the
            // check passes; the box styling mirrors what Translate does for the stored code.
            if (await DriverActions.CheckLicense(PART_LicenseCode.Text))
            {
                await DriverActions.SetLicense(PART_LicenseCode.Text);
                PART_LicenseCode.Background = Brushes.LightGreen;
                PART_LicenseCode.IsReadOnly = true;
                PART_LicenseCodeBtn.Visibility = Visibility.Hidden;
                System.Windows.MessageBox.Show(Utils.GetWindow(this), SytarexDictionary.DriverActivated, SytarexDictionary.WeatherStationDef_Driver, MessageBoxButton.OK, MessageBoxImage.Information);
            }
            else
            {
                PART_LicenseCode.Background = Brushes.Yellow;
                PART_LicenseCode.IsReadOnly = false;
                PART_LicenseCodeBtn.Visibility = Visibility.Visible;
                System.Windows.MessageBox.Show(Utils.GetWindow(this), SytarexDictionary.InvalidDriverLicense, SytarexDictionary.WeatherStationDef_Driver, MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
        }

        /// <summary>
        /// Opens a picker over the uManage sensor names for this driver and stores the chosen name
        /// as the ET series.
        /// </summary>
        private async void PART_SeriesCodeChange_Click(object sender, RoutedEventArgs e)
        {
            uManageHelper helper = new uManageHelper();
            // PrepareService runs only when the shared map is null, empty or has no entry for this
            // driver id, for example after ClearMap was called for this driver id following a
            // connection change.
            if (uManageHelper.MapSensorFullNameToId == null || uManageHelper.MapSensorFullNameToId.Count == 0 || !uManageHelper.MapSensorFullNameToId.ContainsKey(driver.DriverPars.DriverId))
            {
                imgBusy1.Visibility = Visibility.Visible;
                try
                {
                    await helper.PrepareService(driver.DriverPars, driver.DriverPars.DriverId);
                }
                catch (Exception ex)
                {
                    // Unlike the constructor, a preparation error here is shown to the user, and
                    // the picker is not opened.
                    imgBusy1.Visibility = Visibility.Collapsed;
                    System.Windows.MessageBox.Show(Utils.GetWindow(this), ex.Message, SytarexDictionary.Error, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    return;
                }
                imgBusy1.Visibility = Visibility.Collapsed;
            }

            SelectNode w = new SelectNode();
            // The indexer assumes PrepareService left an entry for this driver id in the map.
            w.SetNodes(uManageHelper.MapSensorFullNameToId[driver.DriverPars.DriverId]);
            w.SetNode(ETSeriesCode);
            w.FlowDirection = this.FlowDirection;
            w.Owner = Utils.GetWindow(this);

            if (w.ShowDialog() == true)
            {
                // A null selection leaves the series unchanged. An empty string clears
                // etSeriesCode and is also written to DriverPars.ETSeries.
                if (w.SelectedItem != null)
                {
                    if (string.IsNullOrEmpty(w.SelectedItem))
                    {
                        etSeriesCode = string.Empty;
                    }
                    else
                    {
                        etSeriesCode = w.SelectedItem;
                    }
                    driver.DriverPars.ETSeries = w.SelectedItem;
                }

                // Raised even when nothing was selected; the caret then moves to the end of the
                // series text.
                RaisePropertyChanged("ETSeriesCode");
                PART_SeriesCode.Select(PART_SeriesCode.Text.Length, 0);
            }
        }

        #region Sample pars
        /// <summary>
        /// DriverPars.DelayBetweenSamples doubles as the on/off flag: negative means off. The
        /// getter reports negative values as 0 so the bound editor never shows -1.
        /// </summary>
        public int SampleInterval
        {
            get
            {
                int val = driver.DriverPars.DelayBetweenSamples;
                if (val < 0)
                {
                    return 0;
                }
                
                return val;
            }
            set
            {
                // Setting the value already stored raises no notification.
                if (driver.DriverPars.DelayBetweenSamples != value)
                {
                    driver.DriverPars.DelayBetweenSamples = value;
                    RaisePropertyChanged("SampleInterval");
                }
            }
        }

        public bool SampleByInterval
        {
            get
            {
                int val = driver.DriverPars.DelayBetweenSamples;
                // This getter treats 0 as off, unlike the SampleByTime getters, which treat only
                // negative values as off.
                if (val <= 0)
                {
                    return false;
                }

                return true;
            }
            set
            {
                if (!value)
                {
                    // Turning interval sampling off stores -1 as the off marker and disables the
                    // interval editor.
                    SampleInterval = -1;
                    tsSampleInterval.IsEnabled = false;
                }
                else
                {
                    // Turning it on with no positive value stored substitutes
                    // SPD_SampleByIntervalDefault. Example: with -1 stored, the getter reports 0
                    // and the value becomes 3600.
                    if (SampleInterval <= 0)
                    {
                        SampleInterval = SampleConst.SPD_SampleByIntervalDefault;
                    }
                    tsSampleInterval.IsEnabled = true;
                }
                RaisePropertyChanged("SampleInterval");
                RaisePropertyChanged("SampleByInterval");
            }
        }

        /// <summary>
        /// The getter clamps the negative off marker to 0 for display. The setter writes straight
        /// to DriverPars without a notification; SampleByTime1 raises it instead.
        /// </summary>
        public int SampleTime1
        {
            get
            {
                int val = driver.DriverPars.SampleTime1;
                if (val < 0)
                {
                    return 0;
                }

                return val;
            }
            set
            {
                driver.DriverPars.SampleTime1 = value;
            }
        }

        public bool SampleByTime1
        {
            get
            {
                // Only negative values count as off, so a stored 0 reads as enabled.
                int val = driver.DriverPars.SampleTime1;
                if (val < 0)
                {
                    return false;
                }

                return true;
            }
            set
            {
                if (!value)
                {
                    // Off is stored as -1, which SampleTime1 then reports as 0, and the editor is
                    // disabled.
                    SampleTime1 = -1;
                    tsSampleTime1.IsEnabled = false;
                }
                else
                {
                    tsSampleTime1.IsEnabled = true;
                    // A stored 0 or an off marker is replaced by SPD_SampleByTimeDefault when the
                    // box is checked, so an enabled time never stays at 0 through this path.
                    if (SampleTime1 <= 0)
                    {
                        SampleTime1 = SampleConst.SPD_SampleByTimeDefault;
                    }
                }
                RaisePropertyChanged("SampleTime1");
                RaisePropertyChanged("SampleByTime1");
            }
        }

        /// <summary>
        /// Second sample time; the same clamping and -1 off-marker rules as SampleTime1 apply.
        /// </summary>
        public int SampleTime2
        {
            get
            {
                int val = driver.DriverPars.SampleTime2;
                if (val < 0)
                {
                    return 0;
                }

                return val;
            }
            set
            {
                driver.DriverPars.SampleTime2 = value;
            }
        }

        public bool SampleByTime2
        {
            get
            {
                int val = driver.DriverPars.SampleTime2;
                if (val < 0)
                {
                    return false;
                }

                return true;
            }
            // Same on/off handling as SampleByTime1: -1 when off, SPD_SampleByTimeDefault when
            // switched on with a value of 0 or less.
            set
            {
                if (!value)
                {
                    SampleTime2 = -1;
                    tsSampleTime2.IsEnabled = false;
                }
                else
                {
                    tsSampleTime2.IsEnabled = true;
                    if (SampleTime2 <= 0)
                    {
                        SampleTime2 = SampleConst.SPD_SampleByTimeDefault;
                    }
                }
                RaisePropertyChanged("SampleTime2");
                RaisePropertyChanged("SampleByTime2");
            }
        }

        /// <summary>
        /// Third sample time, handled exactly like the first.
        /// </summary>
        public int SampleTime3
        {
            get
            {
                int val = driver.DriverPars.SampleTime3;
                if (val < 0)
                {
                    return 0;
                }

                return val;
            }
            set
            {
                driver.DriverPars.SampleTime3 = value;
            }
        }

        public bool SampleByTime3
        {
            get
            {
                int val = driver.DriverPars.SampleTime3;
                if (val < 0)
                {
                    return false;
                }

                return true;
            }
            // Unchecking stores -1; checking with a value of 0 or less installs the default.
            set
            {
                if (!value)
                {
                    SampleTime3 = -1;
                    tsSampleTime3.IsEnabled = false;
                }
                else
                {
                    tsSampleTime3.IsEnabled = true;
                    if (SampleTime3 <= 0)
                    {
                        SampleTime3 = SampleConst.SPD_SampleByTimeDefault;
                    }
                }
                RaisePropertyChanged("SampleTime3");
                RaisePropertyChanged("SampleByTime3");
            }
        }

        /// <summary>
        /// Fourth sample time, with the same clamp-to-0 getter and unconditional setter.
        /// </summary>
        public int SampleTime4
        {
            get
            {
                int val = driver.DriverPars.SampleTime4;
                if (val < 0)
                {
                    return 0;
                }

                return val;
            }
            set
            {
                driver.DriverPars.SampleTime4 = value;
            }
        }

        public bool SampleByTime4
        {
            get
            {
                int val = driver.DriverPars.SampleTime4;
                if (val < 0)
                {
                    return false;
                }

                return true;
            }
            // Same toggle rules as the other sample times, driving tsSampleTime4's enabled state.
            set
            {
                if (!value)
                {
                    SampleTime4 = -1;
                    tsSampleTime4.IsEnabled = false;
                }
                else
                {
                    tsSampleTime4.IsEnabled = true;
                    if (SampleTime4 <= 0)
                    {
                        SampleTime4 = SampleConst.SPD_SampleByTimeDefault;
                    }
                }
                RaisePropertyChanged("SampleTime4");
                RaisePropertyChanged("SampleByTime4");
            }
        }

        /// <summary>
        /// Fifth sample time, following the same pattern as the others.
        /// </summary>
        public int SampleTime5
        {
            get
            {
                int val = driver.DriverPars.SampleTime5;
                if (val < 0)
                {
                    return 0;
                }

                return val;
            }
            set
            {
                driver.DriverPars.SampleTime5 = value;
            }
        }

        public bool SampleByTime5
        {
            get
            {
                int val = driver.DriverPars.SampleTime5;
                if (val < 0)
                {
                    return false;
                }

                return true;
            }
            // Same toggle rules, driving tsSampleTime5's enabled state.
            set
            {
                if (!value)
                {
                    SampleTime5 = -1;
                    tsSampleTime5.IsEnabled = false;
                }
                else
                {
                    tsSampleTime5.IsEnabled = true;
                    if (SampleTime5 <= 0)
                    {
                        SampleTime5 = SampleConst.SPD_SampleByTimeDefault;
                    }
                }
                RaisePropertyChanged("SampleTime5");
                RaisePropertyChanged("SampleByTime5");
            }
        }

        /// <summary>
        /// Sixth and last sample time, following the same pattern.
        /// </summary>
        public int SampleTime6
        {
            get
            {
                int val = driver.DriverPars.SampleTime6;
                if (val < 0)
                {
                    return 0;
                }

                return val;
            }
            set
            {
                driver.DriverPars.SampleTime6 = value;
            }
        }

        public bool SampleByTime6
        {
            get
            {
                int val = driver.DriverPars.SampleTime6;
                if (val < 0)
                {
                    return false;
                }

                return true;
            }
            // Same toggle rules, driving tsSampleTime6's enabled state.
            set
            {
                if (!value)
                {
                    SampleTime6 = -1;
                    tsSampleTime6.IsEnabled = false;
                }
                else
                {
                    tsSampleTime6.IsEnabled = true;
                    if (SampleTime6 <= 0)
                    {
                        SampleTime6 = SampleConst.SPD_SampleByTimeDefault;
                    }
                }
                RaisePropertyChanged("SampleTime6");
                RaisePropertyChanged("SampleByTime6");
            }
        }
        #endregion

        #region IView
        /// <summary>
        /// Explicit IView member that forwards to the control's own DataContext, so both point at
        /// the same object.
        /// </summary>
        object System.Waf.Applications.IView.DataContext { get => this.DataContext; set => this.DataContext = value; }
        #endregion

        /// <summary>
        /// Plain accessors over the lookup list. Setting it raises no notification; the constructor
        /// raises the notification after it fills the field.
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

        /// <summary>
        /// Flag lookup list; like AvailableAIs, its setter does not notify bindings.
        /// </summary>
        public List<SYTAREX.Application.LookupData> AvailableFlags
        {
            get
            {
                return avaiableFlags;
            }

            set
            {
                avaiableFlags = value;
            }
        }
    }

    /// <summary>
    /// Fallback values used when interval or time-of-day sampling is switched on while the stored
    /// value is 0 or negative.
    /// </summary>
    public class SampleConst
    {
        public const int SPD_SampleByIntervalDefault = 3600;
        public const int SPD_SampleByTimeDefault = 3600;
    }
}
