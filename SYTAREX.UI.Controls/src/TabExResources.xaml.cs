/*
 * Loads its XAML-defined content on construction and exposes the entry keyed
 * DefaultContentTabHeader as a ContentControl.
 */
using System.Windows.Controls;

namespace SYTAREX.UI.Controls
{
    public partial class TabExResources
    {
        public TabExResources()
        {
            InitializeComponent();
        }

        public ContentControl DefaultContentTabHeader
        {
            // The as cast yields null when that entry is not a ContentControl.
            get { return this["DefaultContentTabHeader"] as ContentControl; }
        }        
    }
}
