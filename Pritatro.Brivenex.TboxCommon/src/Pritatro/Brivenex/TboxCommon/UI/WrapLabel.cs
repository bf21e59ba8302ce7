/*
 * A Label that keeps its width as laid out and fits its height to the wrapped text: AutoSize is
 * forced off, and every resize or text change recomputes the height.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

namespace Pritatro.Brivenex.TboxCommon.UI
{
    public sealed class WrapLabel : Label
    {
        public WrapLabel()
        {
            AutoSize = false;
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            FitToContents();
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            FitToContents();
        }

        /// <summary>
        /// A height constraint of zero leaves the height free, so the preferred size gives the
        /// wrapped text's height at the current width. Only that height is applied.
        /// </summary>
        protected void FitToContents()
        {
            Size Preferred;
            Preferred = GetPreferredSize(new Size(Width, 0));
            Height = Preferred.Height;
        }

        #region Properties
        /// <summary>
        /// Hides AutoSize from the designer, property grid and code completion so the constructor's
        /// false setting is kept.
        /// </summary>
        [DefaultValue(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public override bool AutoSize
        {
            get { return (base.AutoSize); }
            set { base.AutoSize = value; }
        }
        #endregion
    }
}
