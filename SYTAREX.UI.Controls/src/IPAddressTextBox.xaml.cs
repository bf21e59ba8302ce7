/*
 * Edits an IPv4 address as four spinners and keeps it packed in a uint Value, with the first
 * spinner as the most significant byte. Changes run both ways: a new Value is split into the
 * spinners, and any spinner change rebuilds Value from all four. Bindings arrive as one-item
 * List<Binding> values: ValueBinding binds Value itself, and Validation is bound onto each
 * spinner's Validation property. CanEdit is copied to all four spinners, and ValidationPath is
 * passed on to a ValidationHelper.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Controls;
using SYTAREX.UI.Controls.Validation;

namespace SYTAREX.UI.Controls
{
    public partial class IPAddressTextBox : UserControl
    {
        #region Validation Dependency Properties

        /// <summary>
        /// Receives the ValidationPath string each time that property changes, through its Path
        /// property.
        /// </summary>
        private ValidationHelper validationHelper;

        /// <summary>
        /// Marked Inherits, so the list also flows down to descendants as an inherited value; only
        /// a list of exactly one binding is forwarded to the spinners.
        /// </summary>
        public static readonly DependencyProperty ValidationProperty = DependencyProperty.Register(
            "Validation", typeof(List<Binding>), typeof(IPAddressTextBox),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits,
            ValidationPropertyChanged)
            );

        public List<Binding> Validation
        {
            get { return (List<Binding>)GetValue(ValidationProperty); }
            set { SetValue(ValidationProperty, value); }
        }

        private static void ValidationPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            IPAddressTextBox tbox = sender as IPAddressTextBox;

            // A null list, an empty list or a list with several bindings leaves bind null, which
            // clears the spinners' validation instead of binding it.
            List<Binding> list = e.NewValue as List<Binding>;

            Binding bind = null;
            if (list != null && list.Count == 1)
            {
                bind = list[0];
            }
            tbox.FillBinding(Spinner.ValidationProperty, bind);
        }

        /// <summary>
        /// Applies the same binding to the given property on all four spinners, or clears that
        /// property on each spinner when binding is null; a null property makes the call do
        /// nothing.
        /// </summary>
        private void FillBinding(DependencyProperty numericProperty, Binding binding)
        {
            if (binding != null)
            {
                if (numericProperty != null)
                {
                    this.spn1.SetBinding(numericProperty, binding);
                    this.spn2.SetBinding(numericProperty, binding);
                    this.spn3.SetBinding(numericProperty, binding);
                    this.spn4.SetBinding(numericProperty, binding);
                }
            }
            else
            {
                if (numericProperty != null)
                {
                    this.spn1.ClearValue(numericProperty);
                    this.spn2.ClearValue(numericProperty);
                    this.spn3.ClearValue(numericProperty);
                    this.spn4.ClearValue(numericProperty);
                }
            }
        }

        public static readonly DependencyProperty ValidationPathProperty = DependencyProperty.Register(
            "ValidationPath", typeof(string), typeof(IPAddressTextBox),
            new UIPropertyMetadata(null, ValidationPathPropertyChanged));

        public string ValidationPath
        {
            get { return (string)GetValue(ValidationPathProperty); }
            set { SetValue(ValidationPathProperty, value); }
        }

        private static void ValidationPathPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            IPAddressTextBox tbox = sender as IPAddressTextBox;
            if (tbox != null)
            {
                string path = e.NewValue as string;
                tbox.validationHelper.Path = path;
            }
        }
        #endregion

        #region Value Dependency Properties
        /// <summary>
        /// The default is a boxed (uint)0, that is 0.0.0.0. BindsTwoWayByDefault makes a binding on
        /// Value write spinner edits back to its source without Mode being set.
        /// </summary>
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
                "Value",
                typeof(uint?),
                typeof(IPAddressTextBox),
                new FrameworkPropertyMetadata(
                    (uint)0,
                    FrameworkPropertyMetadataOptions.AffectsMeasure |
                    FrameworkPropertyMetadataOptions.Inherits |
                    FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                    OnValuePropertyChanged)
                );

        public uint? Value
        {
            get
            {
                return (uint?)GetValue(ValueProperty);
            }
            set
            {
                // SetValue runs only when the number differs, so writing back the value already
                // held does not raise OnValuePropertyChanged and push it into the spinners again.
                uint? val = (uint?)GetValue(ValueProperty);
                if (val != value)
                {
                    SetValue(ValueProperty, value);
                }
            }
        }

        private static void OnValuePropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            IPAddressTextBox ipctrl = sender as IPAddressTextBox;
            // Convert.ToUInt32 turns a null Value into 0. Each octet is then masked and shifted
            // down, for example 0x0A000102 gives 10, 0, 1 and 2.
            uint val = Convert.ToUInt32(e.NewValue);
            ipctrl.spn1.Value = (val & 0xFF000000) >> 24;
            ipctrl.spn2.Value = (val & 0x00FF0000) >> 16;
            ipctrl.spn3.Value = (val & 0x0000FF00) >> 8;
            ipctrl.spn4.Value = val & 0x000000FF;
        }

        /// <summary>
        /// Lets markup hand in a binding for Value as a one-item list, which the callback below
        /// applies to Value.
        /// </summary>
        public static readonly DependencyProperty ValueBindingProperty = DependencyProperty.Register(
            "ValueBinding",
            typeof(List<Binding>),
            typeof(IPAddressTextBox),
            new FrameworkPropertyMetadata(null,
                                          FrameworkPropertyMetadataOptions.AffectsMeasure |
                                          FrameworkPropertyMetadataOptions.Inherits |
                                          FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                                          OnValueBindingPropertyChanged));

        /// <summary>
        /// Binds Value to the single binding in the list; with any other list, the binding on Value
        /// is cleared.
        /// </summary>
        private static void OnValueBindingPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            IPAddressTextBox tbox = d as IPAddressTextBox;

            List<Binding> list = e.NewValue as List<Binding>;
            Binding bind = null;
            if (list != null && list.Count == 1)
            {
                bind = list[0];
            }
            if (bind != null)
            {
                tbox.SetBinding(IPAddressTextBox.ValueProperty, bind);
            }
            else
            {
                // Removing the binding from Value means later spinner edits are no longer written
                // to the former source.
                BindingOperations.ClearBinding(tbox, IPAddressTextBox.ValueProperty);
            }
        }
        #endregion

        #region CanEdit Dependency Properties
        public static readonly DependencyProperty CanEditProperty = DependencyProperty.Register(
               "CanEdit",
               typeof(bool),
               typeof(IPAddressTextBox),
               new UIPropertyMetadata(
                   true,
                   OnCanEditChanged));

        public bool CanEdit
        {
            get { return (bool)GetValue(CanEditProperty); }
            set { SetValue(CanEditProperty, value); }
        }

        /// <summary>
        /// Reads the current CanEdit and pushes it to each spinner, so the four fields change their
        /// editability together.
        /// </summary>
        private static void OnCanEditChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            IPAddressTextBox tbox = d as IPAddressTextBox;
            tbox.spn1.CanEdit = tbox.CanEdit;
            tbox.spn2.CanEdit = tbox.CanEdit;
            tbox.spn3.CanEdit = tbox.CanEdit;
            tbox.spn4.CanEdit = tbox.CanEdit;
        }
        #endregion

        public IPAddressTextBox()
        {
            InitializeComponent();
            // An explicit black foreground and left-to-right flow keep the octets in reading order
            // whatever the inherited settings are.
            this.Foreground = Brushes.Black;
            this.FlowDirection = FlowDirection.LeftToRight;
        }

        /// <summary>
        /// Rebuilds the address from all four spinners, placing them in bytes 24, 16, 8 and 0; an
        /// empty (null) spinner contributes 0. For example, 192, empty, 1 and 5 give 0xC0000105.
        /// </summary>
        private void UpdateValueFromDisplay()
        {
            uint val = 0;
            if (this.spn1.Value != null)
            {
                uint v = (uint)this.spn1.Value.Value;
                val = val | (v << 24);
            }
            if (this.spn2.Value != null)
            {
                uint v = (uint)this.spn2.Value.Value;
                val = val | (v << 16);
            }
            if (this.spn3.Value != null)
            {
                uint v = (uint)this.spn3.Value.Value;
                val = val | (v << 8);
            }
            if (this.spn4.Value != null)
            {
                uint v = (uint)this.spn4.Value.Value;
                val = val | v;
            }

            this.Value = val;
        }

        /// <summary>
        /// Each of the four handlers rebuilds the whole value, since a change in one octet changes
        /// the packed number.
        /// </summary>
        private void spn4_ValueChanged(object sender, EventArgs e)
        {
            UpdateValueFromDisplay();
        }

        private void spn3_ValueChanged(object sender, EventArgs e)
        {
            UpdateValueFromDisplay();
        }

        private void spn2_ValueChanged(object sender, EventArgs e)
        {
            UpdateValueFromDisplay();
        }

        private void spn1_ValueChanged(object sender, EventArgs e)
        {
            UpdateValueFromDisplay();
        }
    }
}
