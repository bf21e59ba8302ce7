/*
 * A user-control base class with a bindable IsReadOnly flag that defaults to false; each change,
 * whether from XAML, a binding or code, passes the new value to Utils.SetReadOnly on that
 * instance.
 */
using System.Windows;
using System.Windows.Controls;

namespace SYTAREX.UI.Controls
{
    public class SytarexUserControl : UserControl
    {
        #region IsReadOnly FieldName : bool
        /// <summary>
        /// The callback runs only on an actual value change, so a control left at false never calls
        /// Utils.SetReadOnly.
        /// </summary>
        public static readonly DependencyProperty IsReadOnlyProperty =
            DependencyProperty.Register("IsReadOnly", typeof(bool), typeof(SytarexUserControl),
            new UIPropertyMetadata(false, OnIsReadOnlyPropertyChanged));
        public bool IsReadOnly
        {
            get { return (bool)GetValue(IsReadOnlyProperty); }
            set { SetValue(IsReadOnlyProperty, value); }
        }

        /// <summary>
        /// IsReadOnlyProperty 属性变化后处理委托
        /// </summary>
        /// <param name="o">依赖对象</param>
        /// <param name="e">事件</param>
        private static void OnIsReadOnlyPropertyChanged(DependencyObject o,
            DependencyPropertyChangedEventArgs e)
        {
            // The shared static callback receives a plain DependencyObject, so it casts first and
            // skips the call when the cast yields null.
            var c = o as SytarexUserControl;
            if (c != null)
                Utils.SetReadOnly(c, (bool)e.NewValue);
        }
        #endregion IsReadOnly FieldName : bool

    }
}
