/*
 * A WPF user control that lets the user pick either an analog input of a chosen field unit or an
 * analog calculated value, and writes that choice into a Driver's parameters. DriverProp must be
 * set first: it parses the parameter text into a new Driver, and the FUId and AIId setters write
 * into that driver's parameters. Changing the field unit or the source type clears the selection,
 * disables OK and restarts a short timer whose tick loads the matching lookup list and raises
 * AIsList. OK copies the selected names into the parameters and closes the host window with
 * Cancelled false; Cancel leaves Cancelled true.
 */
namespace SYTAREX.External.WS.AI
{
    using SYTAREX.Application;
    using SYTAREX.External.WeatherStation;
    using SYTAREX.UI.Controls;
    using System;
    using System.Waf.Applications;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Threading;
    using SYTAREX.Resources;
    using SYTAREX.Service.Interfaces.DataEntities;
    using System.ComponentModel;

    #region UI_COMPONENT
    /// <summary>
    /// Interaction logic for WSSourceDetails.xaml
    /// </summary>
    public partial class WSSourceDetails : UserControl, IDriverView, INotifyPropertyChanged, IView
    {
        /// <summary>
        /// Stays null until DriverProp is set, so setting FUId or AIId before then throws.
        /// </summary>
        Driver driver;

        // Field Units List & Selected
        private List<LookupData> fusList;

        public List<LookupData> FUsList
        {
            get { return fusList; }
            set { fusList = value; }
        }

        int fuid;
        public int FUId
        {
            get { return this.fuid; }
            // Acts only when the value changes, so assigning the current FUID again neither clears
            // the selection nor reloads the list.
            set {
                if (fuid != value)
                {
                    // restart aisList and clear selected AI
                    fuid = value;
                    driver.DriverPars.FUID = value;

                    PART_OKButton.IsEnabled = false;

                    AIId = 0;

                    StartLoadAIs();
                }
            }
        }

        DispatcherTimer timer;
        /// <summary>
        /// Debounces reloads. Stopping and restarting the timer pushes the 50 ms tick back, so
        /// several changes in a row, such as DriverProp checking a radio button and then setting
        /// FUId, lead to a single load.
        /// </summary>
        private void StartLoadAIs()
        {
            if (timer == null)
            {
                timer = new DispatcherTimer();
                timer.Interval = TimeSpan.FromMilliseconds(50);
                timer.Tick += Timer_Tick;
            }

            timer.Stop();
            timer.Start();
        }
        private async void Timer_Tick(object sender, EventArgs e)
        {
            // The timer is discarded so that the next StartLoadAIs builds a fresh one.
            timer.Stop();
            timer = null;

            // Cleared first, so if neither branch applies (for example, analog input with FUId 0),
            // AIsList is raised as null and the list shows nothing.
            aisList = null;

            if (PART_USE_AI.IsChecked.GetValueOrDefault() && FUId != 0)
            {
                aisList = await new AnalogInputSAL().GetLookup(fuid);
            }
            else if ( PART_USE_CalcAI.IsChecked.GetValueOrDefault() )
            {
                aisList = await new CalcValueSAL().GetLookup(IccEntityType.CalcValueAnalog);
            }

            this.RaisePropertyChanged("AIsList");
        }

        // AIs List & Selected
        List<SensorLookupData> aisList;
        public List<SensorLookupData> AIsList
        {
            get
            {
                return aisList;
            }
        }

        int aiid;
        public int AIId
        {
            get { return this.aiid; }
            // Writes through even when unchanged. OK is enabled only for a nonzero id, so
            // resetting to 0 always disables it.
            set {
                aiid = value;
                driver.DriverPars.AIID = value;
                PART_OKButton.IsEnabled = (value != 0);
            }
        }

        public WSSourceDetails()
        {
            this.InitializeComponent();
            this.DataContext = this;
            PART_OKButton.IsEnabled = false;

            Translate();
        }
        void Translate()
        {
            PART_AI_TYPE.Text = SytarexDictionary.GISDef_EntityType;

            PART_USE_AI.Content = SytarexDictionary.AnalogInput;
            PART_USE_CalcAI.Content = SytarexDictionary.ConditionDef_AnalogCalcValue;

            PART_FULabel.Text = SytarexDictionary.FieldUnit;
            PART_AILabel.Text = SytarexDictionary.CalcValueDef_Element;

            PART_OKButton.Content = SytarexDictionary.OK;
            PART_CancelButton.Content = SytarexDictionary.Cancel;
        }
        /// <summary>
        /// Field units load once the template is applied. FUsList is raised only after the await
        /// completes, so the list is empty until then.
        /// </summary>
        public async override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            fusList = await new FieldUnitSAL().GetLookup();

            this.RaisePropertyChanged("FUsList");

        }

        void UpdateDomainsList()
        {
            new DomainSAL().GetLookup();
        }

        #region INotifyPropertyChanged

        // Methods
        /// <summary>Occurs when a property value changes.</summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>Raises the PropertyChanged event.</summary>
        /// <param name="propertyName">Name of the property.</param>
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
            var aiItem = PART_AI.SelectedItem as SensorLookupData;
            var fuItem = PART_FU.SelectedItem as LookupData;

            // The analog-input branch needs both selections and also records the field unit name,
            // while the calculated-value branch records only the element name. If neither branch
            // matches, the parameters are left as they were, but the window still closes with
            // Cancelled false.
            if (PART_USE_AI.IsChecked.GetValueOrDefault() && aiItem != null && fuItem != null)
            {
                driver.DriverPars.ElementType = IccEntityType.AnalogInput;
                driver.DriverPars.AIName = aiItem.Name;
                driver.DriverPars.FieldUnitName = fuItem.Name;
            }
            else if ( PART_USE_CalcAI.IsChecked.GetValueOrDefault() && aiItem != null  )
            {
                driver.DriverPars.ElementType = IccEntityType.CalcValueAnalog;
                driver.DriverPars.AIName = aiItem.Name;
            }

            cancelled = false;
            Window.GetWindow(this).Close();
        }

        private void PART_CancelButton_Click(object sender, RoutedEventArgs e)
        {
            cancelled = true;
            Window.GetWindow(this).Close();
        }

        bool cancelled = true;
        public bool Cancelled
        {
            get { return cancelled; }
            set { cancelled = value; }
        }

        /// <summary>
        /// The setter replaces the driver and rebuilds the UI state from it.
        /// </summary>
        public string DriverProp
        {
            get
            { return driver.DriverParametersText; }
            set
            {
                driver = new Driver(value);

                // Captured before FUId is assigned, because a changed FUID makes the FUId setter
                // set AIId to 0, which overwrites DriverPars.AIID. For example, with stored FUID 5
                // and AIID 12, FUId = 5 zeroes the AIID and schedules a load, and AIId = 12 then
                // restores it.
                int aiid = driver.DriverPars.AIID;

                // Radiobuttons pattern

                if (driver.DriverPars.ElementType == IccEntityType.CalcValueAnalog)
                {
                    PART_USE_CalcAI.IsChecked = true;
                    PART_FULabel.Visibility = Visibility.Collapsed;
                    PART_FU.Visibility = Visibility.Collapsed;
                    // Started here explicitly because the FUId setter below may not run a load,
                    // for example when the stored FUID equals the current fuid.
                    StartLoadAIs();
                }
                else
                {
                    PART_FULabel.Visibility = Visibility.Visible;
                    PART_FU.Visibility = Visibility.Visible;
                    PART_USE_AI.IsChecked = true;
                }

                FUId = driver.DriverPars.FUID;
                AIId = aiid;
                // An empty property name tells bindings that every property may have changed.
                this.RaisePropertyChanged(string.Empty);
            }
        }
        /// <summary>
        /// Shows the field unit picker only while the analog-input option is checked, then drops
        /// the selection and reloads the list for the new source type.
        /// </summary>
        private void PART_USE_AI_Click(object sender, RoutedEventArgs e)
        {
            if (PART_USE_AI.IsChecked.GetValueOrDefault())
            {
                PART_FULabel.Visibility = Visibility.Visible;
                PART_FU.Visibility = Visibility.Visible;
            }
            else
            {
                PART_FULabel.Visibility = Visibility.Collapsed;
                PART_FU.Visibility = Visibility.Collapsed;
            }
            PART_OKButton.IsEnabled = false;
            AIId = 0;
            StartLoadAIs();
        }

        private void PART_USE_CalcAI_Click(object sender, RoutedEventArgs e)
        {
            // This checks PART_USE_AI rather than the calculated-value button, so the field unit
            // controls follow the analog-input option in both handlers.
            if (PART_USE_AI.IsChecked.GetValueOrDefault())
            {
                PART_FULabel.Visibility = Visibility.Visible;
                PART_FU.Visibility = Visibility.Visible;
            }
            else
            {
                PART_FULabel.Visibility = Visibility.Collapsed;
                PART_FU.Visibility = Visibility.Collapsed;
            }
            PART_OKButton.IsEnabled = false;
            AIId = 0;
            StartLoadAIs();
        }
    }
    #endregion

}
