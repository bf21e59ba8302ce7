/*
 * Base for view models that implement INotifyPropertyChanged; derived classes call
 * OnPropertyChanged with a property name to update their bindings.
 */
using System.ComponentModel;
using System.Diagnostics;
using System.Linq.Expressions;


namespace SYTAREX.BootStrapperUX
{
    public abstract class PropertyNotifyBase : INotifyPropertyChanged
    {
        protected PropertyNotifyBase()
        {
        }

        // INotifyPropertyChanged のメンバー
        public event PropertyChangedEventHandler PropertyChanged;

        //プロパティ名の検証
        [Conditional("DEBUG"), DebuggerStepThrough]
        public void VerifyPropertyName(string propertyName)
        {
            var propertyDescriptor = TypeDescriptor.GetProperties(this)[propertyName];
        }

        protected virtual void OnPropertyChanged(string propertyName)
        {
            // Copies the handler to a local so that a subscriber removed between the null check
            // and the call cannot cause a null invocation.
            var propertyChanged = PropertyChanged;
            if (propertyChanged != null)
            {
                var e = new PropertyChangedEventArgs(propertyName);
                propertyChanged(this, e);
            }
        }
    }
}
