using SYTAREX.Common;
using System;
using System.Collections;
using System.Linq;
using System.Windows.Controls;

namespace SYTAREX.UI.Controls.Design.Editor
{
    /// <summary>
    /// Dialog content of an element property: the items the element can show, by name, with the
    /// current one selected, and OK/Cancel. OK sets Result and SelectedValue; both buttons raise
    /// Closed.
    /// </summary>
    public class ElementSelectorEditor : UserControl, ICustomEditor
    {
        private readonly ListBox list = new ListBox { Height = 300, Width = 260, DisplayMemberPath = "Name" };

        public ElementSelectorEditor(ILookupData current, IBaseElementUserData element, IList lookupItems)
        {
            Height = 350;
            list.ItemsSource = lookupItems;
            if (current != null && lookupItems != null)
                list.SelectedItem = lookupItems.OfType<ILookupData>().FirstOrDefault(i => i.Id == current.Id && i.ItemType == current.ItemType);
            SelectedValue = current;
            list.MouseDoubleClick += (s, e) => Ok();
            Content = EditorButtons.Layout(list, Ok, Cancel);
        }

        public event EventHandler<EventArgs> Closed;

        public bool? Result { get; set; }

        public ILookupData SelectedValue { get; private set; }

        private void Ok()
        {
            SelectedValue = list.SelectedItem as ILookupData;
            Result = true;
            Closed?.Invoke(this, EventArgs.Empty);
        }

        private void Cancel()
        {
            Result = false;
            Closed?.Invoke(this, EventArgs.Empty);
        }
    }
}
