using System;
using System.Reflection;

namespace SYTAREX.UI.Controls
{
    /// <summary>
    /// Allows for event handler to be garbage collected.  This helps to
    /// prevent memory leaks when using events.
    /// </summary>
    /// <typeparam name="TEventArgs">Type of event args.</typeparam>
    public sealed class WeakEventHandler<TEventArgs> where TEventArgs : EventArgs
    {
        private readonly WeakReference _targetReference;
        private readonly MethodInfo _method;

        /// <summary>
        /// The delegate itself is not kept, only its method and target, so the subscriber can be
        /// collected. A static method has a null target, and the handler then never fires.
        /// </summary>
        public WeakEventHandler(EventHandler<TEventArgs> callback)
        {
            _method = callback.Method;
            // Passing true tracks the target past finalization until it is actually reclaimed.
            _targetReference = new WeakReference(callback.Target,true);
        }

        public void Handler(object sender, TEventArgs e)
        {
            object target = _targetReference.Target;

            if (target != null)
            {
                // A new delegate is bound on every raise. The last argument makes an incompatible
                // signature throw rather than return null.
                var callback = (Action<object, TEventArgs>)Delegate.CreateDelegate(typeof(Action<object, TEventArgs>)
                                                                     , target, _method
                                                                     , true);

                if (callback != null)
                {
                    callback(sender, e);
                }
            }
        }
    }
}
