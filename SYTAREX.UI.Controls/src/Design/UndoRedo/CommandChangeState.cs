using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace SYTAREX.UI.Controls.Design.UndoRedo
{
    /// <summary>
    /// Changes all the specified properties from all selected elements. 
    /// </summary>
    public class CommandChangeState : CommandBase
    {
        /// <summary>
        /// List of changed properties.
        /// </summary>
        List<string> changedProperties;
        /// <summary>
        /// This Dictionary is saving the Objects and for every state one Dictionary with the property and the value. 
        /// </summary>
        Dictionary<int, Dictionary<string, object>> listBefore;
        /// <summary>
        /// Both maps go element Id -&gt; property name -&gt; value. Undo writes listBefore back and
        /// Redo writes listAfter.
        /// </summary>
        Dictionary<int, Dictionary<string, object>> listAfter;

        /// <summary>
        /// Initializes a new instance of the <see cref="CommandChangeState"/> class.
        /// The ChangeState is done AFTER the Change. 
        /// Save the selected Items from a designercanvas with its properties.
        /// </summary>
        /// <param name="drawingCanvas">The drawing canvas.</param>
        /// <param name="changedProperty">The changed property.</param>
        public CommandChangeState(DesignerCanvas drawingCanvas, string changedProperty)
        {
            this.changedProperties = new List<string>() { changedProperty };
            List<BaseUserFormData> elements = GetSelectedElements(drawingCanvas);

            // This reads the current values into listBefore, so create the command while the old
            // values are still in place. Call NewState after the change and before any Redo, or
            // listAfter stays null and Redo throws.
            FillList(elements, ref listBefore);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CommandChangeState"/> class.
        /// The ChangeState is done AFTER the Change. 
        /// Save the selected Item from a designercanvas with its properties.
        /// </summary>
        /// <param name="drawingCanvas">The drawing canvas.</param>
        /// <param name="changedProperties">The changed properties.</param>
        public CommandChangeState(DesignerCanvas drawingCanvas, List<string> changedProperties)
        {
            // The caller's list is kept as is. A name listed twice makes FillList throw on the
            // duplicate key.
            this.changedProperties = changedProperties;
            List<BaseUserFormData> elements = GetSelectedElements(drawingCanvas);

            FillList(elements, ref listBefore);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CommandChangeState"/> class.
        /// The ChangeState is done BEFORE the Change. 
        /// </summary>
        /// <param name="elements">The elements.</param>
        /// <param name="property">The property.</param>
        /// <param name="propertyValues">The property values.</param>
        public CommandChangeState(List<BaseUserFormData> elements, string property, List<object> propertyValues)
        {
            this.changedProperties = new List<string>() { property };
            // Values are paired with elements by position; see the second FillList.
            FillList(elements, propertyValues, ref listBefore);
        }

        /// <summary>
        /// return a list with all selected Elements from a designercanvas
        /// </summary>
        /// <param name="drawingCanvas">The drawing canvas.</param>
        /// <returns></returns>
        private List<BaseUserFormData> GetSelectedElements(DesignerCanvas drawingCanvas)
        {
            List<BaseUserFormData> elements = new List<BaseUserFormData>();
            foreach (DesignItemContainer element in drawingCanvas.SelectedItems)
            {
                elements.Add(element.UserData);
            }
            return elements;
        }

        /// <summary>
        /// save the current state from all selected elements. 
        /// </summary>
        /// <param name="drawingCanvas">The drawing canvas.</param>
        public void NewState(DesignerCanvas drawingCanvas)
        {
            List<BaseUserFormData> elements = GetSelectedElements(drawingCanvas);

            // This uses the selection as it is now, which can differ from the one captured in the
            // constructor.
            FillList(elements, ref listAfter);
        }

        /// <summary>
        /// save the new state for this elements.
        /// </summary>
        /// <param name="elements">The elements.</param>
        /// <param name="propertyValue">The property value.</param>
        public void NewState(List<BaseUserFormData> elements, object propertyValue)
        {
            // A single value, so every element gets it as its new state.
            FillList(elements, new List<object>() { propertyValue }, ref listAfter);
        }

        public override void Undo(DesignerCanvas drawingCanvas)
        {
            List<BaseUserFormData> selectedelements = GetSelectedElements(drawingCanvas);

            // Values are restored by Id, whatever is selected now.
            ReplaceObjects(drawingCanvas, listBefore);
        }

        public override void Redo(DesignerCanvas drawingCanvas)
        {
            ReplaceObjects(drawingCanvas, listAfter);
        }

        /// <summary>
        /// replace all objects with their updated states.
        /// </summary>
        /// <param name="canvas">The canvas.</param>
        /// <param name="list">The list.</param>
        private static void ReplaceObjects(DesignerCanvas canvas, Dictionary<int, Dictionary<string, object>> list)
        {
            // Only Ids recorded in the map are touched.
            foreach (var element in list.Keys)
            {
                canvas.Replace(element, list[element]);
            }
        }

        /// <summary>
        /// Fills the list.
        /// </summary>
        /// <param name="elements">The elements.</param>
        /// <param name="listToFill">The list to fill.</param>
        private void FillList(List<BaseUserFormData> elements, ref Dictionary<int, Dictionary<string, object>> listToFill)
        {
            // Each call builds a fresh map. An element Id that appears twice makes Add throw
            // ArgumentException.
            listToFill = new Dictionary<int, Dictionary<string, object>>();
            foreach (var element in elements)
            {
                // ein dictionary für die properties
                listToFill.Add(element.Id, new Dictionary<string, object>());

                foreach (string property in changedProperties)
                {
                    listToFill[element.Id].Add(property, element.GetValue(property));
                }
            }
        }

        /// <summary>
        /// Fills the list.
        /// </summary>
        /// <param name="elements">The elements.</param>
        /// <param name="values">The values.</param>
        /// <param name="listToFill">The list to fill.</param>
        private void FillList(List<BaseUserFormData> elements, List<object> values, ref Dictionary<int, Dictionary<string, object>> listToFill)
        {
            listToFill = new Dictionary<int, Dictionary<string, object>>();
            for (int i = 0; i < elements.Count; i++)
            {
                BaseUserFormData element = elements[i];
                // ein dictionary für die properties
                listToFill.Add(element.Id, new Dictionary<string, object>());

                // Values pair with elements by position, and any extra elements take values[0].
                // For example, elements A, B, C with values x, y give A=x, B=y, C=x. With no
                // values each element gets an empty map, so nothing is replaced for it. Only the
                // first changed property is recorded.
                if (values.Count > i)
                {
                    listToFill[element.Id].Add(changedProperties[0], values[i]);
                }
                else if (values.Count > 0)
                {
                    listToFill[element.Id].Add(changedProperties[0], values[0]);
                }
            }
        }
    }
}
