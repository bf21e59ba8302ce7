/*
 * Tab item whose template is expected to supply a combo box part and a content presenter part, and
 * which uses its own default style.
 */
using System.Windows;
using System.Windows.Controls;

namespace SYTAREX.UI.Controls
{
    [TemplatePart(Name = "PART_tabHeaderComboBox", Type = typeof(ComboBox))]
    [TemplatePart(Name = "Content", Type = typeof(ContentPresenter))]
    public class ContentTabItem : TabItem
    {
        
        
        static ContentTabItem()
        {
            // Without this override, WPF would apply the base TabItem style to this type.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ContentTabItem), new FrameworkPropertyMetadata(typeof(ContentTabItem)));
        }
       
        public ContentTabItem()
            : base()
        {
            
        }
    }

}
