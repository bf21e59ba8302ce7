/*
 * A user control that wraps the NumericValue box with a revert-to-default button and a map button,
 * forwarding bindings written on the outer control to those inner elements. Most of its dependency
 * properties hold a List<Binding>. When the list has exactly one entry, that binding is set on the
 * matching property of NumericValue or btnRevertToDefault; any other value clears that target
 * property. InGrid switches between a bordered standalone look and a borderless look for grid
 * cells. The focus and mouse overrides select the whole text and swap backgrounds as keyboard
 * focus enters or leaves.
 */
using SYTAREX.Application;
using SYTAREX.Common;
using SYTAREX.Domain;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;

namespace SYTAREX.UI.Controls
{
    /// <summary>
    /// Interaction logic for NumericWithDefault.xaml
    /// </summary>
    public partial class NumericWithDefault : UserControl
    {
        /// <summary>
        /// Holds the map button's command; its change handler also sizes the column that holds the
        /// button.
        /// </summary>
        public static readonly DependencyProperty ShowMapCommandProperty =
            DependencyProperty.Register("ShowMapCommand",
            typeof(ICommand),
            typeof(NumericWithDefault),
            new PropertyMetadata(null, ShowMapCommandChanged)
        );

        public ICommand ShowMapCommand
        {
            get { return (ICommand)GetValue(ShowMapCommandProperty); }
            set { SetValue(ShowMapCommandProperty, value); }
        }
        private static void ShowMapCommandChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = d as NumericWithDefault;
            if (control == null)
            {
                return;
            }
            // A non-null command widens colMap to 32 units so btnMap shows; null shrinks the
            // column to 0, hiding the button, and also sets its Command to null.
            var c = e.NewValue as ICommand;
            if (c != null)
            {
                control.colMap.Width = new GridLength(32);
            }
            else
            {
                control.colMap.Width = new GridLength(0);
            }
            control.btnMap.Command = c;
        }



        /// <summary>
        /// Registered as object so it holds either a List&lt;Binding&gt; or an ICommand; the CLR
        /// wrapper returns null when a list of bindings is stored.
        /// </summary>
        public static readonly DependencyProperty CommandProperty =
          DependencyProperty.Register("Command",
          typeof(object),
          typeof(NumericWithDefault),
          new PropertyMetadata(null, CommandChanged)
        );

        /// <summary>
        /// Assigning through this wrapper stores an ICommand, which CommandChanged puts straight on
        /// the button without a binding.
        /// </summary>
        public ICommand Command
        {
            get { return GetValue(CommandProperty) as ICommand; }
            set { SetValue(CommandProperty, value); }
        }
        private static void CommandChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = d as NumericWithDefault;
            if (control == null)
            {
                return;
            }

            var list = e.NewValue as List<Binding>;
            Binding b = null;

            // Only a list holding exactly one binding or a command object is used; anything else
            // hides the revert button and clears its command.
            if (list != null && list.Count == 1)
            {
                b = list[0];
            }

            // For example, a list of two bindings leaves b null and is not an ICommand, so the
            // button collapses and its command is cleared.
            if (b != null || e.NewValue is ICommand)
            {
                control.btnRevertToDefault.Visibility = Visibility.Visible;
            }
            else
            {
                control.btnRevertToDefault.Visibility = Visibility.Collapsed;
            }
            // Without a binding, any earlier command binding on the button is cleared.
            if (b != null)
                control.btnRevertToDefault.SetBinding(ButtonBase.CommandProperty, b);
            else if (e.NewValue is ICommand)
                control.btnRevertToDefault.Command = (ICommand)e.NewValue;
            else
                control.btnRevertToDefault.ClearValue(ButtonBase.CommandProperty);
        }

        /// <summary>
        /// Uses the same one-binding list convention as Command, but it only drives the revert
        /// button's CommandParameter.
        /// </summary>
        public static readonly DependencyProperty CommandParamsProperty =
         DependencyProperty.Register("CommandParams",
         typeof(object),
         typeof(NumericWithDefault),
         new PropertyMetadata(null, CommandParamsChanged)
       );

        public object CommandParams
        {
            get { return GetValue(CommandParamsProperty); }
            set { SetValue(CommandParamsProperty, value); }
        }

        private static void CommandParamsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = d as NumericWithDefault;
            if (control == null)
            {
                return;
            }

            var list = e.NewValue as List<Binding>;
            Binding b = null;

            if (list != null && list.Count == 1)
            {
                b = list[0];
            }
            // Any value other than a one-element List<Binding>, a plain object included, clears
            // the button's CommandParameter.
            if (b != null)
                control.btnRevertToDefault.SetBinding(ButtonBase.CommandParameterProperty, b);
            else
                control.btnRevertToDefault.ClearValue(ButtonBase.CommandParameterProperty);
        }





        /// <summary>
        /// Defaults to true. It is pushed to NumericValue here and again in OnApplyTemplate, so a
        /// value set before the template is applied still reaches the inner box.
        /// </summary>
        public static readonly DependencyProperty CanEditProperty =
        DependencyProperty.Register("CanEdit", typeof(bool), typeof(NumericWithDefault),
        new UIPropertyMetadata(true, OnCanEditChanged));

        public bool CanEdit
        {
            get { return (bool)GetValue(CanEditProperty); }
            set { SetValue(CanEditProperty, value); }
        }
        private static void OnCanEditChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var nwd = d as NumericWithDefault;

            if (nwd.NumericValue != null)
                nwd.NumericValue.CanEdit = nwd.CanEdit;
        }



        /// <summary>
        /// A single binding in the list is forwarded to the inner box's Validation property through
        /// FillBinding.
        /// </summary>
        public static readonly DependencyProperty ValidationProperty =
          DependencyProperty.Register("Validation",
          typeof(List<Binding>),
          typeof(NumericWithDefault),
          new UIPropertyMetadata(null, OnValidationChanged));

        public List<Binding> Validation
        {
            get { return (List<Binding>)GetValue(ValidationProperty); }
            set { SetValue(ValidationProperty, value); }
        }
        private static void OnValidationChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var fw = d as NumericWithDefault;
            var list = e.NewValue as List<Binding>;

            Binding b = null;
            if (list != null && list.Count == 1)
            {
                b = list[0];
            }

            fw.FillBinding(NumericTextBox.ValidationProperty, b);
        }





        /// <summary>
        /// Unlike the list-based properties, this string is copied directly onto
        /// NumericValue.ValidationPath with no binding.
        /// </summary>
        public static readonly DependencyProperty ValidationPathProperty =
    DependencyProperty.Register("ValidationPath", typeof(string), typeof(NumericWithDefault),
    new UIPropertyMetadata(string.Empty, OnValidationPathChanged));

        public string ValidationPath
        {
            get { return (string)GetValue(ValidationPathProperty); }
            set { SetValue(ValidationPathProperty, value); }
        }
        private static void OnValidationPathChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var tb = d as NumericWithDefault;
            var actual = e.NewValue as string;

            tb.NumericValue.ValidationPath = actual;
        }





        /// <summary>
        /// A single binding in the list is forwarded to the inner box's DecimalPlaces property.
        /// </summary>
        public static readonly DependencyProperty DecimalPlacesProperty =
          DependencyProperty.Register("DecimalPlaces",
          typeof(List<Binding>),
          typeof(NumericWithDefault),
          new UIPropertyMetadata(null, OnDecimalPlacesChanged));

        public List<Binding> DecimalPlaces
        {
            get { return (List<Binding>)GetValue(DecimalPlacesProperty); }
            set { SetValue(DecimalPlacesProperty, value); }
        }
        private static void OnDecimalPlacesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var fw = d as NumericWithDefault;
            var list = e.NewValue as List<Binding>;

            Binding b = null;
            if (list != null && list.Count == 1)
            {
                b = list[0];
            }

            fw.FillBinding(NumericTextBox.DecimalPlacesProperty, b);
        }






        /// <summary>
        /// Carries the binding for the number itself; one binding in the list is forwarded to the
        /// inner box's Value property, and anything else clears it.
        /// </summary>
        public static readonly DependencyProperty ValueProperty =
          DependencyProperty.Register("Value",
          typeof(List<Binding>),
          typeof(NumericWithDefault),
          new UIPropertyMetadata(null, OnValueChanged));

        public List<Binding> Value
        {
            get { return (List<Binding>)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }
        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var fw = d as NumericWithDefault;
            var list = e.NewValue as List<Binding>;

            Binding b = null;
            if (list != null && list.Count == 1)
            {
                b = list[0];
            }

            fw.FillBinding(NumericTextBox.ValueProperty, b);
        }


        /// <summary>
        /// Both the list-based handlers share this helper. SetBinding replaces whatever binding the
        /// inner property had before. ClearValue removes the local value or binding, so the inner
        /// property falls back to its own default.
        /// </summary>
        private void FillBinding(DependencyProperty numericProperty, Binding binding)
        {
            if (binding != null)
            {
                if (numericProperty != null)
                {
                    NumericValue.SetBinding(numericProperty, binding);
                }
            }
            else
            {
                if (numericProperty != null)
                    NumericValue.ClearValue(numericProperty);
            }
        }


        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
        }

        public bool InGrid
        {
            get { return (bool)this.GetValue(InGridProperty); }
            set { this.SetValue(InGridProperty, value); }
        }
        /// <summary>
        /// Defaults to false, which gives the standalone bordered look.
        /// </summary>
        public static readonly DependencyProperty InGridProperty =
            DependencyProperty.Register("InGrid", typeof(bool), typeof(NumericWithDefault),
                new UIPropertyMetadata(false, OnInGridChanged));
        private static void OnInGridChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as NumericWithDefault).UpdateDisplay();
        }

        /// <summary>
        /// Grid mode removes the border, makes the backgrounds transparent, sets Width and Height
        /// to NaN so the cell sizes the control, and moves focus into the box. The standalone
        /// branch only restores the one-unit border and white backgrounds; Focusable, the size and
        /// ShowDisableStatus keep their current values.
        /// </summary>
        private void UpdateDisplay()
        {
            if (InGrid)
            {
                this.Focusable = true;
                this.border.BorderThickness = new Thickness(0);
                this.border.Background = Brushes.Transparent;
                this.Height = double.NaN;
                this.Width = double.NaN;
                this.NumericValue.Background = Brushes.Transparent;
                this.NumericValue.ShowDisableStatus = false;
                this.NumericValue.Focus();
            }
            else
            {
                this.border.BorderThickness = new Thickness(1);
                this.border.Background = Brushes.White;
                this.NumericValue.Background = Brushes.White;
            }
        }

        /// <summary>
        /// Left-to-right is forced, so a right-to-left parent does not mirror the digits. The
        /// revert button starts collapsed until Command supplies a command or a single binding.
        /// </summary>
        public NumericWithDefault()
        {
            InitializeComponent();
            this.FlowDirection = System.Windows.FlowDirection.LeftToRight;

            NumericValue.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
            this.btnRevertToDefault.Visibility = Visibility.Collapsed;
        }

        protected override void OnGotFocus(RoutedEventArgs e)
        {
            base.OnGotFocus(e);
            NumericValue.SelectAll();
        }
        /// <summary>
        /// A click anywhere on the control moves focus into the box and selects its text, so typing
        /// replaces the whole value.
        /// </summary>
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            NumericValue.Focus();
            NumericValue.SelectAll();
        }
        /// <summary>
        /// While focus is inside, both backgrounds are white. Once focus leaves, the box turns
        /// transparent, and the border is transparent in grid mode or white otherwise.
        /// </summary>
        protected override void OnIsKeyboardFocusWithinChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnIsKeyboardFocusWithinChanged(e);
            if (this.IsKeyboardFocusWithin)
            {
                this.border.Background = Brushes.White;
                this.NumericValue.Background = Brushes.White;
            }
            else
            {
                if (InGrid)
                {
                    this.border.Background = Brushes.Transparent;
                }
                else
                {
                    this.border.Background = Brushes.White;
                }
                this.NumericValue.Background = Brushes.Transparent;
            }
        }

        /// <summary>
        /// Reapplies CanEdit and the InGrid look after the template is applied, in case their
        /// change handlers ran earlier.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            this.NumericValue.CanEdit = this.CanEdit;

            UpdateDisplay();
        }
        private void NumericValue_GotFocus(object sender, RoutedEventArgs e)
        {
            NumericValue.SelectAll();
        }

        /// <summary>
        /// Returns the text currently shown, or an empty string when there is no inner box.
        /// </summary>
        public override string ToString()
        {
            if (NumericValue != null)
            {
                return NumericValue.Text;
            }
            return string.Empty;
        }
    }

}
