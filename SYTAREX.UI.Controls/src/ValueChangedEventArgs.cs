/*
 * Carries the value before and after a change as untyped objects, set once in the constructor and
 * exposed only through getters.
 */
using System;

namespace SYTAREX.UI.Controls
{
    public class ValueChangedEventArgs: EventArgs
    {
        private object oldValue;
        private object newValue;

        public object OldValue
        {
            get { return oldValue; }
        }

        public object NewValue
        {
            get { return newValue; }
        }

        public ValueChangedEventArgs(object oldValue, object newValue)
        {
            this.oldValue = oldValue;
            this.newValue = newValue;
        }
    }
}
