/*
 * Describes the printed page: size, orientation, margins and an optional fixed group width. The
 * size lives in one private int reached through two properties, the enum-typed PageSize and the
 * int _PageSize that is the serialized member. Setting either one runs UpdatePageSize, which
 * overwrites PageWidth and PageHeight for the chosen size.
 */
#region Using Directives

using System;
using System.Runtime.Serialization;

#endregion

namespace SYTAREX.Service.Interfaces.ReportDef
{
    [Serializable]
    [DataContractAttribute]
    public class ReportPageLayout
    {
        /// <summary>
        /// PageWidth and PageHeight stay 0 until a size is assigned through a property, because the
        /// constructor sets only the margins.
        /// </summary>
        private int pageSize = 3;
        public ReportPageLayout()
        {
            this.LeftMargin   = 1.5F;
            this.RightMargin  = 1.5F;
            this.TopMargin    = 1.5F;
            this.BottomMargin = 1.5F;
        }

        public PrintPageSize PageSize
        {
            get
            {
                return (PrintPageSize)pageSize;
            }
            set
            {
                pageSize = (int)value;
                UpdatePageSize();
            }
        }


        /// <summary>
        /// Serialized in place of PageSize, which has no DataMember attribute; its setter accepts
        /// any int, even one with no matching PrintPageSize member.
        /// </summary>
        [DataMemberAttribute]
        public int _PageSize
        {
            get
            {
                return pageSize;
            }
            set
            {
                pageSize = value;
                UpdatePageSize();
            }
        }

        /// <summary>
        /// Sizes are portrait width by height in millimetres, e.g. A4 gives 210 x 297, and
        /// IsLandscape is not read here. An unlisted value falls to default and keeps the previous
        /// width and height.
        /// </summary>
        private void UpdatePageSize()
        {
            switch ((PrintPageSize)pageSize)
            {
                case PrintPageSize.A2:
                    PageWidth = 420F;
                    PageHeight = 594F;
                    break;
                case PrintPageSize.A3:
                    PageWidth = 297F;
                    PageHeight = 420F;
                    break;
                case PrintPageSize.A4:
                    PageWidth = 210F;
                    PageHeight = 297F;
                    break;
                case PrintPageSize.A5:
                    PageWidth = 148F;
                    PageHeight = 210F;
                    break;
                case PrintPageSize.B4:
                    PageWidth = 250F;
                    PageHeight = 353F;
                    break;
                case PrintPageSize.B5:
                    PageWidth = 176F;
                    PageHeight = 250F;
                    break;
                case PrintPageSize.Follio:
                    PageWidth = 215.9F;
                    PageHeight = 330.2F;
                    break;
                case PrintPageSize.Legal:
                    PageWidth = 215.9F;
                    PageHeight = 355.6F;
                    break;
                case PrintPageSize.Letter:
                    PageWidth = 215.9F;
                    PageHeight = 279.4F;
                    break;
                case PrintPageSize.Quarto:
                    PageWidth = 215F;
                    PageHeight = 275F;
                    break;
                default:
                    break;
            }
        }

        [DataMemberAttribute]
        public float PageWidth { get; set; }
        [DataMemberAttribute]
        public float PageHeight { get; set; }
        [DataMemberAttribute]
        public bool IsLandscape  { get; set; }
        [DataMemberAttribute]
        public float LeftMargin  { get; set; }
        [DataMemberAttribute]
        public float RightMargin  { get; set; }
        [DataMemberAttribute]
        public float TopMargin  { get; set; }
        [DataMemberAttribute]
        public float BottomMargin  { get; set; }

        /// <summary>
        /// Nullable; the sensor, meter and valve constructors set it to 3.5 or 1, and the event
        /// report leaves it null.
        /// </summary>
        [DataMemberAttribute]
        public float? FixGroupsWidth { get; set; }
    }


}
