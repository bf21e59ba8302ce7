using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace SYTAREX.UI.Controls
{
    public class SytarexExpander : Expander
    {
        public SytarexExpander()
        {
        }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
        }

        static SytarexExpander()
        {
            // Makes a style keyed by SytarexExpander apply instead of the plain Expander style.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SytarexExpander), new FrameworkPropertyMetadata(typeof(SytarexExpander)));
        }
    }
}
