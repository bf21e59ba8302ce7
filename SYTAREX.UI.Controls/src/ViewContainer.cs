/*
 * A templated control whose appearance comes from a default style keyed on its own type. Its four
 * dependency properties carry a header context menu, header content, view content and a header
 * height for that template to use. Only HeaderHeight is applied in code: OnApplyTemplate looks up
 * a row definition named PART_GridHeaderRow and sets its height, and later changes to HeaderHeight
 * resize the same row. If the template has no such row, the height is stored but has no visible
 * effect.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace SYTAREX.UI.Controls
{
    public class ViewContainer : Control
    {
        public static readonly DependencyProperty HeaderContextMenuProperty = DependencyProperty.Register(
            "HeaderContextMenu",
            typeof (ContextMenu),
            typeof (ViewContainer),
            new UIPropertyMetadata(null));

        public ContextMenu HeaderContextMenu
        {
            get
            {
                return (ContextMenu)GetValue(HeaderContextMenuProperty);
            }
            set
            {
                SetValue(HeaderContextMenuProperty, value);
            }
        }

        public static readonly DependencyProperty HeaderContentProperty = DependencyProperty.Register(
            "HeaderContent",
            typeof(Control),
            typeof(ViewContainer),
            new UIPropertyMetadata(null));

        public Control HeaderContent
        {
            get
            {
                return (Control)GetValue(HeaderContentProperty);
            }
            set
            {
                SetValue(HeaderContentProperty, value);
            }
        }

        public static readonly DependencyProperty ViewContentProperty = DependencyProperty.Register(
            "ViewContent",
            typeof (Control),
            typeof (ViewContainer),
            new UIPropertyMetadata(null));

        public Control ViewContent
        {
            get
            {
                return (Control) GetValue(ViewContentProperty);
            }
            set
            {
                SetValue(ViewContentProperty, value);
            }
        }


        public static readonly DependencyProperty HeaderHeightProperty = DependencyProperty.Register(
            "HeaderHeight",
            typeof (double),
            typeof (ViewContainer),
            new UIPropertyMetadata(27d,HeaderHeightPropertyChanged));

        public double HeaderHeight
        {
            get
            {
                return (double) GetValue(HeaderHeightProperty);
            }
            set
            {
                SetValue(HeaderHeightProperty, value);
            }
        }

        /// <summary>
        /// Runs on every change to HeaderHeight. Before the template is applied, rd is null and
        /// nothing happens; OnApplyTemplate then reads the current HeaderHeight instead. For
        /// example, setting 40 in markup before the template loads gives a 40-pixel row once
        /// OnApplyTemplate runs.
        /// </summary>
        static void HeaderHeightPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var viewContainer = sender as ViewContainer;
            if (viewContainer != null)
            {
                if (viewContainer.rd != null)
                {
                    viewContainer.rd.Height = new GridLength((Double)e.NewValue);
                }
            }
        }

        public ViewContainer()
        {
            Focusable = true;
        }

        static ViewContainer()
        {
            // Points the default style lookup at a style keyed by this type. Without a matching
            // style and template, the control draws nothing.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ViewContainer), new FrameworkPropertyMetadata(typeof(ViewContainer)));
        }
        /// <summary>
        /// Caches the header row from the template. It stays null until OnApplyTemplate runs, and
        /// also when the template lacks that part.
        /// </summary>
        RowDefinition rd;
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // The as cast yields null both for a missing part and for an element of another type,
            // and the null check below handles both cases.
            rd = GetTemplateChild("PART_GridHeaderRow") as RowDefinition;
            if (rd != null)
            {
                rd.Height = new GridLength(HeaderHeight);
            }
        }
    }
}
