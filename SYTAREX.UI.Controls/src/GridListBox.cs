using SYTAREX.Domain;
using SYTAREX.UI.Controls.Validation;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace SYTAREX.UI.Controls
{
    /// <summary>
    /// Editor of a list cell (DataGridListBoxColumn): shows the cell's items; Insert runs
    /// AddEditItemCommand, Enter or a double click runs EditItemCommand on the selected item,
    /// Delete runs DeleteItemCommand on it, and Ctrl+Up/Down moves it within the list. Each change
    /// made here runs ListModifiedCommand. CanEdit off, or the Allow* flags, block the matching
    /// action; NoDelete blocks deleting.
    /// </summary>
    public class GridListBox : ListBox, IValidationUIElement
    {
        public static readonly DependencyProperty AvailableItemsProperty = Register("AvailableItems", typeof(object), null);
        public static readonly DependencyProperty UnerasableReasonsProperty = Register("UnerasableReasons", typeof(object), null);
        public static readonly DependencyProperty ListModifiedCommandProperty = Register("ListModifiedCommand", typeof(ICommand), null);
        public static readonly DependencyProperty EditButtonCommandProperty = Register("EditButtonCommand", typeof(ICommand), null);
        public static readonly DependencyProperty EditButtonCommandParProperty = Register("EditButtonCommandPar", typeof(string), string.Empty);
        public static readonly DependencyProperty AddEditItemCommandProperty = Register("AddEditItemCommand", typeof(ICommand), null);
        public static readonly DependencyProperty EditItemCommandProperty = Register("EditItemCommand", typeof(ICommand), null);
        public static readonly DependencyProperty DeleteItemCommandProperty = Register("DeleteItemCommand", typeof(ICommand), null);
        public static readonly DependencyProperty NoItemsTextProperty = Register("NoItemsText", typeof(string), null);
        public static readonly DependencyProperty CanEditProperty = Register("CanEdit", typeof(bool), true);
        /// <summary>
        /// The callback uses validationHelper, which the constructor creates before any value can
        /// be set on the instance.
        /// </summary>
        public static readonly DependencyProperty ValidationProperty =
            DependencyProperty.Register("Validation", typeof(IValidation), typeof(GridListBox),
            new UIPropertyMetadata(null, (d, e) => ((GridListBox)d).validationHelper.HandleValidation(e.NewValue as IValidation)));

        private readonly ValidationHelper validationHelper;

        public GridListBox()
        {
            // Validation errors are tied to ItemsSource.
            validationHelper = new ValidationHelper(this, ItemsSourceProperty);
        }

        private static DependencyProperty Register(string name, System.Type type, object defaultValue)
        {
            return DependencyProperty.Register(name, type, typeof(GridListBox), new UIPropertyMetadata(defaultValue));
        }

        /// <summary>
        /// These have getters only; the commands are supplied through the dependency properties.
        /// </summary>
        public ICommand ListModifiedCommand { get { return (ICommand)GetValue(ListModifiedCommandProperty); } }
        public ICommand AddEditItemCommand { get { return (ICommand)GetValue(AddEditItemCommandProperty); } }
        public ICommand EditItemCommand { get { return (ICommand)GetValue(EditItemCommandProperty); } }
        public ICommand DeleteItemCommand { get { return (ICommand)GetValue(DeleteItemCommandProperty); } }

        public bool CanEdit
        {
            get { return (bool)GetValue(CanEditProperty); }
            set { SetValue(CanEditProperty, value); }
        }

        /// <summary>
        /// Plain CLR properties, so they cannot be bound or styled. Reordering is off unless it is
        /// set.
        /// </summary>
        public bool AllowReorder { get; set; }
        public bool AllowEdit { get; set; } = true;
        public bool AllowDelete { get; set; } = true;
        public bool NoDelete { get; set; }
        public string NoItemsShortText { get; set; }

        public string NoItemsText
        {
            get { return (string)GetValue(NoItemsTextProperty); }
            set { SetValue(NoItemsTextProperty, value); }
        }

        public string ValidationPath
        {
            get { return validationHelper.Path; }
            set { validationHelper.Path = value; }
        }

        public IList<string> ValidationErrors
        {
            // Never null. When the helper has no list, a new empty one is returned, and adding to
            // it changes nothing.
            get { return validationHelper.ValidationErrors ?? new List<string>(); }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // When the box cannot be edited or is disabled, every key goes to the base ListBox.
            if (CanEdit && IsEnabled)
            {
                bool ctrl = (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control;
                switch (e.Key)
                {
                    case Key.Insert:
                        // Insert passes no parameter. The key is handled only if the command
                        // actually ran.
                        e.Handled = Run(AllowEdit ? AddEditItemCommand : null, null);
                        break;
                    case Key.Enter:
                        e.Handled = SelectedItem != null && Run(AllowEdit ? EditItemCommand : null, SelectedItem);
                        break;
                    case Key.Delete:
                        // AllowDelete false or NoDelete true each block deletion.
                        e.Handled = SelectedItem != null && Run(AllowDelete && !NoDelete ? DeleteItemCommand : null, SelectedItem);
                        break;
                    case Key.Up:
                    case Key.Down:
                        // Plain Up/Down, or Ctrl with reordering off, fall through to normal
                        // selection movement.
                        if (ctrl && AllowReorder)
                            e.Handled = Move(e.Key == Key.Up ? -1 : 1);
                        break;
                }
            }
            // Keys whose command was blocked or could not execute keep the default ListBox
            // handling.
            if (!e.Handled)
                base.OnKeyDown(e);
        }

        protected override void OnMouseDoubleClick(MouseButtonEventArgs e)
        {
            // The base handling runs first. The event is not marked handled.
            base.OnMouseDoubleClick(e);
            if (CanEdit && IsEnabled && AllowEdit && SelectedItem != null)
                Run(EditItemCommand, SelectedItem);
        }

        private bool Run(ICommand command, object parameter)
        {
            // A null command stands for a blocked action. Both it and a false CanExecute leave the
            // key unhandled.
            if (command == null || !command.CanExecute(parameter))
                return false;
            command.Execute(parameter);
            // Runs after the command with the whole ItemsSource, and without a CanExecute check.
            ListModifiedCommand?.Execute(ItemsSource);
            return true;
        }

        /// <summary>
        /// Moves the selected item one place within the list it came from.
        /// </summary>
        private bool Move(int step)
        {
            // SelectedIndex is used as the list index, which holds while the view shows the source
            // in its own order.
            var list = ItemsSource as IList;
            int index = SelectedIndex;
            int target = index + step;
            // With three items, moving index 2 down gives target 3 and is refused. With no
            // selection, index is -1 and the move is also refused.
            if (list == null || list.IsReadOnly || index < 0 || target < 0 || target >= list.Count)
                return false;
            object item = list[index];
            // Remove, then insert at the target. For example, [A,B,C] with A moved down becomes
            // [B,C], then [B,A,C].
            list.RemoveAt(index);
            list.Insert(target, item);
            // The removal may clear the selection, so it is set again on the moved item.
            SelectedIndex = target;
            ListModifiedCommand?.Execute(ItemsSource);
            return true;
        }
    }
}
