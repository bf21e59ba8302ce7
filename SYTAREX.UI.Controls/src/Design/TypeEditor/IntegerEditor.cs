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

        private List<FontFamily> fonts;

        public IntegerEditor()
        {
            this.InlineEditorTemplate = new DataTemplate();

            var check = new FrameworkElementFactory(typeof(Spinner));
            Binding readOnlyBinding = new Binding("Value");
            // TwoWay so that an edit writes back to the property Value.
            readOnlyBinding.Mode = BindingMode.TwoWay;
            check.SetValue(Spinner.ValueProperty, readOnlyBinding);
            check.SetValue(Control.BorderThicknessProperty, new Thickness(0));

            this.InlineEditorTemplate.VisualTree = check;

        }

        public List<FontFamily> Fonts
        {
            get
            {
                // Built on first use and kept for this editor's lifetime. Ordering by Source sorts
                // the list by family name.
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
