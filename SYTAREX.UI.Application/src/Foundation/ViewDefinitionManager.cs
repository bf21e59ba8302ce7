/*
 * Plain data classes describing how views are laid out and configured: per-user subscription
 * items, saved column layout, placement of controls in grid cells, and per-control property bags.
 * The control-specific property classes derive from ViewElementProperties to share its sizing and
 * layout settings, except DataGridProperties, which stands alone. Nullable properties let a
 * setting stay unset, distinct from false or zero, while non-nullable ones fall back to their
 * type's default.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using SYTAREX.Service;

namespace SYTAREX.UI.Application.Foundation
{
    /// <summary>
    /// Bundles dispatch subscription items for one user with a timestamp held as a long.
    /// </summary>
    internal class SubscribeData
    {
        public int UserId { get; set; }
        public List<DispatchSubsrcibeData> Items { get; set; }
        public long TimeStamp { get; set; }
    }

    /// <summary>
    /// One column's saved layout, matched by ElementName; a null DisplayIndex or Width means that
    /// setting was not saved.
    /// </summary>
    public class ViewColumnData
    {
        public int? DisplayIndex { get; set; }
        public double? Width { get; set; }
        public string ElementName { get; set; }
    }

    /// <summary>
    /// Places a named control in a row and column of its parent control, with spans; ParentControl
    /// links instances into a chain up through enclosing controls.
    /// </summary>
    public class ViewControlInstanceProperties
    {
        /// <summary>
        /// Both spans default to 1, so the control fills a single cell.
        /// </summary>
        public ViewControlInstanceProperties(string elementName, ViewControlInstanceProperties parentControl,
            int row, int column)
            : this()
        {
            ElementName = elementName;
            ParentControl = parentControl;
            Row = row;
            Column = column;
            RowSpan = 1;
            ColumnSpan = 1;
        }

        /// <summary>
        /// Chains to the private constructor like the other overload, so Key is always set.
        /// </summary>
        public ViewControlInstanceProperties(string elementName, ViewControlInstanceProperties parentControl,
            int row, int column, int rowSpan, int colSpan)
            : this()
        {
            ElementName = elementName;
            ParentControl = parentControl;
            Row = row;
            Column = column;
            RowSpan = rowSpan;
            ColumnSpan = colSpan;
        }

        /// <summary>
        /// Each instance gets a fresh Guid Key, so two placements of the same element in the same
        /// cell still differ; the public setter can overwrite it.
        /// </summary>
        private ViewControlInstanceProperties()
        {
            this.Key = Guid.NewGuid();
        }

        public string ElementName { get; set; }
        public ViewControlInstanceProperties ParentControl { get; set; }
        public int Row { get; set; }
        public int Column { get; set; }
        public int RowSpan { get; set; }
        public int ColumnSpan { get; set; }
        public Guid Key { get; set; }
        public string MoreInfoImage { get; set; }
        public object ExtraData { get; set; }
    }

    public class CheckBoxProperties : ViewElementProperties
    {
        public bool? IsThreeStateCheckBox
        {
            get;
            set;
        }
    }

    public class MainValveDelayProperties : ViewElementProperties
    {
        /// <summary>
        /// Non-nullable, so it is false unless set.
        /// </summary>
        public bool Open { get; set; }
    }

    public class ComboBoxProperties : ViewElementProperties
    {
        public string NotSelectedText
        {
            get;
            set;
        }
        public bool? IsSelectionComboBox
        {
            get;
            set;
        }
        public bool? UseOnlyBasicDropDown
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Does not derive from ViewElementProperties, so it has none of the shared sizing or layout
    /// settings.
    /// </summary>
    public class DataGridProperties
    {
        public bool? CanUserAddRows { get; set; }
        public bool? CanUserDeleteRows { get; set; }
        public bool? IsList { get; set; }
        public bool? CanUserReorderColumns { get; set; }
        public bool? CanUserResizeColumns { get; set; }
        public bool? CanUserResizeRows { get; set; }
        public bool? CanUserSortColumns { get; set; }
        public ScrollBarVisibility? HorizontalScrollBar { get; set; }
        public ScrollBarVisibility? VerticalScrollBar { get; set; }
        public bool? CanFullScreen { get; set; }
        public bool? HasGrouping { get; set; }
        public int? FreezedColumns { get; set; }
        public bool? IsReadOnly { get; set; }

        /// <summary>
        /// This nested three-value enum is the type used by HorizontalScrollBar and
        /// VerticalScrollBar here, not the WPF scroll bar enum.
        /// </summary>
        public enum ScrollBarVisibility
        {
            Auto,
            Hidden,
            Visible
        }
    }

    public class FileChooserProperties : ViewElementProperties
    {
        public string Filter
        {
            get;
            set;
        }
    }

    public class FormattedTextBlockProperties : ViewElementProperties
    {
        public bool? WordWrap
        {
            get;
            set;
        }
    }

    public class ListBoxProperties : ViewElementProperties
    {
        public string NotSelectedText
        {
            get;
            set;
        }

        public string NotSelectedShortText
        {
            get;
            set;
        }
        /// <summary>
        /// These flags are non-nullable, so unlike the nullable settings elsewhere they default to
        /// false rather than staying unset.
        /// </summary>
        public bool SingleSelection { get; set;}
        public bool ShowDescription { get; set; }
        public bool NoDelete { get; set; }
        public bool AlwaysShowEdit { get; set; }
    }

    public class NumericTextBoxProperties : ViewElementProperties
    {
        /// <summary>
        /// Non-nullable, so an unset value is UpdateSourceTrigger.Default, the enum's zero value.
        /// </summary>
        public System.Windows.Data.UpdateSourceTrigger UpdateType
        {
            get;
            set;
        }
    }

    public class TabControlProperties : ViewElementProperties
    {
        public bool? IsSmall
        {
            get;
            set;
        }
    }

    public class TabItemProperties : ViewElementProperties
    {
        public bool? IsSmall
        {
            get;
            set;
        }

        public string VisibilityBinding
        {
            get;
            set;
        }
    }

    public class TextBoxProperties : ViewElementProperties
    {
        public bool? IsPassword
        {
            get;
            set;
        }

        public bool? MultiLine
        {
            get;
            set;
        }

        public bool? ReadOnly
        {
            get;
            set;
        }

        public bool? UseTransparentColors
        {
            get;
            set;
        }

        public TextAlignment? Alignment //Align the text inside the TextBox (between the Min/Max width)
        {
            get;
            set;
        }
    }

    public class MenuButtonProperties : ViewElementProperties
    {
        /// <summary>
        /// Non-nullable, so it defaults to false.
        /// </summary>
        public bool MultiSelect
        {
            get;
            set;
        }

        public string Title
        {
            get;
            set;
        }
    }

    public class TimeSpinnerProperties : ViewElementProperties
    {
        public bool? IsTimeDuration
        {
            get;
            set;
        }
        public bool? AllowSeconds
        {
            get;
            set;
        }
        public int? MinValue
        {
            get;
            set;
        }
        public int? MaxValue
        {
            get;
            set;
        }
        /// <summary>
        /// A nullable byte, so any value given lies between 0 and 255.
        /// </summary>
        public byte? SecondResolution
        {
            get;
            set;
        }
        public bool? CanEnableDisable
        {
            get;
            set;
        }
    }

    public class ToolBarButtonProperties : ViewElementProperties
    {
        public bool? Focusable { get; set; }
    }

    public class ToolBarToggleButtonProperties : ViewElementProperties
    {
        /// <summary>
        /// Both default to EditMode, the first enum member, when not set.
        /// </summary>
        public ImageTypes Image { get; set; }
        public ImageTypes CheckedImage { get; set; }

        public enum ImageTypes
        {
            EditMode,
            ExitEditMode
        }
    }

    /// <summary>
    /// Base for the control property bags; every setting here is nullable, so each can stay unset.
    /// </summary>
    public class ViewElementProperties
    {
        public bool? NoInGrid
        {
            get;
            set;
        }

        public double? MinWidth
        {
            get;
            set;
        }

        public double? MaxWidth
        {
            get;
            set;
        }

        public string ToolTipWarning
        {
            get;
            set;
        }

        public bool? OnlyLeftToRight //To express only in left to right
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Saved per-grid customization combining the FreezedColumns setting, per-column layouts from
    /// ViewColumnData, whether the detail view is hidden, and the sort order as a
    /// SortDescriptionCollection.
    /// </summary>
    public class ViewGridCustomization
    {
        public int? FreezedColumns { get; set; }
        public List<ViewColumnData> Columns { get; set; }
        public bool? HideDetailView { get; set; }
        public SortDescriptionCollection SortDescriptions { get; set; }
    }
}
