/*
 * Defines SerializedPoint, a serializable pair of doubles for a WPF Point, and
 * SerializedRadialGradientBrush, which records a RadialGradientBrush's center, gradient origin,
 * radii and stops. The brush constructor wraps each point in a SerializedPoint and each stop in a
 * SerializedGradientStop. GetBrush reverses this, reading X and Y directly and keeping the brush's
 * defaults for any point that is null.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace SYTAREX.UI.Controls.Design.TypeSerialization
{
    [Serializable, DataContract()]
    public class SerializedPoint
    {
        [DataMember, Browsable(false)]
        public double X { get; set; }
        [DataMember, Browsable(false)]
        public double Y { get; set; }

        public SerializedPoint(System.Windows.Point point)
        {
            this.X = point.X;
            this.Y = point.Y;
        }

        public SerializedPoint()
        {
        }

        /// <summary>
        /// A NaN X gives the default Point (0,0) whatever Y holds: X = NaN, Y = 5 gives (0,0),
        /// while X = 3, Y = NaN gives (3, NaN).
        /// </summary>
        internal System.Windows.Point GetPoint()
        {
            if (double.IsNaN(this.X))
            {
                return new System.Windows.Point();
            }
            else
            {
                return new System.Windows.Point(this.X, this.Y);
            }
        }
    }

    [Serializable, DataContract]
    public class SerializedRadialGradientBrush
    {
        [DataMember, Browsable(false)]
        public SerializedPoint Center { get; set; }
        [DataMember, Browsable(false)]
        public SerializedPoint Origin { get; set; }
        [DataMember, Browsable(false)]
        public double RadiusX { get; set; }
        [DataMember, Browsable(false)]
        public double RadiusY { get; set; }
        [DataMember, Browsable(false)]
        public List<SerializedGradientStop> GradientStops { get; set; }

        public SerializedRadialGradientBrush()
        {
            this.GradientStops = new List<SerializedGradientStop>();
        }

        public SerializedRadialGradientBrush(System.Windows.Media.RadialGradientBrush brush)
        {
            this.Center = new SerializedPoint(brush.Center);
            this.Origin = new SerializedPoint(brush.GradientOrigin);
            this.RadiusX = brush.RadiusX;
            this.RadiusY = brush.RadiusY;
            this.GradientStops = new List<SerializedGradientStop>();
            foreach (System.Windows.Media.GradientStop stop in brush.GradientStops)
            {
                this.GradientStops.Add(new SerializedGradientStop(stop.Offset, stop.Color));
            }
        }

        public System.Windows.Media.Brush GetBrush()
        {
            var brush = new System.Windows.Media.RadialGradientBrush();
            if (this.Center != null)
            {
                brush.Center = new System.Windows.Point(this.Center.X, this.Center.Y);
            }
            if (this.Origin != null)
            {
                brush.GradientOrigin = new System.Windows.Point(this.Origin.X, this.Origin.Y);
            }
            // Radii are always assigned, so an instance made with the parameterless constructor
            // gives radii of 0 rather than the brush's own 0.5 default.
            brush.RadiusX = this.RadiusX;
            brush.RadiusY = this.RadiusY;
            if (this.GradientStops != null)
            {
                foreach (var gs in this.GradientStops)
                {
                    // A stop with a null Color throws inside the try and is dropped; the remaining
                    // stops are still added.
                    try
                    {
                        brush.GradientStops.Add(new System.Windows.Media.GradientStop(gs.Color.GetColor(), gs.Offset));
                    }
                    catch { }
                }
            }

            return brush;
        }

    }
}
