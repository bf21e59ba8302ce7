/*
 * Supplies an inline property-grid editor that shows the property Value in a Spinner, bound
 * two-way so spinner changes reach the property. The editor also exposes Fonts, a list of the
 * system font families sorted by Source name, built on first read and cached in a field.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Activities.Presentation.PropertyEditing;

namespace SYTAREX.UI.Controls.Design.TypeEditor
{
    public class IntegerEditor : PropertyValueEditor
    {

        /// <summary>
        /// Null until Fonts is first read; after that it holds the sorted list and is reused.
        /// </summary>
        private List<FontFamily> fonts;

        public IntegerEditor()
        {
            this.InlineEditorTemplate = new DataTemplate();

            var check = new FrameworkElementFactory(typeof(Spinner));
            Binding readOnlyBinding = new Binding("Value");
            // TwoWay so that an edit writes back to the property Value.
            readOnlyBinding.Mode = BindingMode.TwoWay;
            check.SetValue(Spinner.ValueProperty, readOnlyBinding);
            Binding fonts = new Binding("Fonts");
            // Source is this editor because the template's data context is the PropertyValue, not
            // the editor.
            fonts.Source = this;
            check.SetValue(LookupCombo.ItemsSourceProperty, fonts);
            check.SetValue(LookupCombo.SelectedValuePathProperty, "Source");
            check.SetValue(Control.BorderThicknessProperty, new Thickness(0));

            DataTemplate template = new DataTemplate();
            var textBlock = new FrameworkElementFactory(typeof(TextBlock));
            Binding source = new Binding("Source");
            textBlock.SetValue(TextBlock.TextProperty, source);
            textBlock.SetValue(TextBlock.FontFamilyProperty, source);
            textBlock.SetValue(TextBlock.FontSizeProperty, 15.0);
            textBlock.SetValue(FrameworkElement.MaxHeightProperty, 20.0);
            template.VisualTree = textBlock;
            check.SetValue(LookupCombo.ItemTemplateProperty, template);

            this.InlineEditorTemplate.VisualTree = check;

        }

        public List<FontFamily> Fonts
        {
            get
            {
                // Built once per editor instance; later reads return the same list even if the
                // installed fonts change.
                if (fonts == null)
                {
                    var orderdFonts = System.Windows.Media.Fonts.SystemFontFamilies.OrderBy(f => f.Source);
                    fonts = orderdFonts.ToList();
                }
                return fonts;
            }
        }
    }
}
