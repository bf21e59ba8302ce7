/*
 * WPF user control that edits a weather-station driver's parameters. Assigning DriverProp parses
 * parameter text into a new Driver and loads its station ID, ET field, rain field and preview into
 * the bound properties. Each property setter writes its value back into driver.DriverPars, and
 * reading DriverProp returns the driver's parameter text. The OK and Cancel buttons record
 * Cancelled and close the hosting window.
 */
using SYTAREX.Application;
using SYTAREX.External.WeatherStation;
using SYTAREX.Resources;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Waf.Applications;
using System.Windows;
using System.Windows.Controls;

namespace SYTAREX.External.WS.MeteoTech {
  public partial class WSSourceDetails : UserControl, IDriverView, IView, INotifyPropertyChanged {

    #region members

    /// <summary>
    /// Null until DriverProp is assigned, and every property setter writes through it, so
    /// DriverProp must be set before any other property changes.
    /// </summary>
    private Driver driver;

    private string stationId = string.Empty;
    public string StationId {
      get { return stationId; }
      set {
        if (stationId != value) {
          stationId = value;
          driver.DriverPars.StationID = value;
          // OK is enabled only for a non-empty station ID and two positive, different field
          // numbers; for example, with station "A", ET 1 and rain 1 it stays disabled, and
          // changing rain to 2 enables it.
          PART_OKButton.IsEnabled = !string.IsNullOrEmpty(value) && etField > 0 &&
              rainField > 0 && etField != rainField;
        }
      }
    }

    private int etField = 1;
    public int ETField {
      get { return etField; }
      set {
        if (etField != value) {
          etField = value;
          driver.DriverPars.ETField = value;
          PART_OKButton.IsEnabled = !string.IsNullOrEmpty(stationId) && value > 0 &&
              RainField > 0 && rainField != value;
        }
      }
    }

    private int rainField = 1;
    public int RainField {
      get { return rainField; }
      set {
        if (rainField != value) {
          rainField = value;
          driver.DriverPars.RainField = value;
          PART_OKButton.IsEnabled = !string.IsNullOrEmpty(stationId) && value > 0 &&
              ETField > 0 && etField != value;
        }
      }
    }

    private string preview = string.Empty;
    public string Preview {
      get { return preview; }
      set {
        preview = value;
        driver.DriverPars.Preview = value;
      }
    }

    /// <summary>
    /// Starts true, so closing the window without pressing OK reports a cancel.
    /// </summary>
    private bool cancelled = true;
    #endregion members

    public WSSourceDetails() {
      InitializeComponent();
      DataContext = this;
      PART_OKButton.IsEnabled = false;

      Translate();
    }

    private void Translate () {
      PART_FULabel.Text = SytarexDictionary.DriverDef_StationId;
      PART_ETFieldLabel.Text = SytarexDictionary.ETField;
      PART_RainFieldLabel.Text = SytarexDictionary.RainField;
      PART_OKButton.Content = SytarexDictionary.OK;
      PART_CancelButton.Content = SytarexDictionary.Cancel;
    }

    #region weatherdomains
    private void UpdateDomainsList() {

      DomainSAL sal = new DomainSAL();
      sal.GetLookup();
    }
    #endregion weatherdomains

    #region propertychanged
    public event PropertyChangedEventHandler PropertyChanged;

    public void RaisePropertyChanged(string propertyName) {
      if (PropertyChanged != null) {
        PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
      }
    }
    #endregion propertychanged

    private void PART_OKButton_Click(object sender, RoutedEventArgs e) {
      cancelled = false;
      // Cancelled is set before the window closes, so its value is already final when the close
      // happens.
      Window.GetWindow(this).Close();
    }

    private void PART_CancelButton_Click(object sender, RoutedEventArgs e) {
      cancelled = true;
      Window.GetWindow(this).Close();
    }

    #region IDriverView

    public bool Cancelled {
      get { return cancelled; }
      set { cancelled = value; }
    }

    public string DriverProp {
      get {
        return driver.DriverParametersText;
      }

      set {
        driver = new Driver(value);
        StationId = driver.DriverPars.StationID;
        ETField = driver.DriverPars.ETField;
        RainField = driver.DriverPars.RainField;
        Preview = driver.DriverPars.Preview;
        // The property setters raise no PropertyChanged of their own; an empty property name tells
        // WPF bindings that every property changed.
        RaisePropertyChanged(string.Empty);
      }
    }
    #endregion IDriverView

    object IView.DataContext {
      get { return DataContext; }
      set { DataContext = value; }
    }
  }
}
