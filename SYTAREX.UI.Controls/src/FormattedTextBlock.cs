using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Windows.Media;

namespace SYTAREX.UI.Controls
{
    /// <summary>
    /// TextBlock whose content is rebuilt from a string of inline XAML markup each time
    /// FormattedText is set; the string is parsed, not shown as literal text.
    /// </summary>
    public class FormattedTextBlock : TextBlock
    {
        /// <summary>
        /// Identifies the FormattedText dependency property.
        /// </summary>
        public static readonly DependencyProperty FormattedTextProperty =
            DependencyProperty.Register("FormattedText",
            typeof(string), typeof(FormattedTextBlock),
            new UIPropertyMetadata(string.Empty, OnFormattedTextChanged));

        /// <summary>
        /// Gets/sets a formatted string that updates the content of
        /// this TextBlock.
        /// </summary>
        public string FormattedText
        {
            get { return (string)GetValue(FormattedTextProperty); }
            set { SetValue(FormattedTextProperty, value); }
        }

        /// <summary>
        /// FormattedText property changed handler.
        /// </summary>
        /// <param name="d">FormattedTextBlock that changed its FormattedText.</param>
        /// <param name="e">Event arguments.</param>
        private static void OnFormattedTextChanged(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            var formattedTextBlock = d as FormattedTextBlock;
            // The cast is unchecked: the callback is registered only for this type, so d is always
            // a FormattedTextBlock here.
            formattedTextBlock.BuildFormattedText(
                e.NewValue as string);
        }

        /// <summary>
        /// Updates the content to display a formatted string.
        /// </summary>
        /// <param name="formattedText">Formatted string.</param>
        private void BuildFormattedText(string formattedText)
        {
            var inlinesFromString = new System.Collections.Generic.List<Inline>();

            if (formattedText != null)
            {
                // Construct a TextBlock with a sentinel string.  The sentinel
                // is used as a parameter to XamlWriter.Save() later.

                var textBlockTemplate = new TextBlock();
                // The sentinel must not occur elsewhere in the serialized XAML, or Replace below
                // would also substitute the markup there.
                textBlockTemplate.Inlines.Add(new Run("@c^f%r"));

                // Convert the TextBlock into Xaml and then replace the
                // sentinel string with the formatted text.  The intent is
                // to build a fragment of Xaml that is free of extraneous
                // attributes that would, ordinarily, come from the Xaml
                // serializer.

                var xamlFromTemplate = XamlWriter.Save(textBlockTemplate);
                // formattedText is inserted unescaped, so it must be valid XAML content for a
                // TextBlock; a bare "<" or "&" makes the parse below fail.
                var xamlFromFormattedText = xamlFromTemplate.Replace(
                    "@c^f%r", formattedText);

                // Extract the inlines from the new TextBlock and copy them
                // into the inlines from this instance.  Copying was used
                // because assigning TextBlock.Inlines to a nonempty TextBlock
                // fails because that would involve two concurrent parents.

                try
                {
                    var fragment = XamlReader.Parse(xamlFromFormattedText);

                    // If parsing throws, textBlockTemplate still holds the sentinel TextBlock, so
                    // its single Run with the sentinel text is what gets displayed.
                    textBlockTemplate = fragment as TextBlock;
                }
                catch (Exception ex)
                {
                    // Parse failures are logged and swallowed so a bad markup string never escapes
                    // the property setter.
                    SYTAREX.Application.Helper.SytarexLogging.MainLogDebugMessage(ex.ToString());
                }
                // Cannot just assign TextBlock.Inlines because two concurrent
                // parents are not allowed.
                inlinesFromString = textBlockTemplate.Inlines.ToList();
            }

            // Clear runs even when formattedText is null, so null empties the block rather than
            // keeping the previous content.
            Inlines.Clear();
            Inlines.AddRange(inlinesFromString);
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public FormattedTextBlock()
        {
            FontFamily = new FontFamily("Arial");
            FontSize = 12;
            TextWrapping = TextWrapping.WrapWithOverflow;
            TextOptions.SetTextFormattingMode(this, TextFormattingMode.Display);
            TextOptions.SetTextRenderingMode(this, TextRenderingMode.ClearType);
        }
    }
}
