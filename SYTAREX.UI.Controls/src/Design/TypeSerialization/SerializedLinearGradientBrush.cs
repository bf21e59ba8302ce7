/*
 * Captures a LinearGradientBrush's start point, end point and gradient stops in serializable form,
 * and GetBrush rebuilds a new LinearGradientBrush from them. The brush constructor copies each
 * stop in order. GetBrush sets only the parts that are present and skips any stop it cannot build.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace SYTAREX.UI.Controls.Design.TypeSerialization
{
    [Serializable, DataContract]
    public class SerializedLinearGradientBrush
    {
        [DataMember, Browsable(false)]
        public SerializedPoint StartPoint { get; set; }
        [DataMember, Browsable(false)]
        public SerializedPoint EndPoint { get; set; }
        [DataMember, Browsable(false)]
        public List<SerializedGradientStop> GradientStops { get; set; }

        /// <summary>
        /// Starts with an empty stop list so stops can be added without a null check.
        /// </summary>
        public SerializedLinearGradientBrush()
        {
            this.GradientStops = new List<SerializedGradientStop>();
        }

        public SerializedLinearGradientBrush(System.Windows.Media.LinearGradientBrush brush)
        {
            this.StartPoint = new SerializedPoint(brush.StartPoint);
            this.EndPoint = new SerializedPoint(brush.EndPoint);
            this.GradientStops = new List<SerializedGradientStop>();
            foreach (System.Windows.Media.GradientStop stop in brush.GradientStops)
            {
                this.GradientStops.Add(new SerializedGradientStop(stop.Offset, stop.Color));
            }
        }

        public System.Windows.Media.Brush GetBrush()
        {
            var brush = new System.Windows.Media.LinearGradientBrush();
            // A null point leaves the new brush's own default, (0,0) for StartPoint and (1,1) for
            // EndPoint.
            if (this.StartPoint != null)
            {
                brush.StartPoint = new System.Windows.Point(this.StartPoint.X, this.StartPoint.Y);
            }
            if (this.EndPoint != null)
            {
                brush.EndPoint = new System.Windows.Point(this.EndPoint.X, this.EndPoint.Y);
            }
            if (this.GradientStops != null)
            {
                foreach (var gs in this.GradientStops)
                {
                    // A stop whose Color is null throws here and is skipped, so the brush keeps
                    // the other stops.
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
