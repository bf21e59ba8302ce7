/*
 * A TextBlock for a grouped data grid header that builds its own Text from a group name, a caption
 * format string and an item count. A change to Caption or ItemsCount runs GetText, which formats
 * the count into the caption and then wraps the result as "name (caption)". GroupName has no
 * change callback, so its current value is read only when one of the other two changes. The
 * constructor sets Caption from a resource dictionary, which normally produces the first Text.
 */
using SYTAREX.Resources;
using System.Windows;
using System.Windows.Controls;

namespace SYTAREX.UI.Controls
{
    public class DataGridGroupHeaderTextBlock : TextBlock
    {
        #region GroupName

        public static readonly DependencyProperty GroupNameProperty = DependencyProperty.Register("GroupName"
             , typeof(string)
             , typeof(DataGridGroupHeaderTextBlock)
             , new UIPropertyMetadata(string.Empty));

        public string GroupName
        {
            get { return (string)GetValue(GroupNameProperty); }
            set { SetValue(GroupNameProperty, value); }
        }

        #endregion

        #region Caption

        /// <summary>
        /// Caption is used as a composite format string, with the count as argument {0}. A caption
        /// containing braces that are not valid format items makes string.Format throw when the
        /// text is rebuilt.
        /// </summary>
        public static readonly DependencyProperty CaptionProperty = DependencyProperty.Register("Caption"
             , typeof(string)
             , typeof(DataGridGroupHeaderTextBlock)
             , new UIPropertyMetadata(string.Empty, new PropertyChangedCallback(OnCaptionChanged)));

        public string Caption
        {
            get { return (string)GetValue(CaptionProperty); }
            set { SetValue(CaptionProperty, value); }
        }

        /// <summary>
        /// Each change rebuilds the whole Text from the current GroupName, Caption and ItemsCount.
        /// </summary>
        private static void OnCaptionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as DataGridGroupHeaderTextBlock).Text = (d as DataGridGroupHeaderTextBlock).GetText();
        }

        #endregion

        #region ItemsCount

        public static readonly DependencyProperty ItemsCountProperty = DependencyProperty.Register("ItemsCount"
             , typeof(int)
             , typeof(DataGridGroupHeaderTextBlock)
             , new UIPropertyMetadata(0, new PropertyChangedCallback(OnItemsCountChanged)));

        public int ItemsCount
        {
            get { return (int)GetValue(ItemsCountProperty); }
            set { SetValue(ItemsCountProperty, value); }
        }

        private static void OnItemsCountChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as DataGridGroupHeaderTextBlock).Text = (d as DataGridGroupHeaderTextBlock).GetText();
        }

        #endregion

        static DataGridGroupHeaderTextBlock()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(DataGridGroupHeaderTextBlock), new FrameworkPropertyMetadata(typeof(DataGridGroupHeaderTextBlock)));
        }

        private string GetText()
        {
            // Example: Caption "{0} items", ItemsCount 3 and GroupName "Open" give countText "3
            // items" and the final text "Open (3 items)".
            var countText = string.Format(Caption, ItemsCount);
            return string.Format("{0} ({1})", GroupName, countText);
        }

        public DataGridGroupHeaderTextBlock()
        {
            // Setting Caption here raises OnCaptionChanged only if the resource value differs from
            // the empty-string default. In that case Text is filled at creation, with count 0.
            Caption = SytarexDictionary.ItemsCountLabel;
        }
    }
}
