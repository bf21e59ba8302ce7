/*
 * Stores the color of a SolidColorBrush as a SerializedColor so the brush can be serialized, and
 * GetBrush makes a new SolidColorBrush of that color.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace SYTAREX.UI.Controls.Design.TypeSerialization
{
    [Serializable, DataContract]
    public class SerializedSolidBrush 
    {
        [DataMember, Browsable(false)]
        public SerializedColor Color { get; set; }

        public SerializedSolidBrush()
        {
        }

        public SerializedSolidBrush(System.Windows.Media.SolidColorBrush brush) 
        {
            this.Color = new SerializedColor(brush.Color);
        }

        public System.Windows.Media.Brush GetBrush()
        {
            // Without a color there is no brush to build, so null is returned.
            if (this.Color == null)
            {
                return null;
            }
            return new System.Windows.Media.SolidColorBrush() { Color = this.Color.GetColor() };
        }
    }
}
