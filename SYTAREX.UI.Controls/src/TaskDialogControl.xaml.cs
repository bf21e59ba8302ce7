/*
 * Chooses the DataTemplate for text shown in the header, content, detail and footer areas of the
 * TaskDialog. Each of the four subclasses passes one fixed resource name to the shared base
 * selector. The base selector returns a presenter's own ContentTemplate if it has one. For string
 * items, it looks up that name under a ComponentResourceKey owned by TaskDialog in the current
 * application's resources. Any other item gets no template from the selector.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace SYTAREX.UI.Controls
{
    #region TextDataTemplateSelector base class
    /// <summary>
    /// Template selector class for text templates.
    /// </summary>
    internal abstract class TextDataTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// Resource name combined with typeof(TaskDialog) to form the lookup key, for example
        /// "headerDataTemplate" for the header selector.
        /// </summary>
        private readonly string _templateName;

        protected TextDataTemplateSelector(string templateName)
        {
            _templateName = templateName;
        }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            var cp = container as ContentPresenter;
            // A template already set on the ContentPresenter takes precedence, so the selector
            // never replaces one a caller supplied.
            if (cp != null && cp.ContentTemplate != null)
            {
                return cp.ContentTemplate;
            }

            // Only display text if content is text
            if (item is string)
            {
                var templateKey = new ComponentResourceKey(typeof(TaskDialog), _templateName);
                // TryFindResource yields null when the key is missing, and the "as" cast yields
                // null when the resource is not a DataTemplate.
                return System.Windows.Application.Current.TryFindResource(templateKey)
                    as DataTemplate;
            }

            // Non-string content, null included, falls through to here.
            return null;
        }
    }
    #endregion

    #region HeaderDataTemplateSelector class
    /// <summary>
    /// Header text template selector.
    /// </summary>
    internal class HeaderDataTemplateSelector : TextDataTemplateSelector
    {
        public HeaderDataTemplateSelector()
            : base("headerDataTemplate") { }
    }
    #endregion

    #region ContentDataTemplateSelector class
    /// <summary>
    /// Content text template selector.
    /// </summary>
    internal class ContentDataTemplateSelector : TextDataTemplateSelector
    {
        public ContentDataTemplateSelector() : base("contentDataTemplate") { }
    }
    #endregion

    #region DetailDataTemplateSelector class
    /// <summary>
    /// Details text template selector.
    /// </summary>
    internal class DetailDataTemplateSelector : TextDataTemplateSelector
    {
        public DetailDataTemplateSelector() : base("detailDataTemplate") { }
    }
    #endregion

    #region FooterDataTemplateSelector class
    /// <summary>
    /// Footer text template selector.
    /// </summary>
    internal class FooterDataTemplateSelector : TextDataTemplateSelector
    {
        public FooterDataTemplateSelector() : base("footerDataTemplate") { }
    }
    #endregion
}
