/*
 * Pairs a gradient offset with a SerializedColor so one stop of a gradient brush can be
 * serialized; the gradient brush types build one per stop and read Offset and Color back when
 * recreating the brush.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace SYTAREX.UI.Controls.Design.TypeSerialization
{
    [Serializable, DataContract, Browsable(false)]
    public class SerializedGradientStop
    {
        [DataMember, Browsable(false)]
        public double Offset { get; set; }
        [DataMember, Browsable(false)]
        public SerializedColor Color { get; set; }

        public SerializedGradientStop()
        {
        }

        public SerializedGradientStop(double offset, System.Windows.Media.Color color)
        {
            this.Offset = offset;
            this.Color = new SerializedColor(color);
        }

        /// <summary>
        /// Keeps the given SerializedColor instance rather than a copy, so changes made to it show
        /// through this stop.
        /// </summary>
        public SerializedGradientStop(double offset, SerializedColor color)
        {
            this.Offset = offset;
            this.Color = color;
        }
    }
}
