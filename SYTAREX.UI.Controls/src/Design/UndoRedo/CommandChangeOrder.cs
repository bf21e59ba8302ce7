using System.Collections.Generic;
using System.Linq;

namespace SYTAREX.UI.Controls.Design.UndoRedo
{
    /// <summary>
    /// Bring to front / send to back: the order of the elements (by id) before the change, taken
    /// by the constructor, and after it, taken by NewState. Undo and redo put the canvas back in
    /// the matching order.
    /// </summary>
    public class CommandChangeOrder : CommandBase
    {
        private readonly List<int> orderBefore;
        private List<int> orderAfter;

        public CommandChangeOrder(DesignerCanvas canvas)
        {
            orderBefore = GetOrder(canvas);
        }

        public void NewState(DesignerCanvas canvas)
        {
            orderAfter = GetOrder(canvas);
        }

        public override void Undo(DesignerCanvas canvas)
        {
            Apply(canvas, orderBefore);
        }

        public override void Redo(DesignerCanvas canvas)
        {
            Apply(canvas, orderAfter);
        }

        private static List<int> GetOrder(DesignerCanvas canvas)
        {
            return canvas.Elements.Select(e => e.Id).ToList();
        }

        /// <summary>
        /// Moves each element's container to the end of the canvas in the recorded order; elements
        /// that are no longer on the canvas are skipped.
        /// </summary>
        private static void Apply(DesignerCanvas canvas, List<int> order)
        {
            if (order == null)
                return;
            foreach (int id in order)
            {
                var element = canvas.Elements.FirstOrDefault(e => e.Id == id);
                if (element == null)
                    continue;
                var visual = element.GetVisualElement();
                canvas.Elements.Remove(element);
                canvas.Elements.Add(element);
                canvas.Children.Remove(visual);
                canvas.Children.Add(visual);
            }
        }
    }
}
