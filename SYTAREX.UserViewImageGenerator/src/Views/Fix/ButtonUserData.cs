using System.Runtime.Serialization;
using System.Windows;
using System.Windows.Controls;
using SYTAREX.UI.Controls.Design;

namespace SYTAREX.UI.Presentation.Views.Fix
{
    /// <summary>
    /// A button of a user view that opens another view (TargetView, a view id).
    /// </summary>
    [DataContract]
    public class ButtonUserData : BaseUserFormData
    {
        [DataMember]
        public int TargetView { get; set; }

        [DataMember]
        public string Text { get; set; }

        protected override FrameworkElement CreateVisual()
        {
            return new Button { Content = Text };
        }
    }
}
