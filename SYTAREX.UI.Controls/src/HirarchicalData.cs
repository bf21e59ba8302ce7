using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Input;

namespace SYTAREX.Application
{
    /// <summary>
    /// A node of a menu or tree: an id and a name, a check state, the command a click runs and
    /// the child nodes. IsChecked, IsSelected and Name raise PropertyChanged so bound menus and
    /// trees follow them.
    /// </summary>
    public class HirarchicalData : INotifyPropertyChanged
    {
        private string name;
        private bool isChecked;
        private bool isSelected;

        public HirarchicalData()
        {
            Children = new ObservableCollection<HirarchicalData>();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public int Id { get; set; }

        public string Name
        {
            get { return name; }
            set { name = value; OnPropertyChanged(nameof(Name)); }
        }

        public bool IsChecked
        {
            get { return isChecked; }
            set { isChecked = value; OnPropertyChanged(nameof(IsChecked)); }
        }

        public bool IsSelected
        {
            get { return isSelected; }
            set { isSelected = value; OnPropertyChanged(nameof(IsSelected)); }
        }

        public bool IsCheckable { get; set; }

        public bool Editable { get; set; }

        public ICommand Command { get; set; }

        public object CommandParameter { get; set; }

        public HirarchicalData Parent { get; private set; }

        public ObservableCollection<HirarchicalData> Children { get; private set; }

        /// <summary>
        /// Moves the item under this node, taking it from its former parent. An item is never put
        /// under itself or under one of its own descendants.
        /// </summary>
        public void AddSubItem(HirarchicalData item)
        {
            if (item == null)
                return;
            for (var node = this; node != null; node = node.Parent)
            {
                if (node == item)
                    return;
            }
            item.Parent?.Children.Remove(item);
            item.Parent = this;
            Children.Add(item);
        }

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
