/*
 * A form text box that ties three features to TextBox. A ValidationHelper, built for the Text
 * property and pointed at the ValidationPath, shows the errors of the inherited Validation object.
 * CanEdit drives IsReadOnly. In password mode the real characters live only in Password:
 * keystrokes and Back/Delete are caught before TextBox edits anything, applied to Password by
 * ReplacePassword, and Text is then rewritten as bullets. Text length therefore always equals
 * Password length, and the caret positions in Text serve as indices into Password.
 */
using SYTAREX.Domain;
using SYTAREX.UI.Controls.Validation;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace SYTAREX.UI.Controls
{
    /// <summary>
    /// Text box of the forms: Validation shows the errors of the bound path (as CheckBox does),
    /// CanEdit makes it read-only, and with IsPassword the text is kept in Password while the box
    /// shows one bullet per character.
    /// </summary>
    public class SytarexTextbox : TextBox, IValidationUIElement
    {
        /// <summary>
        /// Every password character is shown as this one glyph, so the masked Text has exactly as
        /// many characters as Password.
        /// </summary>
        private const char PasswordChar = '\u25CF';

        private readonly ValidationHelper validationHelper;
        /// <summary>
        /// True while ReplacePassword writes Password, so OnPasswordChanged does not rewrite Text;
        /// ReplacePassword sets Text itself just after.
        /// </summary>
        private bool updatingPassword;

        /// <summary>
        /// Inherits lets a Validation set on a container reach every box below it; the coerce
        /// callback runs on each new value, so it acts as the change handler.
        /// </summary>
        public static readonly DependencyProperty ValidationProperty =
            DependencyProperty.Register("Validation", typeof(IValidation), typeof(SytarexTextbox),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits, null, ValidationCoerceValueCallback));

        public static readonly DependencyProperty ValidationPathProperty =
            DependencyProperty.Register("ValidationPath", typeof(string), typeof(SytarexTextbox),
            new UIPropertyMetadata(null, (d, e) => ((SytarexTextbox)d).validationHelper.Path = e.NewValue as string));

        public static readonly DependencyProperty CanEditProperty =
            DependencyProperty.Register("CanEdit", typeof(bool), typeof(SytarexTextbox),
            new UIPropertyMetadata(true, (d, e) => ((SytarexTextbox)d).IsReadOnly = !(bool)e.NewValue));

        public static readonly DependencyProperty ShowDisableStatusProperty =
            DependencyProperty.Register("ShowDisableStatus", typeof(bool), typeof(SytarexTextbox), new UIPropertyMetadata(true));

        /// <summary>
        /// Two-way by default; a change from the binding source, in password mode, is masked into
        /// Text by OnPasswordChanged.
        /// </summary>
        public static readonly DependencyProperty PasswordProperty =
            DependencyProperty.Register("Password", typeof(string), typeof(SytarexTextbox),
            new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnPasswordChanged));

        public SytarexTextbox()
        {
            validationHelper = new ValidationHelper(this, TextProperty);
        }

        static SytarexTextbox()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SytarexTextbox), new FrameworkPropertyMetadata(typeof(SytarexTextbox)));
        }

        public IValidation Validation
        {
            get { return GetValue(ValidationProperty) as IValidation; }
            set { SetValue(ValidationProperty, value); }
        }

        public string ValidationPath
        {
            get { return (string)GetValue(ValidationPathProperty); }
            set { SetValue(ValidationPathProperty, value); }
        }

        public bool CanEdit
        {
            get { return (bool)GetValue(CanEditProperty); }
            set { SetValue(CanEditProperty, value); }
        }

        /// <summary>
        /// When false a disabled box keeps its normal look (grid cells use this).
        /// </summary>
        public bool ShowDisableStatus
        {
            get { return (bool)GetValue(ShowDisableStatusProperty); }
            set { SetValue(ShowDisableStatusProperty, value); }
        }

        /// <summary>
        /// A plain property with no change handler: setting it masks nothing by itself, and Text is
        /// only rewritten on the next Password change or edit.
        /// </summary>
        public bool IsPassword { get; set; }

        public string Password
        {
            get { return (string)GetValue(PasswordProperty); }
            set { SetValue(PasswordProperty, value); }
        }

        public IList<string> ValidationErrors
        {
            // Never null: an empty list stands in when the helper holds no errors.
            get { return validationHelper.ValidationErrors ?? new List<string>(); }
        }

        /// <summary>
        /// Validation is handled as it is set; before layout it runs again on Loaded, when the
        /// adorner layer exists.
        /// </summary>
        private static object ValidationCoerceValueCallback(DependencyObject sender, object value)
        {
            var me = (SytarexTextbox)sender;
            // A zero width is taken as not yet laid out; removing before adding keeps one Loaded
            // handler when Validation is set several times before loading.
            if (me.ActualWidth == 0)
            {
                me.Loaded -= Me_Loaded;
                me.Loaded += Me_Loaded;
            }
            // The value is handled at once as well and returned unchanged, so coercion never
            // alters what was set.
            me.validationHelper.HandleValidation(value as IValidation);
            return value;
        }

        private static void Me_Loaded(object sender, RoutedEventArgs e)
        {
            var me = (SytarexTextbox)sender;
            // Unhooked at once, so only the first Loaded after such a set runs validation again.
            me.Loaded -= Me_Loaded;
            me.validationHelper.HandleValidation(me.Validation);
        }

        private static void OnPasswordChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var me = (SytarexTextbox)d;
            if (!me.IsPassword || me.updatingPassword)
                return;
            // A null password gives an empty box; "abc" gives three bullets.
            me.Text = new string(PasswordChar, ((string)e.NewValue ?? string.Empty).Length);
        }

        /// <summary>
        /// In a password box typed text goes into Password at the caret, replacing the selection.
        /// </summary>
        protected override void OnPreviewTextInput(TextCompositionEventArgs e)
        {
            // In a read-only password box the input falls through to TextBox, which does not edit
            // read-only text.
            if (IsPassword && !IsReadOnly)
            {
                ReplacePassword(SelectionStart, SelectionLength, e.Text);
                e.Handled = true;
                return;
            }
            base.OnPreviewTextInput(e);
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            // Back and Delete must be handled here: TextBox would only remove bullets from Text
            // and leave Password unchanged.
            if (IsPassword && !IsReadOnly && (e.Key == Key.Back || e.Key == Key.Delete))
            {
                int start = SelectionStart, length = SelectionLength;
                if (length == 0)
                {
                    // Caret at 3 with no selection: Back gives start 2, length 1, removing the
                    // third character. Back at 0 or Delete at the end leaves length 0, so nothing
                    // changes, yet the key is still handled.
                    if (e.Key == Key.Back && start > 0)
                    {
                        start--;
                        length = 1;
                    }
                    else if (e.Key == Key.Delete && start < Text.Length)
                    {
                        length = 1;
                    }
                }
                if (length > 0)
                    ReplacePassword(start, length, string.Empty);
                e.Handled = true;
                return;
            }
            base.OnPreviewKeyDown(e);
        }

        private void ReplacePassword(int start, int length, string text)
        {
            string password = Password ?? string.Empty;
            // Both values are clipped to Password, so a selection reaching past its end cannot
            // make Remove throw.
            start = System.Math.Min(start, password.Length);
            length = System.Math.Min(length, password.Length - start);
            updatingPassword = true;
            // Password "abcd", start 1, length 2, text "x" gives "axd".
            Password = password.Remove(start, length).Insert(start, text);
            updatingPassword = false;
            // The caret goes after the inserted text: position 2 in the example above.
            Text = new string(PasswordChar, Password.Length);
            SelectionStart = start + text.Length;
        }
    }
}
