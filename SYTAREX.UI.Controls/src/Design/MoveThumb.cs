/*
 * Drags the selected items of a DesignerCanvas with the mouse. DragStarted records the mouse point
 * and every selected item's position, DragDelta places each item at its recorded position plus the
 * total mouse offset, and mouse-up snaps the items to the grid and pushes one CommandChangeState
 * covering the drag into the canvas history. The thumb finds its item through DataContext, which
 * must be a DesignItemContainer for any of this to run.
 */
using SYTAREX.UI.Controls.Design.UndoRedo;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace SYTAREX.UI.Controls.Design {

    public class MoveThumb : Thumb {
        /// <summary>
        /// Undo record for the current drag; set on drag start and cleared once pushed, so a later
        /// mouse-up without a new drag adds no entry.
        /// </summary>
        private CommandChangeState commandChangeState;
        private RotateTransform rotateTransform;
        private DesignItemContainer designerItem;
        private DesignerCanvas designerCanvas;
        private Point startPoint;
        private Point startItemPosition;

        public MoveThumb() {
            DragStarted += MoveThumb_DragStarted;
            DragDelta += MoveThumb_DragDelta;
        }

        /// <summary>
        /// Focuses the item so keyboard moves work right after a drag, and stores StartPoint on
        /// every selected item for DragDelta to use.
        /// </summary>
        private void MoveThumb_DragStarted(object sender, DragStartedEventArgs e) {
            this.designerItem = DataContext as DesignItemContainer;
            if (this.designerItem != null) {
                this.designerItem.Focus();
                this.designerCanvas = DesignerCanvas.GetCanvas(this.designerItem);
                startPoint = Mouse.GetPosition(this.designerCanvas);
                startItemPosition = new Point(Canvas.GetLeft(designerItem), Canvas.GetTop(designerItem));
                this.rotateTransform = this.designerItem.RenderTransform as RotateTransform;

                this.commandChangeState = new CommandChangeState(this.designerCanvas, new List<string> { "Top", "Left" });

                foreach (DesignItemContainer item in this.designerCanvas.SelectedItems) {
                    item.StartPoint = new Point(Canvas.GetLeft(item), Canvas.GetTop(item));
                }

            }
        }

        protected override void OnMouseUp(MouseButtonEventArgs e) {
            base.OnMouseUp(e);

            // Snapping applies only when the canvas has SnapsToDevicePixels set; otherwise items
            // stay where the drag left them.
            double gridX = 0, gridY = 0;
            if (designerCanvas == null)
                return;
            if (designerCanvas.SnapsToDevicePixels) {
                gridX = designerCanvas.GridSize;
                gridY = designerCanvas.GridSize;
            }

            foreach (DesignItemContainer item in designerCanvas.SelectedItems) {
                double oldX = Canvas.GetLeft(item);
                double oldY = Canvas.GetTop(item);

                double newX, newY;

                // Chooses the nearer of two lines, each one unit before a grid multiple, with ties
                // going to upX; e.g. grid 10 and oldX 27 give downX 19 and upX 29, so the item
                // lands at 29 and UserData.Left becomes 30.
                if (gridX > 0) {
                    double downX = ((int)(oldX / gridX)) * gridX - 1;
                    double upX = downX + gridX;
                    if (Math.Abs(oldX - downX) < Math.Abs(oldX - upX))
                        newX = downX;
                    else
                        newX = upX;
                } else
                    newX = oldX;


                if (gridY > 0) {
                    double downY = ((int)(oldY / gridY)) * gridY - 1;
                    double upY = downY + gridY;
                    if (Math.Abs(oldY - downY) < Math.Abs(oldY - upY))
                        newY = downY;
                    else
                        newY = upY;
                } else
                    newY = oldY;

                Point finalPoint = new Point(newX, newY);

                Canvas.SetLeft(item, finalPoint.X);
                Canvas.SetTop(item, finalPoint.Y);

                item.UserData.Left = finalPoint.X + 1;
                item.UserData.Top = finalPoint.Y + 1;
            }

            // Completed with the final positions and pushed once per drag.
            if (this.commandChangeState != null) {
                this.commandChangeState.NewState(designerCanvas);
                designerCanvas.AddCommandToHistory(this.commandChangeState);
                this.commandChangeState = null;
            }
        }

        /// <summary>
        /// The offset is measured from the drag start each time rather than summed from deltas, so
        /// each item sits at its start position plus the current mouse distance.
        /// </summary>
        private void MoveThumb_DragDelta(object sender, DragDeltaEventArgs e) {
            if (this.designerItem != null && this.designerCanvas != null && this.designerItem.IsSelected) {

                Point deltaPos = Mouse.GetPosition(designerCanvas);
                Point tempDeltaPos = new Point(startPoint.X, startPoint.Y);

                var curDeltaPos = new Point(deltaPos.X - tempDeltaPos.X, deltaPos.Y - tempDeltaPos.Y);

                // Both grid values stay 0 here, so items follow the mouse freely while dragging
                // and snap only on mouse-up.
                double gridX = 0, gridY = 0;


                foreach (DesignItemContainer item in this.designerCanvas.SelectedItems) {
                    double left, top;
                    left = item.StartPoint.X + curDeltaPos.X;
                    top = item.StartPoint.Y + curDeltaPos.Y;

                    if (gridX > 0)
                        left = (int)(left / gridX) * gridX - 1;

                    if (gridY > 0)
                        top = (int)(top / gridY) * gridY - 1;

                    // If an item would end wholly left of or above the canvas, the update stops at
                    // that item; items before it in the selection have already moved.
                    if (left + item.Width < 1)
                        return;

                    if (top + item.Height < 1)
                        return;

                    Point finalPoint = new Point(left, top);

                    Canvas.SetLeft(item, finalPoint.X);
                    Canvas.SetTop(item, finalPoint.Y);
                    // UserData is kept one unit ahead of the Canvas position, as in
                    // DesignItemContainer.
                    item.UserData.Left = finalPoint.X + 1;
                    item.UserData.Top = finalPoint.Y + 1;

                }
            }

        }
    }
}
