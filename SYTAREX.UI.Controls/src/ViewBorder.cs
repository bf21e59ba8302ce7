/*
 * A templated control that frames a view with a header area and a body, exposing everything it
 * shows as dependency properties for its default style. The header can carry its own content and
 * context menu, and the body holds the view content. Shadow visibility and body corner radius tune
 * the frame. In the constructor, Title and TitleToolTip are bound to properties of the same names
 * on the DataContext.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace SYTAREX.UI.Controls
{
    public class ViewBorder : Control
    {
        #region Dependency Properties

        /// <summary>
        /// The metadata has a null default and no change callback, so the class runs no logic when
        /// this value changes; the same holds for the other properties registered here.
        /// </summary>
        public static readonly DependencyProperty HeaderContextMenuProperty =
             DependencyProperty.Register("HeaderContextMenu", typeof(ContextMenu), typeof(ViewBorder),
            new UIPropertyMetadata(null, null));

        /// <summary>
        /// Typed as Control, so plain strings or other non-Control elements cannot be assigned to
        /// header or view content.
        /// </summary>
        public static readonly DependencyProperty HeaderContentProperty =
            DependencyProperty.Register("HeaderContent", typeof(Control), typeof(ViewBorder),
            new UIPropertyMetadata(null, null));

        public static readonly DependencyProperty ViewContentProperty =
            DependencyProperty.Register("ViewContent", typeof(Control), typeof(ViewBorder),
            new UIPropertyMetadata(null, null));

        /// <summary>
        /// The shadow is visible by default.
        /// </summary>
        public static readonly DependencyProperty ShadowVisibilityProperty =
            DependencyProperty.Register("ShadowVisibility", typeof(Visibility), typeof(ViewBorder),
            new UIPropertyMetadata(Visibility.Visible, null));

        /// <summary>
        /// CornerRadius takes top-left, top-right, bottom-right and bottom-left in that order, so
        /// (0, 0, 10, 10) rounds only the two lower corners.
        /// </summary>
        public static readonly DependencyProperty BodyCornerRadiusProperty =
            DependencyProperty.Register("BodyCornerRadius", typeof(CornerRadius), typeof(ViewBorder),
            new UIPropertyMetadata(new CornerRadius(0, 0, 10, 10), null));

        /// <summary>
        /// The default "SYTAREX" also shows when the default binding finds no Title on the
        /// DataContext.
        /// </summary>
        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.Register("Title", typeof(String), typeof(ViewBorder),
            new UIPropertyMetadata("SYTAREX"));

        /// <summary>
        /// The tooltip defaults to an empty string, and the constructor binding normally replaces
        /// it.
        /// </summary>
        public static readonly DependencyProperty TitleToolTipProperty =
            DependencyProperty.Register("TitleToolTip", typeof(String), typeof(ViewBorder),
            new UIPropertyMetadata(String.Empty));

        /// <summary>
        /// This flag is read only in the constructor.
        /// </summary>
        public static readonly DependencyProperty UseDefaultBindingProperty =
            DependencyProperty.Register("UseDefaultBinding", typeof(Boolean), typeof(ViewBorder),
            new UIPropertyMetadata(true));

        public ContextMenu HeaderContextMenu
        {
            get { return (ContextMenu)GetValue(HeaderContextMenuProperty); }
            set { SetValue(HeaderContextMenuProperty, value); }
        }

        public Control HeaderContent
        {
            get { return (Control)GetValue(HeaderContentProperty); }
            set { SetValue(HeaderContentProperty, value); }
        }

        public Control ViewContent
        {
            get { return (Control)GetValue(ViewContentProperty); }
            set { SetValue(ViewContentProperty, value); }
        }

        public Visibility ShadowVisibility
        {
            get { return (Visibility)GetValue(ShadowVisibilityProperty); }
            set { SetValue(ShadowVisibilityProperty, value); }
        }

        public CornerRadius BodyCornerRadius
        {
            get { return (CornerRadius)GetValue(BodyCornerRadiusProperty); }
            set { SetValue(BodyCornerRadiusProperty, value); }
        }

        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        public string TitleToolTip
        {
            get { return (string)GetValue(TitleToolTipProperty); }
            set { SetValue(TitleToolTipProperty, value); }
        }

        public Boolean UseDefaultBinding
        {
            get { return (Boolean)GetValue(UseDefaultBindingProperty); }
            set { SetValue(UseDefaultBindingProperty, value); }
        }

        #endregion

        public ViewBorder()
        {
            Focusable = true;
            // At this point UseDefaultBinding can hold only its default of true, because XAML
            // attributes and styles are applied after construction. Both bindings are therefore
            // created for every instance.
            if (UseDefaultBinding)
            {
                // A path-only binding resolves against the DataContext. Setting Title locally
                // later, for example in XAML, replaces this binding.
                this.SetBinding(ViewBorder.TitleProperty, "Title");
                this.SetBinding(ViewBorder.TitleToolTipProperty, "TitleToolTip");
            }
        }

        static ViewBorder()
        {
            // Makes the theme style keyed by ViewBorder apply, which supplies the template that
            // displays these properties.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ViewBorder), new FrameworkPropertyMetadata(typeof(ViewBorder)));
        }
    }
}
