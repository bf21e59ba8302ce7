/*
 * A tree row control that supports in-place renaming and drag-and-drop moves of HirarchicalData
 * items. On initialization it walks up the visual tree to its TreeViewItem and hooks that item's
 * events. A press records startPoint, a move with the left button held past the system drag
 * distance starts a Move drag carrying the row's data, and leaving the item resets the state. A
 * drop onto another row adds the dragged data as a sub item. Editing starts on F2 or on a second
 * counted mouse-up, and Return, Escape or losing focus in the template's text box ends it.
 */
using SYTAREX.Application;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace SYTAREX.UI.Controls
{
    public class TreeViewEditableItem : UserControl
    {
        /// <summary>
        /// The same format name is used to package the data in tvi_MouseMove and to recognise it in
        /// DragEnter and Drop.
        /// </summary>
        private const string dragDataFormat = "sytarex_hd_data";
        /// <summary>
        /// Counts mouse-ups. At 0, the next mouse-up only arms editing; from 1 on, each mouse-up
        /// calls StartEdit. It returns to 0 on a non-left press or when the mouse leaves the row.
        /// </summary>
        private int clickCounter;
        /// <summary>
        /// The enclosing TreeViewItem found in OnInitialized. It stays null when no TreeViewItem is
        /// found above this control.
        /// </summary>
        private TreeViewItem tvi;

        #region Dependency Properties

        /// <summary>
        /// This class only sets IsEdit; any visible switch into edit mode depends on the control
        /// template.
        /// </summary>
        public static readonly DependencyProperty IsEditProperty =
            DependencyProperty.Register("IsEdit",
                typeof(Boolean),
                typeof(TreeViewEditableItem),
                new UIPropertyMetadata(false));

        public Boolean IsEdit
        {
            get { return (Boolean)GetValue(IsEditProperty); }
            set { SetValue(IsEditProperty, value); }
        }

        #endregion

        static TreeViewEditableItem()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(TreeViewEditableItem), new FrameworkPropertyMetadata(typeof(TreeViewEditableItem)));
        }

        /// <summary>
        /// Assigned from the template's PART_TextBox in StartEdit and used by the Escape branch of
        /// textBox_KeyDown.
        /// </summary>
        private TextBox textBox;

        public TreeViewEditableItem()
        {
            MouseDown += TreeViewEditableItem_MouseDown;
            MouseUp += TreeViewEditableItem_MouseUp;
            PreviewKeyDown += TreeViewEditableItem_PreviewKeyDown;
            PreviewMouseLeftButtonDown += TreeViewEditableItem_PreviewMouseLeftButtonDown;
            PreviewMouseDown += TreeViewEditableItem_PreviewMouseDown;
            PreviewMouseMove += TreeViewEditableItem_PreviewMouseMove;
            Drop += TreeViewEditableItem_Drop;
            DragEnter += TreeViewEditableItem_DragEnter;
            // AllowDrop must be true for the Drop and DragEnter handlers on this element to be
            // raised.
            AllowDrop = true;
        }

        private void TreeViewEditableItem_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Example: a right-button press while the left button is up sets the counter back to
            // 0, so the next left click only arms editing again.
            if (e.LeftButton != MouseButtonState.Pressed)
                clickCounter = 0;
        }

        private void TreeViewEditableItem_DragEnter(object sender, DragEventArgs e)
        {
            // The drop is refused when the payload lacks the custom format or when the event
            // originated on this control itself.
            if (!e.Data.GetDataPresent(dragDataFormat) || sender == e.Source)
            {
                e.Effects = DragDropEffects.None;
            }
            // A row without HirarchicalData has nothing to receive the item, so it also refuses.
            if (GetData() == null)
            {
                e.Effects = DragDropEffects.None;
            }
        }

        private void TreeViewEditableItem_Drop(object sender, DragEventArgs e)
        {
            var hd = GetData();
            if (hd == null)
                return;

            if (e.Data.GetDataPresent(dragDataFormat))
            {
                // The "as" cast gives null if the payload is not HirarchicalData. Dropping an item
                // onto its own row returns without change.
                var dragData = e.Data.GetData(dragDataFormat) as HirarchicalData;
                if (dragData == hd)
                    return;
                // The dragged data is attached under this row's data; what AddSubItem does with
                // its previous place is up to that method.
                hd.AddSubItem(dragData);
            }
        }

        private void TreeViewEditableItem_PreviewMouseMove(object sender, MouseEventArgs e)
        {

        }

        private void TreeViewEditableItem_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {

        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);

            // Climbs one visual parent at a time and stops at the first TreeViewItem or at a
            // parent that is not a Visual.
            Visual parent = this;
            while (parent != null && !(parent is TreeViewItem))
            {
                parent = VisualTreeHelper.GetParent(parent) as Visual;
            }

            if (parent != null)
            {
                tvi = parent as TreeViewItem;

                tvi.PreviewKeyDown += tvi_PreviewKeyDown;
                tvi.PreviewMouseDown += tvi_PreviewMouseDown;
                tvi.MouseLeave += tvi_MouseLeave;
                tvi.PreviewMouseMove += tvi_PreviewMouseMove;
                tvi.MouseMove += tvi_MouseMove;
            }
            if (ContextMenu != null)
            {
                // The context menu gets the row's DataContext as it is at initialization; later
                // DataContext changes are not copied.
                ContextMenu.DataContext = DataContext;
            }
        }

        private void tvi_MouseMove(object sender, MouseEventArgs e)
        {
            // No drag starts while the edit box has focus, so selecting text with the mouse does
            // not begin a move.
            if (textBox != null && textBox.IsFocused)
                return;

            var hd = GetData();

            if (hd == null)
                return;

            if (!hd.Editable)
                return;

            // The MinValue sentinel means no press has been recorded since the mouse last left the
            // row.
            if (startPoint.X == double.MinValue)
                return;

            // Both points come from GetPosition(null), so their difference is the mouse travel
            // since the press.
            var currentPoint = e.GetPosition(null);
            var diff = (startPoint - currentPoint);

            // The comparison is strictly greater. Example: with a system minimum of 4, a move of 4
            // pixels does not start a drag, but 5 does.
            if (e.LeftButton == MouseButtonState.Pressed &&
                (Math.Abs(diff.X) > SystemParameters.MinimumHorizontalDragDistance ||
                 Math.Abs(diff.Y) > SystemParameters.MinimumVerticalDragDistance))
            {
                DataObject dragData = new DataObject(dragDataFormat, hd);
                // DoDragDrop blocks until the drop completes or is cancelled. The TreeViewItem is
                // the drag source.
                DragDrop.DoDragDrop(tvi, dragData, DragDropEffects.Move);
            }
        }

        private void tvi_PreviewMouseMove(object sender, MouseEventArgs e)
        {
        }

        private void tvi_MouseLeave(object sender, MouseEventArgs e)
        {
            clickCounter = 0;
            // Resetting to the sentinel means a drag must begin with a new press inside the row.
            startPoint = new Point(double.MinValue, double.MinValue);
        }

        private Point startPoint = new Point(double.MinValue, double.MinValue);
        private void tvi_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Every button press is recorded here; the left-button requirement is checked in
            // tvi_MouseMove.
            startPoint = e.GetPosition(null);
        }

        private void TreeViewEditableItem_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Clicks on the expander toggle are ignored so that expanding a node does not count
            // toward editing.
            if (e.Source is System.Windows.Controls.Primitives.ToggleButton)
                return;

            if (e.RightButton == MouseButtonState.Pressed)
                return;

            // Example: a first click moves the counter from 0 to 1, and a second click calls
            // StartEdit. StartEdit does not reset the counter, so later clicks keep calling it
            // until a reset.
            if (clickCounter == 0)
            {
                clickCounter++;
                return;
            }

            StartEdit();
        }

        private void tvi_MouseDown(object sender, MouseButtonEventArgs e)
        {
        }

        private void tvi_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F2)
            {
                StartEdit();
            }
        }

        private HirarchicalData GetData()
        {
            return DataContext as HirarchicalData;
        }

        private void TreeViewEditableItem_MouseDown(object sender, MouseButtonEventArgs e)
        {
        }

        private void StartEdit()
        {
            var hd = GetData();
            if (hd == null)
                return;

            // Both flags are read from the data item. Selection here is the item's IsSelected, not
            // the TreeViewItem's.
            if (hd.IsSelected && hd.Editable)
            {
                IsEdit = true;

                // GetTemplateChild gives null before the template is applied; focusing is then
                // skipped, but IsEdit stays true.
                textBox = GetTemplateChild("PART_TextBox") as TextBox;
                if (textBox != null)
                {
                    // Synchronously invoking an empty action at Background priority lets queued
                    // higher-priority work run first, such as layout after the IsEdit change,
                    // before the box takes focus.
                    Dispatcher.Invoke(new Action(() =>
                    {
                    }), DispatcherPriority.Background);
                    textBox.Focus();
                }
            }
        }

        private void TreeViewEditableItem_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F2)
            {
                StartEdit();
            }
        }

        public override void OnApplyTemplate()
        {
            // The handlers are attached to whatever part the current template supplies, each time
            // a template is applied.
            TextBox pART_TextBox = GetTemplateChild("PART_TextBox") as TextBox;
            if (pART_TextBox != null)
            {
                pART_TextBox.LostFocus += textBox_LostFocus;
                pART_TextBox.KeyDown += textBox_KeyDown;
            }
            base.OnApplyTemplate();
        }

        private void textBox_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                // Return ends editing and keeps the typed text.
                case Key.Return:
                    IsEdit = false;
                    break;

                case Key.Escape:
                    // Undo reverts only the most recent undo unit of the text box before editing
                    // ends.
                    textBox.Undo();
                    IsEdit = false;
                    break;
            }
        }

        private void textBox_LostFocus(object sender, RoutedEventArgs e)
        {
            // Losing focus ends editing in the same way as Return, keeping the text.
            if (IsEdit)
                IsEdit = false;
        }
    }
}
