/*
 * Lets the property grid pick a lookup item for a property. The inline template shows the Name of
 * the current value beside a button that requests Dialog edit mode, and ShowDialog opens a
 * selection window. ShowDialog finds the designer element that owns the property and asks it for
 * its available items. It passes the current value, the element and those items to
 * Editor.ElementSelectorEditor. The window is placed near the mouse pointer and shown through
 * SmallDialog, and its SelectedValue is written back only when Result is true.
 */
using System;
using System.Text;
using System.Activities.Presentation.PropertyEditing;
using System.Windows.Controls;
using System.Windows;
using System.Activities.Presentation.Model;
using System.Windows.Data;
using SYTAREX.UI.Controls.Design.Editor;
using SYTAREX.Resources;
using System.Activities.Presentation.Converters;
using System.Reflection;
using SYTAREX.Common;

namespace SYTAREX.UI.Controls.Design.TypeEditor
{
    public class ElementSelectorEditor : DialogPropertyValueEditor
    {

        public ElementSelectorEditor()
        {
            this.InlineEditorTemplate = new DataTemplate();

            FrameworkElementFactory panel = new FrameworkElementFactory(typeof(DockPanel));
            panel.SetValue(DockPanel.LastChildFillProperty, false);

            FrameworkElementFactory text = new FrameworkElementFactory(typeof(TextBlock));
            // Value.Name reads the Name of the lookup item held in the property; when Value is
            // null the path cannot resolve and the text stays empty.
            Binding readOnlyBinding = new Binding("Value.Name");
            text.SetBinding(TextBlock.TextProperty, readOnlyBinding);
            text.SetValue(DockPanel.DockProperty, Dock.Left);

            FrameworkElementFactory editButton = new FrameworkElementFactory(typeof(EditModeSwitchButton));
            editButton.SetValue(EditModeSwitchButton.TargetEditModeProperty,
                                PropertyContainerEditMode.Dialog);
            editButton.SetValue(DockPanel.DockProperty, Dock.Right);
            editButton.SetValue(FrameworkElement.HeightProperty, 16.0);
            editButton.SetValue(FrameworkElement.WidthProperty, 16.0);

            panel.AppendChild(editButton);
            panel.AppendChild(text);


            this.InlineEditorTemplate.VisualTree = panel;
        }

        /// <summary>
        /// Because the method is async void, the caller gets control back at the first await, and
        /// the window only opens once GetAvailableItems completes.
        /// </summary>
        public override async void ShowDialog(PropertyValue propertyValue, System.Windows.IInputElement commandSource)
        {
            ILookupData selectedPropertyValue = propertyValue.Value as ILookupData;

            // The converter maps the property entry to the ModelItem of the activity that owns it;
            // the cast gives null if it returns anything else.
            var modelPropertyEntry = new ModelPropertyEntryToOwnerActivityConverter().Convert(propertyValue.ParentProperty, typeof(ModelItem), false, null);

            ModelItem model = modelPropertyEntry as ModelItem;

            // Reads a non-public instance field named instance from the concrete ModelItem type by
            // reflection; the code needs that field to exist and to hold the IBaseElementUserData
            // whose items are listed.
            IBaseElementUserData instance = model.GetType().GetField("instance", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(model) as IBaseElementUserData;

            ILookupData current = selectedPropertyValue;
            IBaseElementUserData element = instance;

            var lookupItems = await instance.GetAvailableItems();

            Editor.ElementSelectorEditor editor = new Editor.ElementSelectorEditor(current, element, lookupItems);
            var pos = System.Windows.Forms.Control.MousePosition;
            var screenHeight = System.Windows.SystemParameters.FullPrimaryScreenHeight;
            var screenWidth = System.Windows.SystemParameters.FullPrimaryScreenWidth;
            // Moves the window up so its bottom stays 20 units above the bottom of the primary
            // screen.
            if (editor.Height + pos.Y > screenHeight)
            {
                pos.Y = (int)(screenHeight - editor.Height - 20);
            };

            var owner = Utils.GetWindow(commandSource);
            if (owner == null)
            {
                owner = System.Windows.Application.Current.MainWindow;
            }

            editor.Closed += this.editor_Closed;

            SmallDialog.ShowDialog(editor, owner, SytarexDictionary.ChooseFromTheList, WindowStartupLocation.CenterScreen, new Point(pos.X, pos.Y));
            if (editor.Result == true)
            {
                propertyValue.Value = editor.SelectedValue;
            }
        }

        private void editor_Closed(object sender, EventArgs e)
        {
            var win = Utils.GetWindow(sender);
            if (win != null)
            {
                win.Close();
            }
        }
    }
}
