/*
 * Records a deletion of design elements so a DesignerCanvas can undo and redo it. The constructor
 * only captures the elements and their positions, Redo removes them, and Undo reinserts them. Each
 * stored index is taken after the earlier captured elements are removed, so Undo must replay them
 * in reverse.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace SYTAREX.UI.Controls.Design.UndoRedo
{
    class CommandDelete : CommandBase
    {
        private List<BaseUserFormData> cloneList;
        private List<int> indexes;

        public CommandDelete(DesignerCanvas drawingCanvas) : this(drawingCanvas, false) { }

        public CommandDelete(DesignerCanvas drawingCanvas, bool deleteAll)
        {
            cloneList = new List<BaseUserFormData>();
            indexes = new List<int>();

            List<int> elements = new List<int>();
            foreach (var element in drawingCanvas.Elements)
            {
                elements.Add(element.Id);
            }

            if (!deleteAll)
            {
                foreach (DesignItemContainer item in
                    drawingCanvas.SelectedItems.ToList())
                {
                    BaseUserFormData element = item.UserData;
                    // Every selected item must be among the canvas elements, or IndexOf gives -1
                    // and RemoveAt throws. Example: with ids A,B,C and C then A selected, 2 then 0
                    // are stored.
                    int index = elements.IndexOf(element.Id);
                    cloneList.Add(element);
                    elements.RemoveAt(index);
                    indexes.Add(index);
                }
            }
            else
            {
                foreach (var element in drawingCanvas.Elements)
                {
                    // Elements come in order from a shrinking list, so every stored index is 0.
                    int index = elements.IndexOf(element.Id);
                    cloneList.Add(element);
                    elements.RemoveAt(index);
                    indexes.Add(index);
                }
            }
        }

        public override void Undo(DesignerCanvas drawingCanvas)
        {
            // Reverse order makes each index valid again: in the example, A goes back at 0 giving
            // A,B, then C at 2.
            for (int i = cloneList.Count - 1; i >= 0; i--)
            {
                int index = indexes[i];
                drawingCanvas.Insert(cloneList[i], index);
            }
        }

        public override void Redo(DesignerCanvas drawingCanvas)
        {
            foreach (BaseUserFormData form in cloneList)
            {
                // Removal is by Id, so the order here does not matter.
                drawingCanvas.Remove(form.Id);
            }
        }
    }
}
