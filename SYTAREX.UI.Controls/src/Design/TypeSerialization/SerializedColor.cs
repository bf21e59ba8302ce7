/*
 * Holds the four channels of a WPF Color as plain bytes so the color can pass through
 * data-contract serialization; the constructor copies A, R, G and B, and GetColor rebuilds an
 * equal Color with FromArgb.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace SYTAREX.UI.Controls.Design.TypeSerialization
{
    [Serializable, DataContract]
    public class SerializedColor
    {
        [DataMember, Browsable(false)]
        public byte A { get; set; }
        [DataMember, Browsable(false)]
        public byte R { get; set; }
        [DataMember, Browsable(false)]
        public byte G { get; set; }
        [DataMember, Browsable(false)]
        public byte B { get; set; }

        public SerializedColor(System.Windows.Media.Color color)
        {
            this.A = color.A;
            this.R = color.R;
            this.G = color.G;
            this.B = color.B;
        }

        /// <summary>
        /// Leaves all four channels at 0, so GetColor on it gives transparent black.
        /// </summary>
        public SerializedColor()
        {
        }

        internal System.Windows.Media.Color GetColor()
        {
            return System.Windows.Media.Color.FromArgb(this.A, this.R, this.G, this.B);
        }

    }
}
