/*
 * Edits a geographic position in three separate text boxes for latitude, longitude and zoom, with
 * an optional map button and an optional reset button. The map and reset columns open to 32 pixels
 * only when a command is supplied. The command-related properties accept either an ICommand or a
 * one-item List<Binding> from markup, and their change callbacks pass that command or binding on
 * to the inner buttons. Latitude, Longitude and Zoom share one change callback that leads into
 * UpdateText, while InGrid and keyboard focus together decide the border and background. Static
 * helpers format a position as a "lat,  lng,  zoom" string and parse such a string back, sharing
 * one lazily built number format.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Input;
using SYTAREX.Resources;
using System.Collections.Generic;

namespace SYTAREX.UI.Controls
{
    public partial class GISTextBox : UserControl
    {
        #region ShowMapCommand Dependency Property

        public static readonly DependencyProperty ShowMapCommandProperty = DependencyProperty.Register(
            "ShowMapCommand",
            typeof(ICommand),
            typeof(GISTextBox),
            new PropertyMetadata(null, new PropertyChangedCallback(ShowMapCommandChanged))
            );

        public ICommand ShowMapCommand
        {
            get { return (ICommand)GetValue(ShowMapCommandProperty); }
            set { SetValue(ShowMapCommandProperty, value); }
        }

        private static void ShowMapCommandChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            GISTextBox tbox = d as GISTextBox;
            if (tbox == null)
            {
                return;
            }
            // Any value that is not an ICommand, including null, counts as no command: the map
            // column shrinks to zero width and btnMap.Command becomes null.
            ICommand cmd = e.NewValue as ICommand;
            if (cmd != null)
            {
                tbox.colMap.Width = new GridLength(32);
            }
            else
            {
                tbox.colMap.Width = new GridLength(0);
            }
            tbox.btnMap.Command = cmd;
        }

        #endregion

        #region Command Dependency Property

        /// <summary>
        /// Registered as object so the value can be a one-item binding list from markup or an
        /// ICommand set through the CLR wrapper.
        /// </summary>
        public static readonly DependencyProperty CommandProperty = DependencyProperty.Register(
            "Command",
            typeof(object),
            typeof(GISTextBox),
            new PropertyMetadata(null, new PropertyChangedCallback(CommandChanged))
            );

        /// <summary>
        /// The getter uses "as", so it returns null whenever the stored value is a binding list
        /// rather than an ICommand, even though the reset button may then be bound and visible.
        /// </summary>
        public ICommand Command
        {
            get { return GetValue(CommandProperty) as ICommand; }
            set { SetValue(CommandProperty, value); }
        }

        /// <summary>
        /// Shows the reset button and its 32-pixel column only when the list holds exactly one
        /// binding, or the value is an ICommand, which then becomes the button's command; otherwise
        /// the button is collapsed and its binding cleared.
        /// </summary>
        private static void CommandChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            GISTextBox tbox = d as GISTextBox;
            if( tbox == null)
            {
                return;
            }
            // NewValue is tested both ways because the property is typed object; a list with zero
            // or several bindings yields neither a binding nor a command and falls into the hidden
            // branch.
            List<Binding> list = e.NewValue as List<Binding>;
            ICommand command = e.NewValue as ICommand;

            Binding binding = null;
            if (list != null && list.Count == 1)
            {
                binding = list[0];
            }

            if (binding != null || command != null)
            {
                tbox.btnRevertToDefault.Visibility = Visibility.Visible;
                tbox.colReset.Width = new GridLength(32);
            }
            else
            {
                tbox.btnRevertToDefault.Visibility = Visibility.Collapsed;
                tbox.colReset.Width = new GridLength(0);
            }

            if (binding != null)
            {
                tbox.btnRevertToDefault.SetBinding(ImageOnlyButton.CommandProperty, binding);
            }
            else if (command != null)
            {
                tbox.btnRevertToDefault.Command = command;
            }
            else
            {
                // ClearValue removes either a binding or a directly assigned command, so nothing
                // from a previous value stays on the button.
                tbox.btnRevertToDefault.ClearValue(ImageOnlyButton.CommandProperty);
            }
        }
        #endregion

        #region CommandParams Dependency Property

        /// <summary>
        /// As with Command, only a one-item List&lt;Binding&gt; has an effect; any other value,
        /// including a plain object, leaves the reset button's CommandParameter unbound, so a
        /// literal parameter set here never reaches the button.
        /// </summary>
        public static readonly DependencyProperty CommandParamsProperty = DependencyProperty.Register(
            "CommandParams",
            typeof(object),
            typeof(GISTextBox),
            new PropertyMetadata(null, new PropertyChangedCallback(CommandParamsChanged))
            );

        public object CommandParams
        {
            get { return GetValue(CommandParamsProperty); }
            set { SetValue(CommandParamsProperty, value); }
        }

        private static void CommandParamsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            GISTextBox tbox = d as GISTextBox;
            if (tbox == null)
            {
                return;
            }
            List<Binding> list = e.NewValue as List<Binding>;

            Binding binding = null;
            if (list != null && list.Count == 1)
            {
                binding = list[0];
            }
            if (binding != null)
            {
                tbox.btnRevertToDefault.SetBinding(ImageOnlyButton.CommandParameterProperty, binding);
            }
            else
            {
                // ClearBinding removes a binding but not a locally assigned value, unlike the
                // ClearValue call used for the command.
                BindingOperations.ClearBinding(tbox.btnRevertToDefault, ImageOnlyButton.CommandParameterProperty);
            }
        }
        #endregion

        #region CanEdit Dependency Properties
        /// <summary>
        /// Only stored, with a default of true; this code-behind does not react when it changes.
        /// </summary>
        public static readonly DependencyProperty CanEditProperty = DependencyProperty.Register(
                "CanEdit",
                typeof(bool),
                typeof(GISTextBox),
                new UIPropertyMetadata(
                    true));

        public bool CanEdit
        {
            get { return (bool)GetValue(CanEditProperty); }
            set { SetValue(CanEditProperty, value); }
        }
        #endregion

        #region Validation Dependency Properties

        /// <summary>
        /// Holds the validation bindings as supplied; this class stores the list without applying
        /// it anywhere.
        /// </summary>
        public static readonly DependencyProperty ValidationProperty = DependencyProperty.Register(
            "Validation", typeof(List<Binding>), typeof(GISTextBox),
            new UIPropertyMetadata(null)
            );

        public List<Binding> Validation
        {
            get { return (List<Binding>)GetValue(ValidationProperty); }
            set { SetValue(ValidationProperty, value); }
        }

        public static readonly DependencyProperty ValidationPathProperty = DependencyProperty.Register(
            "ValidationPath", typeof(string), typeof(GISTextBox),
            new UIPropertyMetadata(string.Empty, OnValidationPathChanged)
            );

        public string ValidationPath
        {
            get { return (string)GetValue(ValidationPathProperty); }
            set { SetValue(ValidationPathProperty, value); }
        }

        private static void OnValidationPathChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }
        #endregion

        #region Dependency Property Latitude

        /// <summary>
        /// Typed object so a binding can supply any value, but UpdateText reads it only when it
        /// holds a boxed double.
        /// </summary>
        public static readonly DependencyProperty LatitudeProperty =
            DependencyProperty.Register("Latitude", typeof(object), typeof(GISTextBox),
            new UIPropertyMetadata(null, OnLatitudeChanged));


        public object Latitude
        {
            get { return GetValue(LatitudeProperty); }
            set { SetValue(LatitudeProperty, value); }
        }

        private static void OnLatitudeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as GISTextBox).UpdateText();
        }
        #endregion

        #region Dependency Property Longitude

        /// <summary>
        /// Longitude, and Zoom below, reuse OnLatitudeChanged, so a change to any of the three
        /// coordinates runs the same UpdateText pass.
        /// </summary>
        public static readonly DependencyProperty LongitudeProperty =
            DependencyProperty.Register("Longitude", typeof(object), typeof(GISTextBox),
            new UIPropertyMetadata(null, OnLatitudeChanged));


        public object Longitude
        {
            get { return GetValue(LongitudeProperty); }
            set { SetValue(LongitudeProperty, value); }
        }
        #endregion

        #region Dependency Property Zoom

        /// <summary>
        /// An int with a default of 0, which GetGISText formats with the pattern ##0, for example
        /// 12 becomes "12".
        /// </summary>
        public static readonly DependencyProperty ZoomProperty =
            DependencyProperty.Register("Zoom", typeof(int), typeof(GISTextBox),
            new UIPropertyMetadata(0, OnLatitudeChanged));


        public int Zoom
        {
            get { return (int)GetValue(ZoomProperty); }
            set { SetValue(ZoomProperty, value); }
        }
        #endregion

        /// <summary>
        /// Re-entrancy guard checked at the top of UpdateText; while it is true, the method returns
        /// without reading any coordinate.
        /// </summary>
        bool inUpdate = false;
        private void UpdateText()
        {
            if (this.inUpdate)
            {
                return;
            }

            // An "is double" test is used because Latitude is object-typed, so a boxed float,
            // decimal or string skips this branch instead of being converted.
            if (Latitude is double)
            {
                double lat = Convert.ToDouble(Latitude);
            }
            if (Longitude is double)
            {
                double lng = Convert.ToDouble(Longitude);
            }
            int zoom = Zoom;
        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
        }

        #region Dependency Property InGrid

        /// <summary>
        /// Switches between a borderless, transparent look for use inside a grid cell and a framed
        /// white look for standalone use; the callback applies it at once, and OnApplyTemplate
        /// applies it again.
        /// </summary>
        public static readonly DependencyProperty InGridProperty =
            DependencyProperty.Register("InGrid", typeof(bool), typeof(GISTextBox),
            new UIPropertyMetadata(false, OnInGridChanged));


        public bool InGrid
        {
            get { return (bool)GetValue(InGridProperty); }
            set { SetValue(InGridProperty, value); }
        }

        private static void OnInGridChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as GISTextBox).UpdateDisplay();
        }

        private void UpdateDisplay()
        {
            if (this.InGrid)
            {
                this.Focusable = true;
                this.border.BorderThickness = new Thickness(0);
                this.border.Background = Brushes.Transparent;

                // NaN clears any explicit size, so the control takes its size from the layout slot
                // it is placed in.
                this.Height = Double.NaN;
                this.Width = Double.NaN;
            }
            else
            {
                // This branch restores only the border and background; Focusable and the cleared
                // Width and Height stay as the grid branch left them.
                this.border.BorderThickness = new Thickness(1);
                this.border.Background = Brushes.White;
            }
        }
        #endregion


        public GISTextBox()
        {
            InitializeComponent();
            // Forces left-to-right so the three number boxes keep their order even when an
            // ancestor uses right-to-left flow.
            this.FlowDirection = FlowDirection.LeftToRight;
            // The reset button starts hidden; CommandChanged makes it visible once a usable
            // command or binding arrives.
            this.btnRevertToDefault.Visibility = Visibility.Collapsed;

            // Setting the DataContext to the control means that bindings on these boxes without an
            // explicit source resolve against this control's properties.
            this.tbLat.DataContext = this;
            this.tbLng.DataContext = this;
            this.tbZoom.DataContext = this;
        }

        protected override void OnGotFocus(RoutedEventArgs e)
        {
            base.OnGotFocus(e);
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
        }

        /// <summary>
        /// The background stays white while focus is anywhere inside the control; once focus
        /// leaves, it turns transparent only in grid mode, matching UpdateDisplay.
        /// </summary>
        protected override void OnIsKeyboardFocusWithinChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnIsKeyboardFocusWithinChanged(e);
            if (this.IsKeyboardFocusWithin)
            {
                this.border.Background = Brushes.White;
                return;
            }

            if (this.InGrid)
            {
                this.border.Background = Brushes.Transparent;
                return;
            }

            this.border.Background = Brushes.White;
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            this.btnMap.ToolTip = SytarexDictionary.SelectOnMap;
            this.tbLat.ToolTip = SytarexDictionary.Latitude;
            // ShowOnDisabled keeps the localized tooltips visible even when a box is disabled.
            ToolTipService.SetShowOnDisabled(this.tbLat, true);
            this.tbLng.ToolTip = SytarexDictionary.Longitude;
            ToolTipService.SetShowOnDisabled(this.tbLng, true);
            this.tbZoom.ToolTip = SytarexDictionary.Zoom;
            ToolTipService.SetShowOnDisabled(this.tbZoom, true);
            // Applies the InGrid look here as well, because the change callback never runs when
            // InGrid keeps its default of false.
            UpdateDisplay();
        }

        public override string ToString()
        {
            // Returns an empty string instead of the type name.
            return String.Empty;
        }
        /// <summary>
        /// Shared number format, created lazily as en-US with "." as the decimal separator and no
        /// group separator. GetGISText creates it on its first call, and GetGISData parses with
        /// whatever is stored. Before that first call the field is null, so TryParse falls back to
        /// the current culture.
        /// </summary>
        private static System.Globalization.NumberFormatInfo nfi = null;

        /// <summary>
        /// Returns an empty string when either coordinate is null or NaN. For example, latitude
        /// 48.5, longitude 2.25 and zoom 12 format as "48.500000,  2.250000,  12". Each coordinate
        /// shows at least six and at most ten decimals, separated by a comma and two spaces.
        /// </summary>
        private static string GetGISText(double? latitude, double? longitude, int zoom)
        {
            if (latitude == null ||
                longitude == null)
            {
                return String.Empty;
            }
            if (Double.IsNaN(latitude.GetValueOrDefault()) ||
                Double.IsNaN(longitude.GetValueOrDefault()))
            {
                return String.Empty;
            }
            if (nfi == null)
            {
                nfi = new System.Globalization.CultureInfo("en-US", false).NumberFormat;
                nfi.NumberDecimalSeparator = ".";
                nfi.NumberGroupSeparator = String.Empty;
            }
            return String.Format(nfi, "{0:##0.000000####},  {1:##0.000000####},  {2:##0}", latitude, longitude, zoom);
        }

        /// <summary>
        /// Splits on commas and needs at least three parts; any extra parts are ignored.
        /// NumberStyles.Any accepts the leading spaces that GetGISText writes, so its output parses
        /// back. The out values are filled in order and keep what they hold when a later part
        /// fails: "48.5, abc, 3" returns false with latitude 48.5, longitude null and zoom 0.
        /// </summary>
        private static bool GetGISData(string text, out double? latitude, out double? longitude, out int zoom)
        {
            latitude = null;
            longitude = null;
            zoom = 0;
            if( String.IsNullOrEmpty(text))
            {
                return false;
            }

            string[] values = text.Split(new char[] { ',' });
            if (values.Length < 3)
            {
                return false;
            }
            string strLat = values[0];
            string strLng = values[1];
            string strZoom = values[2];

            double lat;
            if (!Double.TryParse(strLat, System.Globalization.NumberStyles.Any, nfi, out lat))
            {
                return false;
            }
            latitude = lat;

            double lng;
            if (!Double.TryParse(strLng, System.Globalization.NumberStyles.Any, nfi, out lng))
            {
                return false;
            }
            longitude = lng;

            int z;
            if (!Int32.TryParse(strZoom, System.Globalization.NumberStyles.Any, nfi, out z))
            {
                return false;
            }
            zoom = z;
            return true;
        }

        /// <summary>
        /// Selecting all text on focus lets typed input replace the whole coordinate; the two
        /// handlers below do the same for longitude and zoom.
        /// </summary>
        private void tbLat_GotFocus(object sender, RoutedEventArgs e)
        {
            this.tbLat.SelectAll();
        }

        private void tbLng_GotFocus(object sender, RoutedEventArgs e)
        {
            this.tbLng.SelectAll();
        }

        private void tbZoom_GotFocus(object sender, RoutedEventArgs e)
        {
            this.tbZoom.SelectAll();
        }
    }
}
