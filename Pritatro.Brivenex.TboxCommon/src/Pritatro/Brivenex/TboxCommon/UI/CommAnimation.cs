/*
 * Shows a small bordered picture that switches among three status images to reflect the
 * communication state. The constructor loads the three bitmaps once, and the Status setter picks
 * one and repaints the picture; calls from other threads are passed to the UI thread first.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Localization;

namespace Pritatro.Brivenex.TboxCommon.UI
{
    public sealed class CommAnimation : UserControl
    {
        private Bitmap _busy_comm_bitmap;
        private Bitmap _waiting_comm_bitmap;
        private Bitmap _no_comm_bitmap;

        // Sets the communication status shown by the animation.
        public CommunicationBar.CommStatus Status
        {
            set
            {
                // When set from a worker thread, the setter runs itself again through Invoke,
                // which blocks until the UI thread applies the value, so the switch only runs on
                // the control's own thread.
                if (InvokeRequired)
                {
                    Invoke((MethodInvoker)delegate { Status = value; });
                }
                else
                {
                    switch(value)
                    {
                        case CommunicationBar.CommStatus.On:
                            communicationImage.Image = _busy_comm_bitmap;
                            communicationImage.Invalidate();
                            break;
                        case CommunicationBar.CommStatus.Waiting:
                            communicationImage.Image = _waiting_comm_bitmap;
                            communicationImage.Invalidate();
                            break;
                        case CommunicationBar.CommStatus.Off:
                            communicationImage.Image = _no_comm_bitmap;
                            communicationImage.Invalidate();
                            break;
                        // Any status other than On, Waiting or Off throws and leaves the current
                        // image in place.
                        default: throw new NotImplementedException();
                    }
                }
            }
        }

        public CommAnimation()
        {
            InitializeComponent();

            // Until Status is first set, the NoComm image assigned in InitializeComponent is
            // shown.
            _busy_comm_bitmap = CommImages.BusyComm;
            _waiting_comm_bitmap = CommImages.WaitingComm;
            _no_comm_bitmap = CommImages.NoComm;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.communicationImage = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.communicationImage)).BeginInit();
            this.SuspendLayout();

            this.communicationImage.AccessibleRole = System.Windows.Forms.AccessibleRole.Animation;
            this.communicationImage.Image = global::Localization.CommImages.NoComm;
            this.communicationImage.Location = new System.Drawing.Point(2, 2);
            this.communicationImage.Name = "communicationImage";
            this.communicationImage.Size = new System.Drawing.Size(50, 18);
            this.communicationImage.TabIndex = 10;
            this.communicationImage.TabStop = false;

            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Controls.Add(this.communicationImage);
            this.Name = "CommunicationAnimation";
            this.Size = new System.Drawing.Size(52, 19);
            ((System.ComponentModel.ISupportInitialize)(this.communicationImage)).EndInit();
            this.ResumeLayout(false);
        }

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.PictureBox communicationImage;
    }
}
