using System;

namespace SYTAREX.UI.Controls.Design.UndoRedo
{
    /// <summary>
    /// The canvas is passed on every call; a command does not keep it.
    /// </summary>
    public abstract class CommandBase
    {
        /// <summary>
        /// Undo Action
        /// </summary>
        public abstract void Undo(DesignerCanvas canvas);

        /// <summary>
        /// Redo Action
        /// </summary>
        public abstract void Redo(DesignerCanvas canvas);
    }
}
