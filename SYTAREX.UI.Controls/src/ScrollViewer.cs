/*
 * Subclasses the WPF ScrollViewer without adding behavior; its static constructor makes theming
 * look up a default style keyed to this type.
 */
using System.Windows;

namespace SYTAREX.UI.Controls
{
    /// <summary>
    /// 自定义导航容器
    /// </summary>
    public class ScrollViewer : System.Windows.Controls.ScrollViewer
    {
        /// <summary>
        /// 潜在加载顺序
        /// </summary>
        public ScrollViewer() : base()
        {

        }

        /// <summary>
        /// 最先加载
        /// </summary>
        static ScrollViewer()
        {
            // Without this, the stock ScrollViewer template would apply; with it, a style keyed to
            // this type must be found, or no template is applied.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ScrollViewer), new FrameworkPropertyMetadata(typeof(ScrollViewer)));
        }
    }
}
