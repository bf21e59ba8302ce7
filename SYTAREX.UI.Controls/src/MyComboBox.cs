/*
 * Implements a drop-down whose popup hosts a control created from DropDownElementType. The header
 * text is bound to that control's DisplayValue. OnApplyTemplate finds the template parts, and
 * Loaded builds the popup content, applies validation and hooks the window so a click elsewhere
 * closes the drop-down. Unloaded undoes those hooks and re-arms Loaded, which pairs each load with
 * one cleanup. IsDropDownOpen and the template's toggle button drive each other, and F10, Escape,
 * outside clicks and keyboard focus inside the popup change or hold the open state. Validation of
 * SelectedValue goes through a ValidationHelper each time the Validation value is coerced and
 * again on load.
 */
using SYTAREX.Domain;
using SYTAREX.UI.Controls.Validation;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;

namespace SYTAREX.UI.Controls
{
    /// <summary>
    /// Drop-down control that hosts a custom control in its popup and supports validation.
    /// </summary>
    public class MyComboBox : Selector
    {
        #region Parameters

        /// <summary>
        /// Held so the click-outside handler can be removed from the same window on Unload.
        /// </summary>
        private Window rootWindow;

        #endregion

        static MyComboBox()
        {
            // The default style keyed by this type must supply the template parts read in
            // OnApplyTemplate.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(MyComboBox), new FrameworkPropertyMetadata(typeof(MyComboBox)));
        }

        #region DropDownElementType DROP ELEMENT

        public static readonly DependencyProperty DropDownElementTypeProperty = DependencyProperty.Register(
            "DropDownElementType", typeof(Type), typeof(MyComboBox),
            new UIPropertyMetadata(null, OnDropDownElementTypeChanged)
            );

        public Type DropDownElementType
        {
            get { return (Type)GetValue(DropDownElementTypeProperty); }
            set { SetValue(DropDownElementTypeProperty, value); }
        }

        /// <summary>
        /// Before the template is applied there is no border to fill, so the change is skipped and
        /// Loaded builds the content later. Afterwards, the border's child is replaced with a new
        /// instance.
        /// </summary>
        private static void OnDropDownElementTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var shell = d as MyComboBox;

            if (shell.userElementBorder == null)
                return;

            var element = shell.CreatePopupControl();
            shell.userElementBorder.Child = element;
        }

        #endregion
        #region IsDropDownOpen DROP STATE

        public static readonly DependencyProperty IsDropDownOpenProperty =
            DependencyProperty.Register("IsDropDownOpen", typeof(bool), typeof(MyComboBox),
            new UIPropertyMetadata(false, OnIsDropDownOpenChanged));

        public bool IsDropDownOpen
        {
            get { return (bool)GetValue(IsDropDownOpenProperty); }
            set { SetValue(IsDropDownOpenProperty, value); }
        }

        private static void OnIsDropDownOpenChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var sender = d as MyComboBox;
            if (sender == null)
                return;

            if (sender.borderAndButton == null)
                return;

            // Setting IsChecked raises Checked or Unchecked, which set IsDropDownOpen back to the
            // same value. An unchanged value raises no second change, so the loop stops.
            sender.borderAndButton.IsChecked = (bool)e.NewValue;
        }

        protected override void OnPreviewKeyDown(System.Windows.Input.KeyEventArgs e)
        {
            base.OnPreviewKeyDown(e);

            if (e.Handled)
                return;

            // WPF reports F10 as a system key, so both SystemKey and Key are checked. Each press
            // toggles the drop-down.
            if (e.SystemKey == Key.F10 || e.Key == Key.F10)
            {
                IsDropDownOpen = !IsDropDownOpen;
                e.Handled = true;
            }
        }

        #endregion

        #region Validation VALIDATION SOURCE

        /// <summary>
        /// Created in the constructor, so it exists before any Validation value is coerced.
        /// </summary>
        private ValidationHelper validationHelper;

        public IValidation Validation
        {
            get
            {
                return GetValue(ValidationProperty) as IValidation;
            }
            set
            {
                SetValue(ValidationProperty, value);
            }
        }

        public static readonly DependencyProperty ValidationProperty = DependencyProperty.Register(
            "Validation", typeof(IValidation), typeof(MyComboBox),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits, new PropertyChangedCallback(ValidationPropertyChanged), new CoerceValueCallback(ValidationCoerceValueCallback))
            );

        /// <summary>
        /// Coercion runs on every set of Validation, including inherited values, so each new
        /// validation source reaches the helper at once. The value itself is returned unchanged.
        /// </summary>
        private static object ValidationCoerceValueCallback(DependencyObject sender, object value)
        {
            (sender as MyComboBox).validationHelper.HandleValidation(value as IValidation);
            return value;
        }

        private static void ValidationPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
        }

        public string ValidationPath
        {
            set { SetValue(ValidationPathProperty, value); }
            get { return (string)GetValue(ValidationPathProperty); }
        }

        public static readonly DependencyProperty ValidationPathProperty = DependencyProperty.Register(
            "ValidationPath", typeof(string), typeof(MyComboBox),
            new UIPropertyMetadata(null, ValidationPathPropertyChanged)
            );

        private static void ValidationPathPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var comboBox = sender as MyComboBox;
            if (comboBox != null)
            {
                var newValue = e.NewValue as string;
                // A null or non-string new value sets the helper's Path to null.
                comboBox.validationHelper.Path = newValue;
            }
        }
 
        #endregion

        /// <summary>
        /// Creates the control that is displayed on pop-up.
        /// </summary>
        /// <returns></returns>
        private Control CreatePopupControl()
        {
            // Without a type, the popup gets no content and the header keeps its old binding.
            if (DropDownElementType == null)
                return null;

            // The type needs a public parameterless constructor and must derive from Control.
            // Otherwise content is null and the event hookup that follows throws.
            var content = Activator.
                   CreateInstance(DropDownElementType) as Control;

            content.IsKeyboardFocusWithinChanged += new DependencyPropertyChangedEventHandler(child_IsKeyboardFocusWithinChanged);
            content.Background = Brushes.Transparent;
            content.PreviewKeyDown += new KeyEventHandler(child_PreviewKeyDown);

            //Binding way for text display.
            var b = new Binding("DisplayValue");
            b.Source = content;
            b.Mode = BindingMode.OneWay;
            // Source is the created control itself, so the header shows that control's
            // DisplayValue, not a property of the combo's DataContext. Each new popup control
            // rebinds the header.
            comboBoxHeader.SetBinding(System.Windows.Controls.TextBlock.TextProperty, b);

            return content;
        }
        #region PopupDataContext CHILD DATA CONTEXT

        public static readonly DependencyProperty PopupDataContextProperty = DependencyProperty.Register(
            "PopupDataContext", typeof(object),
            typeof(MyComboBox),
            new UIPropertyMetadata(null, PopupDataContextPropertyChanged)
            );

        public object PopupDataContext
        {
            get { return GetValue(PopupDataContextProperty); }
            set { SetValue(PopupDataContextProperty, value); }
        }

        /// <summary>
        /// Changes after the template is applied go to the border inside the popup. On load, the
        /// value is also given to the popup itself.
        /// </summary>
        private static void PopupDataContextPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var shell = sender as MyComboBox;
            if (shell != null && shell.userElementBorder != null)
            {
                shell.userElementBorder.DataContext = e.NewValue;
            }
        }

        #endregion

        #region Member variables

        private TextBlock comboBoxHeader;
        private Popup comboBoxPopup;
        private Border userElementBorder;

        #endregion

        public MyComboBox()
        {
            // The helper validates the SelectedValue property of this control.
            validationHelper = new ValidationHelper(this,
                MyComboBox.SelectedValueProperty
                );
            this.Loaded += MyComboBox_Loaded;
        }
     
        #region LOADED UNLOADED

        void MyComboBox_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded removes itself so it runs once per load cycle, and Unloaded adds it back. The
            // Unloaded -= then += keeps exactly one subscription.
            this.Loaded -= MyComboBox_Loaded;
            this.Unloaded -= MyComboBox_Unloaded;
            this.Unloaded += MyComboBox_Unloaded;

            //Handle validation logic.
            validationHelper.HandleValidation(this.Validation);

            // Detaching before attaching keeps repeated loads from stacking handlers. The popup
            // part must exist, since it is used without a null check.
            comboBoxPopup.Opened -= comboBoxPopup_Opened;
            comboBoxPopup.Closed -= comboBoxPopup_Closed;

            comboBoxPopup.Opened += comboBoxPopup_Opened;
            comboBoxPopup.Closed += comboBoxPopup_Closed;

            comboBoxPopup.DataContext = PopupDataContext;

            //Set up the control
            if (userElementBorder != null)
            {
                // A fresh popup control is created on every load because Unloaded discards the
                // previous one.
                var popupContent = this.CreatePopupControl();

                userElementBorder.Child = popupContent;
            }
            // This is null when the control is not hosted in a Window, and then outside clicks do
            // not close the drop-down.
            rootWindow = Window.GetWindow(this);
            if (rootWindow != null)
            {
                rootWindow.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(rootWindow_PreviewMouseLeftButtonDown);
            }
        }

        void comboBoxPopup_Closed(object sender, EventArgs e)
        {
        }

        void comboBoxPopup_Opened(object sender, EventArgs e)
        {
        }

        void MyComboBox_Unloaded(object sender, RoutedEventArgs e)
        {
            this.Unloaded -= MyComboBox_Unloaded;

            comboBoxPopup.Opened -= comboBoxPopup_Opened;
            comboBoxPopup.Closed -= comboBoxPopup_Closed;

            // Re-arming Loaded lets the control rebuild its popup and hooks when it is shown
            // again.
            this.Loaded -= MyComboBox_Loaded;
            this.Loaded += MyComboBox_Loaded;

            if (rootWindow != null)
            {
                // A new delegate for the same instance method compares equal, so this removes the
                // handler added in Loaded.
                rootWindow.PreviewMouseLeftButtonDown -= new MouseButtonEventHandler(rootWindow_PreviewMouseLeftButtonDown);
                rootWindow = null;
            }
            // clear all status
            if (userElementBorder != null)
            {
                // The child's handlers and DataContext are released before it is removed, so the
                // discarded control keeps no link to this combo or to the old data.
                if (userElementBorder.Child is FrameworkElement)
                {
                    var control = userElementBorder.Child as FrameworkElement;
                    control.IsKeyboardFocusWithinChanged -= child_IsKeyboardFocusWithinChanged;
                    control.PreviewKeyDown -= child_PreviewKeyDown;
                    control.DataContext = null;
                }

                userElementBorder.Child = null;
            }

            comboBoxPopup.DataContext = null;
        }
        #endregion

        #region GetHeader

        /// <summary>
        /// 获取表头文本
        /// </summary>
        /// <returns></returns>
        public string GetHeader()
        {
            // Null until the template has been applied.
            return comboBoxHeader?.Text;
        }

        #endregion

        #region base operation methods

        /// <summary>
        /// Gets the style applied.
        /// </summary>
        public override void OnApplyTemplate()
        {
            // Every part is fetched with as. borderAndButton must be present, because it is used
            // right away, and the other parts are assumed to exist by Loaded.
            comboBoxHeader = this.GetTemplateChild("PART_DisplayValue") as TextBlock;
            comboBoxPopup = this.GetTemplateChild("PART_Popup") as Popup;
            userElementBorder = this.GetTemplateChild("DropDownBorder") as Border;
            borderAndButton = this.GetTemplateChild("borderAndButton") as ToggleButton;

            // Detaching first keeps a re-applied template on the same toggle from doubling the
            // handlers.
            borderAndButton.Checked -= borderAndButton_Checked;
            borderAndButton.Unchecked -= borderAndButton_Unchecked;

            borderAndButton.Checked += borderAndButton_Checked;
            borderAndButton.Unchecked += borderAndButton_Unchecked;

            base.OnApplyTemplate();
        }
        #endregion

        # region ToggleButton events

        private void borderAndButton_Unchecked(object sender, RoutedEventArgs e)
        {
            this.IsDropDownOpen = false;
        }

        private void borderAndButton_Checked(object sender, RoutedEventArgs e)
        {
            IsDropDownOpen = true;
        }

        void child_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Escape inside the popup content closes the drop-down. Other keys pass through.
            if (e.Key == Key.Escape)
            {
                IsDropDownOpen = false;
            }
        }

        /// <summary>
        /// Keeping the popup open while its content has focus stops it closing during typing. The
        /// sender is the popup control.
        /// </summary>
        void child_IsKeyboardFocusWithinChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // StaysOpen is true while focus is inside the content, so the popup does not close on
            // outside focus changes. The background becomes white while focused and transparent
            // otherwise.
            var usercontrol = sender as System.Windows.Controls.Control;

            if (usercontrol.IsKeyboardFocusWithin)
            {
                comboBoxPopup.StaysOpen = true;
                usercontrol.Background = Brushes.White;
            }
            else
            {
                comboBoxPopup.StaysOpen = false;
                usercontrol.Background = Brushes.Transparent;
            }
        }

        #endregion

        #region Mouse Operation
        ToggleButton borderAndButton;

        private void MyComboBox_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            comboBoxPopup.StaysOpen = false;
        }

        private void MyComboBox_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            comboBoxPopup.StaysOpen = true;
        }

        /// <summary>
        /// Click in other wheres will case the popup to close.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void rootWindow_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A left click anywhere in the window outside this control unchecks the toggle, which
            // sets IsDropDownOpen to false.
            if (!IsMouseOver)
                borderAndButton.IsChecked = false;
        }

        private void borderAndButton_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            comboBoxPopup.StaysOpen = false;
        }

        private void borderAndButton_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            comboBoxPopup.StaysOpen = true;
        }

        #endregion
    }
}
