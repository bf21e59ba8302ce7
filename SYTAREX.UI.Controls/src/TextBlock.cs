/*
 * Extends the WPF TextBlock with validation and with shortcut and selection styling driven by
 * dependency properties. Validation and ValidationPath are passed to a ValidationHelper that the
 * constructor creates for the Text property, and that helper also supplies ValidationErrors.
 * IsShortcut, IsSelected and the enabled-state handler choose a Foreground in the same order:
 * SelectedColor when selected, then the shared shortcut brush when a shortcut, otherwise black.
 * Disabling restores the brush saved at the last enabling, or uses gray if none was saved.
 */
using SYTAREX.Domain;
using System.Windows;
using System.Windows.Media;
using System.Collections.Generic;
using SYTAREX.UI.Controls.Validation;
using System.Windows.Input;

namespace SYTAREX.UI.Controls
{
    public class TextBlock : System.Windows.Controls.TextBlock, IValidationUIElement
    {
        /// <summary>
        /// Created in the constructor and bound to the Text property; the validation callbacks
        /// below use it without a null check, so it must exist before either validation property
        /// changes.
        /// </summary>
        private ValidationHelper validationHelper;

        #region ValidationProperty

        /// <summary>
        /// Registered with Inherits, so a validation set on an ancestor flows down to nested
        /// controls, and each coercion hands the value on to the helper.
        /// </summary>
        public static readonly DependencyProperty ValidationProperty =
            DependencyProperty.Register("Validation", typeof(IValidation), typeof(TextBlock), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits, ValidationPropertyChanged, ValidationCoerceValueCallback));

        public IValidation Validation
        {
            get { return this.GetValue(ValidationProperty) as IValidation; }
            set { this.SetValue(ValidationProperty, value); }
        }

        /// <summary>
        /// Coercion serves only as a hook here: every coerced value, inherited ones included, is
        /// passed to the helper and then returned unchanged.
        /// </summary>
        private static object ValidationCoerceValueCallback(DependencyObject sender, object value)
        {
            TextBlock textBlock = sender as TextBlock;
            textBlock.validationHelper.HandleValidation(value as IValidation);
            return value;
        }

        private static void ValidationPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
        }

        #endregion // ValidationProperty

        #region ValidationPathProperty

        public static readonly DependencyProperty ValidationPathProperty =
            DependencyProperty.Register("ValidationPath", typeof(string), typeof(TextBlock), new UIPropertyMetadata(null, ValidationPathPropertyChanged));

        public string ValidationPath
        {
            get { return (string)GetValue(ValidationPathProperty); }
            set { SetValue(ValidationPathProperty, value); }
        }

        /// <summary>
        /// Copies each new path, null included, straight into the helper.
        /// </summary>
        private static void ValidationPathPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var textBlock = sender as TextBlock;

            if (textBlock != null)
            {
                var value = e.NewValue as string;
                textBlock.validationHelper.Path = value;
            }
        }

        #endregion // ValidationPathProperty


        #region IsShortcutProperty
        /// <summary>
        /// Gets or sets a value indicating whether the property value is a shortcut.
        /// </summary>
        public bool IsShortcut
        {
            get { return (bool)GetValue(IsShortcutProperty); }
            set { SetValue(IsShortcutProperty, value); }
        }

        /// <summary>
        /// Only a change to true is acted on: it sets the hand cursor, the shortcut brush, an
        /// underline and normal weight, and attaches the mouse handlers.
        /// </summary>
        private static void IsShortcutPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var textBlock = sender as TextBlock;
            if (textBlock != null)
            {
                if ((bool)e.NewValue)
                {
                    textBlock.Cursor = Cursors.Hand;
                    textBlock.Foreground = shortcutForeColor;
                    textBlock.TextDecorations = System.Windows.TextDecorations.Underline;
                    textBlock.FontWeight = FontWeights.Normal;
                    textBlock.MouseEnter += new MouseEventHandler(tb_MouseEnter);
                    textBlock.MouseLeave += new MouseEventHandler(tb_MouseLeave);
                }
            }
        }
        public static readonly DependencyProperty IsShortcutProperty =
            DependencyProperty.Register("IsShortcut", typeof(bool), typeof(TextBlock), new UIPropertyMetadata(false, IsShortcutPropertyChanged));

        /// <summary>
        /// Shared by every instance; it is assigned and frozen in the static constructor, so it
        /// exists before any instance callback reads it.
        /// </summary>
        private static Brush shortcutForeColor = null;
        #endregion IsShortcutProperty
        #region IsSelectedProperty
        /// <summary>
        /// Gets or sets a value indicating whether this instance is selected.
        /// </summary>
        public bool IsSelected
        {
            get { return (bool)GetValue(IsSelectedProperty); }
            set { SetValue(IsSelectedProperty, value); }
        }

        /// <summary>
        /// Selection takes priority over shortcut styling: true paints SelectedColor in a new
        /// brush, while false falls back to the shortcut brush or to black.
        /// </summary>
        private static void IsSelectedPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var textBlock = sender as TextBlock;
            if (textBlock != null)
            {
                if ((bool)e.NewValue)
                {
                    textBlock.Foreground = new SolidColorBrush(textBlock.SelectedColor);
                }
                else
                {
                    if (textBlock.IsShortcut)
                    {
                        textBlock.Foreground = shortcutForeColor;
                    }
                    else
                    {
                        textBlock.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);
                    }
                }
            }
        }
        public static readonly DependencyProperty IsSelectedProperty =
            DependencyProperty.Register("IsSelected", typeof(bool), typeof(TextBlock), new UIPropertyMetadata(false, IsSelectedPropertyChanged));
        #endregion IsSelectedProperty
        #region SelectedColorProperty
        /// <summary>
        /// Gets or sets the color of the selected.
        /// </summary>
        /// <value>The color of the selected.</value>
        public System.Windows.Media.Color SelectedColor
        {
            get { return (Color)GetValue(SelectedColorProperty); }
            set { SetValue(SelectedColorProperty, value); }
        }
        /// <summary>
        /// Read only when the foreground is repainted and it has no change callback, so changing it
        /// while selected takes effect at the next IsSelected or IsEnabled change.
        /// </summary>
        public static readonly DependencyProperty SelectedColorProperty =
            DependencyProperty.Register("SelectedColor", typeof(Color), typeof(TextBlock), new UIPropertyMetadata(System.Windows.Media.Colors.Red));
        #endregion SelectedColorProperty

        /// <summary>
        /// Points the default style key at this type so a theme style for it is looked up, and
        /// builds the shortcut brush; freezing makes it read-only so one instance can be shared by
        /// all controls.
        /// </summary>
        static TextBlock()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(TextBlock), new FrameworkPropertyMetadata(typeof(TextBlock)));
            System.Windows.Media.Color col = new Color();
            col.B = 255;
            col.G = 38;
            col.R = 0;
            col.A = 255;
            shortcutForeColor = new System.Windows.Media.SolidColorBrush(col);
            shortcutForeColor.Freeze();
        }

        public TextBlock()
            : base()
        {
            // The helper watches the Text property, and the IsEnabledChanged subscription drives
            // the foreground swap below.
            validationHelper =
                new ValidationHelper(this, System.Windows.Controls.TextBlock.TextProperty);
            this.IsEnabledChanged += new DependencyPropertyChangedEventHandler(TextBlock_IsEnabledChanged);
        }

        /// <summary>
        /// Example: a control starts enabled, so the first event is a disable; it finds oldBrush
        /// null and paints gray. Re-enabling stores that gray brush and paints SelectedColor, the
        /// shortcut brush or black. The next disable restores the stored gray brush.
        /// </summary>
        private void TextBlock_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue == true)
            {
                this.oldBrush = this.Foreground;
                if (IsSelected)
                {
                    this.Foreground = new SolidColorBrush(SelectedColor);
                }
                else
                {
                    if (IsShortcut)
                    {
                        this.Foreground = shortcutForeColor;
                    }
                    else
                    {
                        this.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);
                    }

                }
            }
            else
            {
                if (this.oldBrush != null)
                {
                    this.Foreground = this.oldBrush;
                }
                else
                {
                    this.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Gray);
                }
            }
        }
        private Brush oldBrush;

        /// <summary>
        /// Returns the helper's error list directly rather than a copy made here.
        /// </summary>
        public IList<string> ValidationErrors
        {
            get { return validationHelper.ValidationErrors;}
        }

        /// <summary>
        /// Reapplies the underline on hover while enabled; only the IsShortcut callback attaches
        /// it.
        /// </summary>
        private static void tb_MouseEnter(object sender, MouseEventArgs e)
        {
            TextBlock tb = sender as TextBlock;
            if (tb != null)
            {
                if (tb.IsEnabled)
                {
                    tb.TextDecorations = System.Windows.TextDecorations.Underline;
                }
            }
        }

        private static void tb_MouseLeave(object sender, MouseEventArgs e)
        {
        }
    }
}
