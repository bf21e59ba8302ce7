/*
 * Contract for an editor that exposes a nullable bool result and raises Closed.
 */
using System;
using System.Windows;

namespace SYTAREX.UI.Controls.Design.Editor
{
    public interface ICustomEditor
    {
        Nullable<bool> Result { get; set; }
        event EventHandler<EventArgs> Closed;
    }   
}
