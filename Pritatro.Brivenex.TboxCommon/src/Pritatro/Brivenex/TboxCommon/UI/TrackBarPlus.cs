/*
 * Maps the integer position of a track bar onto a floating-point range from scaledMinimum to
 * scaledMaximum, and can keep an AcceptTextBox in step with it. When the box raises Accept, its
 * text is parsed into ScaledValue; when Value changes, the scaled value is written back to the
 * box. A flag stops that write-back while the change comes from the box itself. Setting Minimum or
 * Maximum resets the matching scaled end, so set the scaled ends afterwards.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Pritatro.Brivenex.TboxCommon.UI
{
    public sealed class TrackBarPlus : TrackBar
    {
        AcceptTextBox textBox;
        bool suppressTextBoxUpdate;
        /// <summary>
        /// Scaled ends of the track; ScaledValue interpolates linearly between them.
        /// </summary>
        float scaledMinimum, scaledMaximum;

        public TrackBarPlus()
        {
            InitializeComponent();
            scaledMinimum = Minimum;
            scaledMaximum = Maximum;
        }

        private void InitializeComponent()
        {
            ((ISupportInitialize)this).BeginInit();
            SuspendLayout();
            // 
            // TrackBarPlus
            // 
            Maximum = 100;
            TickFrequency = 10;
            ValueChanged += ValueChangedHandler;
            ((ISupportInitialize)this).EndInit();
            ResumeLayout(false);
        }

        [DefaultValue(null)]
        public AcceptTextBox TextBox
        {
            get { return textBox; }
            set
            {
                // The old box is unhooked first so it no longer drives this track bar; in the
                // designer no handlers are attached.
                if (textBox != null && !DesignMode)
                {
                    textBox.Accept -= textBox_Accept;
                }
                textBox = value;
                if (textBox != null && !DesignMode)
                {
                    textBox.Accept += textBox_Accept;
                }
            }
        }

        private void textBox_Accept(object sender, EventArgs e)
        {
            RefreshFromTextbox();
        }

        public void RefreshFromTextbox()
        {
            if (textBox == null) { return; }
            // Blocks ValueChangedHandler from rewriting the text the user just accepted.
            suppressTextBoxUpdate = true;
            ScaledValue = Util.ParseFloat(textBox.Text);
            suppressTextBoxUpdate = false;
        }

        /// <summary>
        /// Represents the left end of the track in scaled scale
        /// </summary>
        public float MinScaledValue
        {
            get { return scaledMinimum; }
            set
            {
                scaledMinimum = value;
                // Re-applies the box's text against the new range so the thumb moves to match it.
                RefreshFromTextbox();
            }
        }

        public float ScaledValue
        {
            get { return scaledMinimum + (Value - Minimum) * (scaledMaximum - scaledMinimum) / (Maximum - Minimum); }
            set
            {
                // Extend the scaled minimum and maximum if necessary
                if (value < scaledMinimum)
                {
                    // A value outside the range widens it, e.g. 2 with ends 0..1 makes the end 2
                    // and puts the thumb at Maximum.
                    scaledMinimum = value;
                }
                if (value > scaledMaximum)
                {
                    scaledMaximum = value;
                }
                // With Minimum 0, Maximum 100 and scaled ends 0..1, the value 0.25 gives (0.25 -
                // 0) * 100 / 1 = 25; the cast truncates fractions.
                int newValue = (int)((value - scaledMinimum) * (Maximum - Minimum) / (scaledMaximum - scaledMinimum)) + Minimum;
                newValue = Math.Min(newValue, Maximum);
                newValue = Math.Max(newValue, Minimum);
                Value = newValue;
            }
        }

        /// <summary>
        /// Represents the right end of the track in scaled scale
        /// </summary>
        public float MaxScaledValue
        {
            get { return scaledMaximum; }
            set
            {
                scaledMaximum = value;
                RefreshFromTextbox();
            }
        }

        public new int Minimum
        {
            get { return base.Minimum; }
            set
            {
                base.Minimum = value;
                // Resets the scaled end, discarding any MinScaledValue set earlier.
                scaledMinimum = value;
            }
        }

        public new int Maximum
        {
            get { return base.Maximum; }
            set
            {
                base.Maximum = value;
                scaledMaximum = value;
            }
        }

        private void ValueChangedHandler(object sender, EventArgs e)
        {
            if (!suppressTextBoxUpdate && textBox != null)
            {
                textBox.Text = ScaledValue.ToString();
            }
        }
    }
}
