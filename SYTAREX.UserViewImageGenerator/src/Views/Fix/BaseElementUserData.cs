using System.Runtime.Serialization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using SYTAREX.Application;
using SYTAREX.UI.Controls.Design;

namespace SYTAREX.UI.Presentation.Views.Fix
{
    /// <summary>
    /// An item of a user view that stands for an entity of the system (a valve, a meter, a
    /// sensor...): its type and id, shown as a framed label.
    /// </summary>
    [DataContract]
    public class BaseElementUserData : BaseUserFormData
    {
        [DataMember]
        public IccEntityType EntityType { get; set; }

        [DataMember]
        public int EntityId { get; set; }

        protected override FrameworkElement CreateVisual()
        {
            return new Border
            {
                BorderBrush = Brushes.Gray,
                BorderThickness = new Thickness(1),
                Background = Brushes.WhiteSmoke,
                Child = new TextBlock { Text = EntityType + " " + EntityId, TextWrapping = TextWrapping.Wrap, Margin = new Thickness(2) }
            };
        }
    }
}
