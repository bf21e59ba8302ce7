using System;
using System.Collections.Generic;

namespace SYTAREX.UI.Controls.Design.UndoRedo
{
    /// <summary>
    /// The designer's history of commands. A command added after some undos drops the undone
    /// ones, so redo only replays what was undone since. StateChanged follows every change.
    /// </summary>
    public class UndoManager
    {
        private readonly DesignerCanvas canvas;
        private readonly List<CommandBase> history = new List<CommandBase>();
        // Index of the command the next Undo reverts; -1 when there is none.
        private int nextUndo = -1;

        public UndoManager(DesignerCanvas canvas)
        {
            this.canvas = canvas;
        }

        public event EventHandler StateChanged;

        public bool CanUndo
        {
            get { return nextUndo >= 0; }
        }

        public bool CanRedo
        {
            get { return nextUndo < history.Count - 1; }
        }

        /// <summary>
        /// True while a change made since the history was cleared has not been undone.
        /// </summary>
        public bool IsDirty
        {
            get { return CanUndo; }
        }

        public void ClearHistory()
        {
            history.Clear();
            nextUndo = -1;
            RaiseStateChanged();
        }

        public void AddCommandToHistory(CommandBase command)
        {
            history.RemoveRange(nextUndo + 1, history.Count - nextUndo - 1);
            history.Add(command);
            nextUndo = history.Count - 1;
            RaiseStateChanged();
        }

        public void Undo()
        {
            if (!CanUndo)
                return;
            history[nextUndo].Undo(canvas);
            nextUndo--;
            RaiseStateChanged();
        }

        public void Redo()
        {
            if (!CanRedo)
                return;
            history[nextUndo + 1].Redo(canvas);
            nextUndo++;
            RaiseStateChanged();
        }

        private void RaiseStateChanged()
        {
            StateChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
