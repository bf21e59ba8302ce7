// Stand-in for System.Waf.Foundation.Model of the WPF Application Framework (not served here):
// the property-changed base that the view models derive from.
using System.ComponentModel;

namespace System.Waf.Foundation
{
    /// <summary>
    /// Raises PropertyChanged for a property name given by the derived class.
    /// </summary>
    public abstract class Model : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
