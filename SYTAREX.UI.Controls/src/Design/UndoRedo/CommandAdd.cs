/*
 * Records the adding of one or more elements to a DesignerCanvas so the step can be undone and
 * redone. Undo removes each element by Id and stores what Remove returns as that element's index.
 * Redo puts the elements back with Insert at those stored indexes, walking the list in reverse.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace SYTAREX.UI.Controls.Design.UndoRedo
{
    class CommandAdd : CommandBase
    {
        List<BaseUserFormData> newObjectsClone;
        /// <summary>
        /// Keyed by element, so a list holding the same element twice makes the constructor throw;
        /// -1 is what Insert receives if Redo runs before any Undo.
        /// </summary>
        Dictionary<BaseUserFormData, int> indexes;

        public CommandAdd(BaseUserFormData newObject)
        {
            newObjectsClone = new List<BaseUserFormData>();
            newObjectsClone.Add(newObject);
            indexes = new Dictionary<BaseUserFormData, int>();
            indexes.Add(newObject, -1);
        }

        public CommandAdd(List<BaseUserFormData> newObjects)
        {
            newObjectsClone = new List<BaseUserFormData>();
            newObjectsClone.AddRange(newObjects);
            indexes = new Dictionary<BaseUserFormData, int>();
            foreach (var element in newObjects)
            {
                indexes.Add(element, -1);
            }
        }

        public override void Undo(DesignerCanvas canvas)
        {
            if (newObjectsClone == null || newObjectsClone.Count == 0)
            {
                return;
            }

            foreach (var element in newObjectsClone)
            {
                element.IsSelected = false;
                int index = canvas.Remove(element.Id);
                indexes[element] = index;
            }
        }

        public override void Redo(DesignerCanvas canvas)
        {
            canvas.DeselectAll();
            // Runs in the reverse of Undo's removal order, so the last element removed is
            // reinserted first.
            for (int i = newObjectsClone.Count - 1; i >= 0; i--)
            {
                BaseUserFormData element = newObjectsClone[i];
                canvas.Insert(element, indexes[element]);
            }
        }
    }
}
