/*
 * Hosts one item on a DesignerCanvas and turns mouse and keyboard input into selection changes,
 * moves, resizes and rotations. Clicks update IsSelected, whose change callback reports to the
 * parent canvas, and also focus the item so key presses reach OnKeyDown, which dispatches to Move,
 * Resize or Rotate. Each of those acts on every selected item of the canvas, not only this one,
 * writes the new geometry both to the WPF element and to its UserData, and records the change as
 * one CommandChangeState in the canvas history. An element's Canvas position is kept one unit
 * less, and its size two units more, than the values stored in UserData.
 */
using SYTAREX.UI.Controls.Design.UndoRedo;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace SYTAREX.UI.Controls.Design {
    public class DesignItemContainer : ContentControl {

        public static readonly DependencyProperty UpdateCursorsProperty = DependencyProperty.Register("UpdateCursors",
                                                                                                       typeof(bool),
                                                                                                       typeof(DesignItemContainer),
                                                                                                       new UIPropertyMetadata(false));

        public bool UpdateCursors {
            get => (bool)GetValue(UpdateCursorsProperty);
            set => SetValue(UpdateCursorsProperty, value);
        }

        /// <summary>
        /// Holds a rotation in degrees copied from RenderTransform by AngleChanged; Rotate changes
        /// the transform and UserData.Angle but does not write this property.
        /// </summary>
        public static readonly DependencyProperty AngleProperty = DependencyProperty.Register("Angle",
                                                                                               typeof(double),
                                                                                               typeof(DesignItemContainer),
                                                                                               new UIPropertyMetadata(0.0));

        public double Angle {
            get => (double)GetValue(AngleProperty);
            set => SetValue(AngleProperty, value);
        }

        /// <summary>
        /// Canvas position captured by MoveThumb when a drag starts; each selected item keeps its
        /// own, so the drag offset is applied to that item's original position.
        /// </summary>
        private Point startPoint;
        internal Point StartPoint { get => startPoint; set => startPoint = value; }

        public static readonly DependencyProperty IsSelectedProperty =
            DependencyProperty.Register("IsSelected", typeof(bool),
              typeof(DesignItemContainer), new FrameworkPropertyMetadata(false,
                new PropertyChangedCallback(OnIsSelectedChanged)));

        public bool IsSelected {
            get { return (bool)GetValue(IsSelectedProperty); }
            set { SetValue(IsSelectedProperty, value); }
        }

        /// <summary>
        /// Runs on every IsSelected change in either direction and hands the item to the parent
        /// canvas's ItemSelected; nothing is reported while the item is not a direct visual child
        /// of a DesignerCanvas.
        /// </summary>
        private static void OnIsSelectedChanged(DependencyObject d,
          DependencyPropertyChangedEventArgs e) {
            var designerItem = d as DesignItemContainer;
            DesignerCanvas designer = designerItem.GetCanvas();
            if (designer != null)
                designer.ItemSelected(designerItem);
        }

        /// <summary>
        /// Attached property set on an item's content to give the container's move thumb a custom
        /// template; it is read in DesignerItem_Loaded.
        /// </summary>
        public static readonly DependencyProperty MoveThumbTemplateProperty =
         DependencyProperty.RegisterAttached("MoveThumbTemplate", typeof(ControlTemplate),
         typeof(DesignItemContainer));

        public static ControlTemplate GetMoveThumbTemplate(UIElement element) {
            return (ControlTemplate)element.GetValue(MoveThumbTemplateProperty);
        }

        public static void SetMoveThumbTemplate(UIElement element, ControlTemplate value) {
            element.SetValue(MoveThumbTemplateProperty, value);
        }

        /// <summary>
        /// Makes the control use the default style keyed by its own type.
        /// </summary>
        static DesignItemContainer() {
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(DesignItemContainer),
                new FrameworkPropertyMetadata(typeof(DesignItemContainer)));
        }

        public DesignItemContainer() {
            this.Loaded += DesignerItem_Loaded;
        }

        /// <summary>
        /// Copies the angle of a RotateTransform held in RenderTransform into Angle; any other
        /// transform, or none, gives 0.
        /// </summary>
        internal void AngleChanged() {
            var rotatetransform = this.RenderTransform as RotateTransform;
            if (rotatetransform == null) {
                Angle = 0;
            } else {
                Angle = rotatetransform.Angle;
            }
        }

        /// <summary>
        /// Returns null unless the direct visual parent is a DesignerCanvas, so callers check for
        /// null.
        /// </summary>
        public DesignerCanvas GetCanvas() => VisualTreeHelper.GetParent(this) as DesignerCanvas;

        protected override void OnPreviewMouseDown(MouseButtonEventArgs e) {
            base.OnPreviewMouseDown(e);
            DesignerCanvas canvas = GetCanvas();
            if (canvas != null) {

                // Ctrl- or Shift-click toggles this item and keeps the rest of the selection,
                // which builds multi-selections.
                if ((Keyboard.Modifiers &
                  (ModifierKeys.Control | ModifierKeys.Shift)) != ModifierKeys.None)
                    IsSelected = !IsSelected;
                else {
                    // A plain click on an unselected item makes it the only selection; on an
                    // already selected item it leaves the group as it is, so a following drag
                    // moves every selected item.
                    if (!IsSelected) {
                        canvas.DeselectAll();
                        IsSelected = true;
                    }
                }

                // The canvas is told after every click, even when the selection did not change.
                canvas.InformSelectionChanged();
            }

            // Left unhandled so the press keeps tunnelling and bubbling to the move thumb and
            // other handlers.
            e.Handled = false;
        }

        /// <summary>
        /// Lets the content choose the look of the move thumb: if the first visual child of
        /// PART_ContentPresenter carries a MoveThumbTemplate, that template replaces the thumb's
        /// own. A missing part or a missing attached value leaves the default thumb.
        /// </summary>
        private void DesignerItem_Loaded(object sender, RoutedEventArgs e) {
            if (Template != null) {
                var contentPresenter =
                  Template.FindName("PART_ContentPresenter", this) as ContentPresenter;
                var thumb = Template.FindName("PART_MoveThumb", this) as MoveThumb;
                if (contentPresenter != null && thumb != null) {
                    var contentVisual = VisualTreeHelper.GetChild(contentPresenter, 0) as UIElement;
                    if (contentVisual != null) {
                        var thumbTemplate = DesignItemContainer.GetMoveThumbTemplate(contentVisual);
                        if (thumbTemplate != null) {
                            thumb.Template = thumbTemplate;
                        }
                    }
                }
            }
        }

        public override void OnApplyTemplate() {
            base.OnApplyTemplate();
        }

        /// <summary>
        /// Data behind the item; Move, Resize, Rotate and MoveThumb write geometry into it without
        /// a null check, so it must be set before they run.
        /// </summary>
        public BaseUserFormData UserData { get; set; }

        /// <summary>
        /// Taking focus on click sends later key presses to this item's OnKeyDown.
        /// </summary>
        protected override void OnMouseDown(MouseButtonEventArgs e) {
            base.OnMouseDown(e);
            this.Focus();
        }

        protected override void OnKeyDown(KeyEventArgs e) {
            bool flipcontrolkeys = System.Globalization.CultureInfo.CurrentCulture.TextInfo.IsRightToLeft;
            flipcontrolkeys = false;

            bool alt = Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift);
            bool shift = Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl);
            bool ctrl = Keyboard.IsKeyDown(Key.LeftAlt) || Keyboard.IsKeyDown(Key.RightAlt);

            DesignerCanvas designer;

            // Arrow keys pressed with Alt arrive as Key.System with the real key in SystemKey, so
            // only this switch sees Alt+Left and Alt+Right; with the ctrl flag, which reads the
            // Alt keys, they rotate the selection 15 degrees anticlockwise or clockwise and stop
            // further handling.
            switch (e.SystemKey) {
                case Key.Left:
                    if (ctrl) {
                        this.Rotate(flipcontrolkeys ? 15 : -15);
                        e.Handled = true;
                        return;
                    }
                    break;

                case Key.Right:
                    if (ctrl) {
                        this.Rotate(flipcontrolkeys ? -15 : 15);
                        e.Handled = true;
                        return;
                    }
                    break;
            }

            designer = this.Parent as DesignerCanvas;
            switch (e.Key) {

                // Delete goes to the canvas, which decides what is removed.
                case Key.Delete:
                    designer.Delete();
                    break;

                // With neither flag set the arrow moves the selection one step, or one grid cell
                // when snapping; with the shift flag it resizes instead; with only the ctrl flag
                // Up and Down do nothing but the key is still consumed.
                case Key.Up:
                    if (!shift && !ctrl)
                        this.Move(0, -1);
                    else if (shift)
                        this.Resize(0, -1);
                    // Marked handled so arrows do not move keyboard focus or scroll a parent.
                    e.Handled = true;
                    break;

                case Key.Down:
                    if (!shift && !ctrl)
                        this.Move(0, 1);
                    else if (shift)
                        this.Resize(0, 1);
                    e.Handled = true;
                    break;

                // Left and Right add a third choice: with only the ctrl flag set they rotate by 15
                // degrees.
                case Key.Left:
                    if (!shift && !ctrl)
                        this.Move(flipcontrolkeys ? 1 : -1, 0);
                    else if (shift)
                        this.Resize(flipcontrolkeys ? 1 : -1, 0);
                    else if (ctrl)
                        this.Rotate(flipcontrolkeys ? 15 : -15);
                    e.Handled = true;
                    break;

                case Key.Right:
                    if (!shift && !ctrl)
                        this.Move(flipcontrolkeys ? -1 : 1, 0);
                    else if (shift)
                        this.Resize(flipcontrolkeys ? -1 : 1, 0);
                    else if (ctrl)
                        Rotate(15);
                    e.Handled = true;
                    break;
            }

            base.OnKeyDown(e);
        }

        /// <summary>
        /// Returns the canvas grid size on both axes, or (0,0) when GridSize is zero or negative;
        /// Move and Resize treat 0 as no snapping.
        /// </summary>
        private Point GetSnap() {
            var designer = this.Parent as DesignerCanvas;
            double gridX = 0, gridY = 0;
            if (designer.GridSize > 0) {
                gridX = designer.GridSize;
                gridY = designer.GridSize;

            }
            return new Point(gridX, gridY);
        }

        /// <summary>
        /// Shifts every selected item by (x, y), given as -1, 0 or 1 steps; with snapping the steps
        /// become whole grid cells and the result is put back on the grid.
        /// </summary>
        private void Move(double x, double y) {
            var designer = this.Parent as DesignerCanvas;
            // Records Top and Left of the selection before any position changes.
            CommandChangeState commandState = new CommandChangeState(designer, new List<String> { "Top", "Left" });
            // While either Shift key is down, control is true and all snapping below is skipped,
            // giving one-unit moves.
            bool control = Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift);
            bool ctrl = Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl);
            bool alt = Keyboard.IsKeyDown(Key.LeftAlt) || Keyboard.IsKeyDown(Key.RightAlt);

            Point snap = this.GetSnap();
            if (!control && snap.X > 0)
                x *= snap.X;
            if (!control && snap.Y > 0)
                y *= snap.Y;

            // Iterates the canvas selection, so this item and every other selected item move
            // together.
            foreach (DesignItemContainer item in this.GetCanvas().SelectedItems) {
                double top = Canvas.GetTop(item) + y;
                double left = Canvas.GetLeft(item) + x;

                // Rounds to the nearest grid line and places the element one unit before it; e.g.
                // grid 10 and left 23 moved right by one cell gives 33, 33/10 rounds to 3, so left
                // is 29 and UserData.Left is 30.
                if (!control && snap.X > 0)
                    left = (int)Math.Round(left / snap.X, 0) * snap.X - 1;

                if (!control && snap.Y > 0)
                    top = (int)Math.Round(top / snap.Y, 0) * snap.Y - 1;

                // The size for the edge test comes from UserData when it exists, else from the
                // element.
                double height = this.Height;
                double width = this.Width;

                if (item != null) {
                    if (item.UserData != null) {
                        height = item.UserData.Height;
                        width = item.UserData.Width;
                    } else {
                        height = item.Height;
                        width = item.Width;
                    }
                }
                // An item whose right or bottom edge would end below 10 stays where it is, so
                // keyboard moves cannot push it out past the left or top edge; the other items
                // still move.
                if (left + width < 10 || top + height < 10)
                    continue;

                Canvas.SetLeft(item, left);
                Canvas.SetTop(item, top);
                item.UserData.Left = left + 1;
                item.UserData.Top = top + 1;
            }
            // The command was built before any change and is completed after all of them, so one
            // history entry covers the whole selection.
            commandState.NewState(designer);
            designer.AddCommandToHistory(commandState);
            this.BringIntoView();

        }


        /// <summary>
        /// Resizes every selected item by one step or one grid cell. RenderTransformOrigin and
        /// rotation are read first because the position is corrected for the rotation, whose
        /// angle is kept in radians.
        /// </summary>
        private void Resize(double x, double y) {


            var designer = this.Parent as DesignerCanvas;

            Dictionary<DesignItemContainer, Point> tmpRenderTransformOrigin = new Dictionary<DesignItemContainer, Point>();
            Dictionary<DesignItemContainer, RotateTransform> rotates = new Dictionary<DesignItemContainer, RotateTransform>();
            Dictionary<DesignItemContainer, double> angleInRadians = new Dictionary<DesignItemContainer, double>();
            List<DesignItemContainer> list = new List<DesignItemContainer>();

            // Origin and rotation of each item are captured before anything changes; items without
            // a RotateTransform count as 0 radians.
            foreach (DesignItemContainer item in designer.SelectedItems) {
                list.Add(item);
                tmpRenderTransformOrigin.Add(item, item.RenderTransformOrigin);
                RotateTransform rt = item.RenderTransform as RotateTransform;
                if (rt != null) {
                    rotates.Add(item, rt);
                    angleInRadians.Add(item, (rt.Angle * Math.PI / 180));

                } else {
                    rotates.Add(item, new RotateTransform(0));
                    angleInRadians.Add(item, 0);
                }
            }


            CommandChangeState commandState = new CommandChangeState(designer, new List<String> { "Top", "Left", "Width", "Height" });

            bool control = Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift);
            bool ctrl = Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl);
            bool alt = Keyboard.IsKeyDown(Key.LeftAlt) || Keyboard.IsKeyDown(Key.RightAlt);

            // Shift (read into control) turns snapping off; otherwise the one-unit step becomes
            // one grid cell.
            Point snap = GetSnap();
            if (!control && snap.X > 0)
                x *= snap.X;
            if (!control && snap.Y > 0)
                y *= snap.Y;

            foreach (DesignItemContainer item in designer.SelectedItems) {
                var left = double.NaN;
                var width = double.NaN;
                var top = double.NaN;
                var height = double.NaN;

                // Vertical step: maxy is the negated step, capped so shrinking stops at MinHeight;
                // e.g. y = -1 with 5 units of slack gives maxy = 1 and height drops by 1, while y
                // = 1 gives maxy = -1 and height grows by 1. At angle 0 the top and left
                // corrections are zero; with a rotation they shift the position by amounts scaled
                // by RenderTransformOrigin.Y.
                if (y != 0) {
                    double maxy = Math.Min(-y, item.ActualHeight - item.MinHeight);
                    top = Canvas.GetTop(item) +
                        tmpRenderTransformOrigin[item].Y * maxy * (1 - Math.Cos(-angleInRadians[item])); ;
                    left = Canvas.GetLeft(item) - maxy * tmpRenderTransformOrigin[item].Y * Math.Sin(-1 * angleInRadians[item]);
                    height = item.Height - maxy;
                }

                // Horizontal step with the same capping against MinWidth and a correction scaled
                // by RenderTransformOrigin.X; this branch recomputes top and left from the current
                // position.
                if (x != 0) {
                    double maxx = Math.Min(-x, item.ActualWidth - item.MinWidth);
                    top = Canvas.GetTop(item);
                    left = Canvas.GetLeft(item);
                    top -= tmpRenderTransformOrigin[item].X * maxx * Math.Sin(angleInRadians[item]);
                    left += maxx * tmpRenderTransformOrigin[item].X * (1 - Math.Cos(angleInRadians[item]));
                    width = item.Width - maxx;
                }


                // NaN marks a value this call did not change, so it is left untouched.
                if (!double.IsNaN(height)) {
                    // Snapping rounds the data size, two less than the element's; e.g. grid 10,
                    // Height 32 and y = 1 give 42, then 40 rounds to 40, so element Height is 42
                    // and UserData.Height is 40.
                    if (!control && snap.Y > 0) {
                        height -= 2;
                        height = (int)Math.Round(height / snap.Y, 0) * snap.Y;
                        item.Height = height + 2;
                        item.UserData.Height = height;
                    } else {
                        item.Height = height;
                        item.UserData.Height = (height - 2);
                    }
                }
                if (!double.IsNaN(width)) {
                    if (!control && snap.X > 0) {
                        width -= 2;
                        width = (int)Math.Round(width / snap.X, 0) * snap.X;
                        item.Width = width + 2;
                        item.UserData.Width = width;
                    } else {
                        item.Width = width;
                        item.UserData.Width = width - 2;
                    }
                }
                // Positions snap on the data value, one more than the element's, and the element
                // goes one unit before the grid line, matching Move and MoveThumb.
                if (!double.IsNaN(top)) {
                    if (!control && snap.Y > 0) {
                        top += 1;
                        top = (int)Math.Round(top / snap.Y, 0) * snap.Y;
                        Canvas.SetTop(item, top - 1);
                        item.UserData.Top = top;
                    } else {
                        Canvas.SetTop(item, top);
                        item.UserData.Top = top + 1;
                    }
                }
                if (!double.IsNaN(left)) {
                    if (!control && snap.X > 0) {
                        left += 1;
                        left = (int)Math.Round(left / snap.X, 0) * snap.X;
                        Canvas.SetLeft(item, left - 1);
                        item.UserData.Left = left;
                    } else {
                        Canvas.SetLeft(item, left);
                        item.UserData.Left = left + 1;
                    }
                }



            }

            // One history entry covers top, left, width and height of all selected items.
            commandState.NewState(designer);
            designer.AddCommandToHistory(commandState);
            this.BringIntoView();
        }

        /// <summary>
        /// For an item that already has a RotateTransform, adds angle degrees to its current angle
        /// and copies the sum into UserData.Angle; e.g. 30 turned by 15 ends at 45. The sum is not
        /// wrapped, so 350 + 15 gives 365.
        /// </summary>
        private void Rotate(double angle) {
            var designer = this.Parent as DesignerCanvas;

            CommandChangeState commandState = new CommandChangeState(designer, new List<String> { "Angle" });

            bool control = Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift);
            bool ctrl = Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl);
            bool alt = Keyboard.IsKeyDown(Key.LeftAlt) || Keyboard.IsKeyDown(Key.RightAlt);

            foreach (DesignItemContainer item in designer.SelectedItems) {
                RotateTransform rp = item.RenderTransform as RotateTransform;
                double newAngle = angle;
                if (rp == null) {
                    rp = new RotateTransform();

                } else {
                    newAngle += rp.Angle;
                }
                rp.Angle = newAngle;
                item.UserData.Angle = rp.Angle;
            }

            commandState.NewState(designer);
            designer.AddCommandToHistory(commandState);
            this.BringIntoView();
        }

        public bool NoResize { get; set; }
    }
}
