/*
 * Provides a property-grid editor for Brush values. The constructor builds an inline template with
 * a 16×16 swatch of the current brush and a small button that requests Dialog edit mode.
 * ShowDialog opens a brush-picking window near the mouse pointer, shows it through SmallDialog
 * with an owner window, and copies the picked brush back into the property. editor_Closed is
 * hooked before the window is shown, so closing the editor also closes the window found for it.
 */
using System;
using System.Activities.Presentation.PropertyEditing;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media;
using System.Activities.Presentation.Model;
using System.Windows.Data;
using SYTAREX.UI.Controls.Design.Editor;

namespace SYTAREX.UI.Controls.Design.TypeEditor
{
    public class BrushEditor : DialogPropertyValueEditor
    {

        public BrushEditor()
        {
            this.InlineEditorTemplate = new DataTemplate();

            FrameworkElementFactory panel = new FrameworkElementFactory(typeof(DockPanel));
            // With LastChildFill off, the swatch, the last child added, keeps its fixed size on
            // the left instead of stretching across the space the button leaves.
            panel.SetValue(DockPanel.LastChildFillProperty, false);

            FrameworkElementFactory text = new FrameworkElementFactory(typeof(Border));
            text.SetValue(Border.BorderBrushProperty, Brushes.LightGray);
            text.SetValue(Border.BorderThicknessProperty, new Thickness(1));
            text.SetValue(Border.HeightProperty, 16.0);
            text.SetValue(Border.WidthProperty, 16.0);
            // The path is relative to the PropertyValue the property grid uses as data context, so
            // the border paints the brush itself; a null Value leaves the swatch empty.
            Binding readOnlyBinding = new Binding("Value");
            text.SetBinding(Border.BackgroundProperty, readOnlyBinding);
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

        public override void ShowDialog(PropertyValue propertyValue, System.Windows.IInputElement commandSource)
        {
            Brush brush = propertyValue.Value as Brush;
            Editor.BrushEditor editor = new Editor.BrushEditor(brush);
            var pos = System.Windows.Forms.Control.MousePosition;
            editor.UpdateDisplayFromBrush();
            var screenHeight = System.Windows.SystemParameters.FullPrimaryScreenHeight;
            var screenWidth = System.Windows.SystemParameters.FullPrimaryScreenWidth;
            // Moves the window up when it would run off the bottom of the primary screen, with a
            // 20-unit margin: for Height 400, pointer Y 900 and screen height 1040, 1300 exceeds
            // 1040, so Y becomes 1040 − 400 − 20 = 620.
            if (editor.Height + pos.Y > screenHeight)
            {
                pos.Y = (int)(screenHeight - editor.Height - 20);
            };
            var owner = Utils.GetWindow(commandSource);
            if (owner == null)
            {
                owner = System.Windows.Application.Current.MainWindow; ;
            }

            editor.Closed += this.editor_Closed;

            SmallDialog.ShowDialog(editor, owner, "Choose Brush", WindowStartupLocation.CenterScreen, new Point(pos.X, pos.Y));
            // Any Result other than true leaves the property as it was.
            if (editor.Result == true)
            {
                brush = editor.Brush;
                propertyValue.Value = brush;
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
