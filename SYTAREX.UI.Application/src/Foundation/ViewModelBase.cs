/*
 * A base view model that adds Add, Delete, Save and Revert command slots, a navigation path, a
 * dirty flag and a window title to WAF's ViewModel<TView>. When the view is an IBaseFormView,
 * construction subscribes to the view's Closing event and forwards each call through OnClosing to
 * this object's own Closing event. Subclasses can therefore override OnClosing, and listeners can
 * cancel the close through the shared CancelEventArgs.
 */
using System.ComponentModel;
using System.Waf.Applications;
using SYTAREX.UI.Application.Views;
using System.Windows.Input;


namespace SYTAREX.UI.Application.Foundation
{
    public class ViewModelBase<TView> : ViewModel<TView>
        where TView : IView
    {
        public event CancelEventHandler Closing;
        
        private bool isDirty;
        private ICommand addNewCommand;
        private ICommand deleteCommand;
        private ICommand saveCommand;
        private ICommand revertCommand;
        private string[] navigationPath;

        /// <summary>
        /// The setter is internal to this assembly and raises PropertyChanged on every set, even
        /// when the value is unchanged.
        /// </summary>
        public string[] NavigationPath
        {
            get { return navigationPath; }
            internal set
            {
                navigationPath = value;
                RaisePropertyChanged("NavigationPath");
            }
        }


        public ICommand AddNewCommand
        {
            get { return addNewCommand; }
            set 
            {
                // The command setters compare references and raise PropertyChanged only on a real
                // change, so bound buttons re-read a command only when it is replaced.
                if (addNewCommand != value)
                {
                    addNewCommand = value;
                    RaisePropertyChanged("AddNewCommand");
                }
            }
        }

        public ICommand DeleteCommand
        {
            get { return deleteCommand; }
            set 
            {
                if (deleteCommand != value)
                {
                    deleteCommand = value;
                    RaisePropertyChanged("DeleteCommand");
                }
            }
        }

        public ICommand SaveCommand
        {
            get { return saveCommand; }
            set 
            {
                if (saveCommand != value)
                {
                    saveCommand = value;
                    RaisePropertyChanged("SaveCommand");
                }
            }
        }

        public ICommand RevertCommand
        {
            get { return revertCommand; }
            set 
            {
                if (revertCommand != value)
                {
                    revertCommand = value;
                    RaisePropertyChanged("RevertCommand");
                }
            }
        }

         

        /// <summary>
        /// Unlike the command properties, this setter raises no PropertyChanged, so bindings are
        /// not told when the flag changes.
        /// </summary>
        public bool IsDirty
        {
            get { return isDirty; }
            set { isDirty = value; }
        }

        public string WindowTitle { get; set; }


        public ViewModelBase(TView view) : base(view)
        { 
            Initialize();
        }

        public ViewModelBase(TView view, bool isChild) : base(view, isChild)
        { 
            Initialize();
        }

        protected virtual void OnClosing(CancelEventArgs e)
        {
            if (Closing != null)
            {
                Closing(this, e);
            }
        }

        /// <summary>
        /// The default implementation does nothing and reports success.
        /// </summary>
        protected virtual bool OnSave()
        {
            return true;
        }

        /// <summary>
        /// Runs from both constructors after the base constructor has stored the view; a view that
        /// is not an IBaseFormView gets no Closing hook.
        /// </summary>
        private void Initialize()
        {
            if (View is IBaseFormView)
            {
                (View as IBaseFormView).Closing += new CancelEventHandler(view_Closing);
            }
        }

        private void view_Closing(object sender, CancelEventArgs e)
        {
            OnClosing(e);
        }
    }
}
