/*
 * Shows each row's status value as a StatusView picture in a DataGrid column that cannot be
 * edited. For every cell, it binds the StatusView to a copy of the column's binding. It takes a
 * ToolTip binding from the column's ElementStyle if one is present, and hands the StatusView every
 * image registered in Images before calling Prepare.
 */
using SYTAREX.Domain;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

namespace SYTAREX.UI.Controls
{
    /// <summary>
    /// The constructor makes the column read-only and no editing element is produced, so Dispose
    /// and CommitEdit have nothing to release or commit.
    /// </summary>
    public class DataGridStatusViewColumn : DataGridTextColumn, IDataGridEditableColumn, IDisposable
    {
        string validationPath;

        #region Dispose

        /// <summary>
        /// 释放资源
        /// </summary>
        public void Dispose()
        {
        }

        #endregion

        #region 公开属性

        /// <summary>
        /// 验证控件绑定路径
        /// </summary>
        public string ValidationPath { set { validationPath = value; } get { return validationPath; } }

        /// <summary>
        /// 是否有效
        /// </summary>
        public bool Validation
        {
            set { SetValue(ValidationProperty, value); }
            get { return (bool)GetValue(ValidationProperty); }
        }
        /// <summary>
        /// 是否有效
        /// </summary>
        public static readonly DependencyProperty ValidationProperty = DependencyProperty.Register(
            "Validation", typeof(bool), typeof(DataGridStatusViewColumn),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.Inherits)
            );

        ///保存设置的图片
        public Dictionary<int, ImageSource> Images = new Dictionary<int, ImageSource>();
        #endregion
        /// <summary>
        /// Being read-only keeps the DataGrid from entering edit mode, so GenerateEditingElement's
        /// null result is never shown.
        /// </summary>
        public DataGridStatusViewColumn()
        {
            //只读
            IsReadOnly = true;
        }
        #region 公共方法
        protected override FrameworkElement GenerateEditingElement(DataGridCell cell, object dataItem)
        {
            return null;
        }
        
        protected override FrameworkElement GenerateElement(DataGridCell cell, object dataItem)
        {
            var StatusView = new StatusView();
            
            StatusView.HorizontalAlignment = GetHorizontalAlignment();
            StatusView.VerticalAlignment = GetVerticalAlignment();
            //文本开始的间距
            StatusView.Margin = new Thickness(0, 0, 0, 0);
            
            var column = cell.Column as DataGridStatusViewColumn;
            var b1 = column.Binding as Binding;
            // Only Path, Mode and UpdateSourceTrigger are copied from the column's Binding, which
            // must be a Binding with a Path.
            Binding b2 = new Binding(b1.Path.Path);
            b2.Mode = b1.Mode;
            b2.UpdateSourceTrigger = b1.UpdateSourceTrigger;

            StatusView.SetBinding(StatusView.ValueProperty, b2);
            // The width is a one-time value taken from the column's width when the cell is
            // generated, 5 less than it. It does not follow later resizing.
            StatusView.Width = column.ActualWidth-5;

            //加载气泡
            if (column.ElementStyle != null&&column.ElementStyle.Setters!=null)
            {
                // Only a setter whose property is named ToolTip and whose value is a Binding is
                // used. A plain ToolTip value in the style is ignored.
                foreach (Setter s in column.ElementStyle.Setters)
                {
                    if(s != null && s.Property.Name == "ToolTip")
                    {
                        var ToolTipBinding =s.Value as Binding;
                        if (ToolTipBinding != null)
                            StatusView.SetBinding(FrameworkElement.ToolTipProperty, ToolTipBinding);
                    }
                }
            }
          

            //绑定数据
            if(Images!=null)
            {
                // Images is one dictionary shared by every cell of the column. Images added later
                // reach only cells generated after that.
                foreach (int status in Images.Keys)
                {
                    StatusView.SetImage(status, Images[status]);
                }
            }
            // Prepare runs after every image is set, so the StatusView has its full
            // status-to-image map when it prepares.
            StatusView.Prepare();

            return StatusView;
        }

        #endregion

        #region 私有方法
        private TextAlignment GetTextAlignment()
        {
            return TextAlignment.Left;
        }

        private VerticalAlignment GetVerticalAlignment()
        {
            return VerticalAlignment.Center;
        }

        private HorizontalAlignment GetHorizontalAlignment()
        {
            return HorizontalAlignment.Left;
        }
        #endregion

        public void CommitEdit()
        {
        }
    }
}
