/*
 * Defines a lookless content control for one report settings section. It carries a header, a
 * header brush, a preview string, section content, an expanded flag and a separator flag for its
 * template to use. The preview string is wrapped in parentheses and written into the template's
 * lblSectionPreview TextBlock. That part exists only after the template is applied, so preview
 * changes made earlier are skipped, and OnApplyTemplate runs the update once the part has been
 * found.
 */
using System;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media;

namespace SYTAREX.UI.Controls
{
    public class ReportConfigSection : ContentControl
    {
        static public readonly DependencyProperty NoSeperatorProperty = DependencyProperty.Register("NoSeperator", typeof(Boolean), typeof(ReportConfigSection), new UIPropertyMetadata(false));
        /// <summary>
        /// Changing IsExpanded invalidates measure, arrange and render of this control and of its
        /// parent, and bindings to it are two-way unless they set another mode.
        /// </summary>
        static public readonly DependencyProperty IsExpandedProperty = DependencyProperty.Register("IsExpanded", typeof(Boolean), typeof(ReportConfigSection), new FrameworkPropertyMetadata(false,
                                                                            FrameworkPropertyMetadataOptions.AffectsMeasure |
                                                                            FrameworkPropertyMetadataOptions.AffectsArrange |
                                                                            FrameworkPropertyMetadataOptions.AffectsParentMeasure |
                                                                            FrameworkPropertyMetadataOptions.AffectsParentArrange |
                                                                            FrameworkPropertyMetadataOptions.AffectsRender |
                                                                            FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                                                                             new PropertyChangedCallback(IsExpandedChanged)));
        static public readonly DependencyProperty HeaderColorProperty = DependencyProperty.Register("HeaderColor", typeof(Brush), typeof(ReportConfigSection), new UIPropertyMetadata(Brushes.Black));
        static public readonly DependencyProperty SectionHeaderProperty = DependencyProperty.Register("SectionHeader", typeof(string), typeof(ReportConfigSection), new UIPropertyMetadata(string.Empty));
        static public readonly DependencyProperty SectionPreviewProperty = DependencyProperty.Register("SectionPreview", typeof(string), typeof(ReportConfigSection), new UIPropertyMetadata(string.Empty, OnSectionPreviewChanged));
        static public readonly DependencyProperty SectionContentProperty = DependencyProperty.Register("SectionContent", typeof(object), typeof(ReportConfigSection), new UIPropertyMetadata(null));

        //CONTROL_TEMPLATE_NAMES
        private TextBlock previewTextBlock;

        public Boolean NoSeperator
        {
            get { return (Boolean)GetValue(NoSeperatorProperty); }
            set { SetValue(NoSeperatorProperty, value); }
        }
        public Boolean IsExpanded
        {
            get { return (Boolean)GetValue(IsExpandedProperty); }
            set { SetValue(IsExpandedProperty, value); }
        }
        static void IsExpandedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ReportConfigSection r = d as ReportConfigSection;
            bool v = r.IsExpanded;
        }
        public Brush HeaderColor
        {
            get { return (Brush)GetValue(HeaderColorProperty); }
            set { SetValue(HeaderColorProperty, value); }
        }
        public string SectionHeader
        {
            get { return (string)GetValue(SectionHeaderProperty); }
            set { SetValue(SectionHeaderProperty, value); }
        }
        public string SectionPreview
        {
            get { return (string)GetValue(SectionPreviewProperty); }
            set { SetValue(SectionPreviewProperty, value); }
        }
        static void OnSectionPreviewChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ReportConfigSection r = d as ReportConfigSection;
            r.UpdatePreviewText();
        }
        /// <summary>
        /// Wraps the preview in parentheses and adds only the side that is missing. Examples: "2
        /// items" becomes "(2 items)", "(draft" becomes "(draft)", a lone "(" becomes "()", and
        /// null, empty or whitespace text clears the block.
        /// </summary>
        private void UpdatePreviewText()
        {
            // The part is null until OnApplyTemplate finds it, and stays null when the template
            // has no TextBlock of that name; the preview is then not shown.
            if (previewTextBlock == null)
                return;

            string preview = SectionPreview;
            if (string.IsNullOrWhiteSpace(preview))
            {
                previewTextBlock.Text = string.Empty;
                return;
            }

            if (!preview.StartsWith("(") || !preview.EndsWith(")"))
            {
                if (!preview.StartsWith("("))
                    preview = "(" + preview;
                if (!preview.EndsWith(")"))
                    preview = preview + ")";
            }

            previewTextBlock.Text = preview;
        }
        public object SectionContent
        {
            get { return GetValue(SectionContentProperty); }
            set { SetValue(SectionContentProperty, value); }
        }
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // The as-cast leaves the field null if the part is missing or is not a TextBlock.
            previewTextBlock = GetTemplateChild("lblSectionPreview") as TextBlock;
            // Shows any SectionPreview value that was set before the template existed.
            UpdatePreviewText();
        }
        static ReportConfigSection()
        {
            // Makes the control pick up a default style keyed by its own type from theme
            // resources, instead of ContentControl's style.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ReportConfigSection), new FrameworkPropertyMetadata(typeof(ReportConfigSection)));
        }
    }
}
