/*
 * Base view model for a detail tab bound to one trackable, validated entity. Assigning Entity
 * moves the PropertyChanged subscription from the old object to the new one and calls hooks that
 * derived classes override. Each change the entity reports schedules a debounced refresh, which
 * re-raises PropertyChanged for the view model's properties so that bindings to computed values
 * update once per burst. An upload/download flag gates the edit and operate permissions. Empty
 * virtual hooks let derived view models react to authority, list and deletion events.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Text;
using System.Waf.Applications;
using SYTAREX.Domain;
using SYTAREX.UI.Application.Views;
using TrackableEntities;
using System.Linq.Expressions;
using System.Windows.Threading;
using System.Collections.ObjectModel;
using System.Windows.Media;

namespace SYTAREX.UI.Application.Foundation
{
    public class BaseItemViewModel<TEntity> : ViewModel<IItemViewBase>, ITabItemViewModel where TEntity : class, ITrackable, IValidatedModel
    {
        private TEntity entity;
        private bool canEdit = false;
        private bool canOperate = false;
        private bool inUploadOrDownload;

        public virtual Brush RowHeaderForeColor
        {
            get { return Brushes.White; }
        }

        public virtual void RefreshEntity()
        {
            RaisePropertyChanged("Entity");
        }

        public TEntity Entity
        {
            get { return entity; }
            set
            {
                // The reference check stops a repeated assignment of the same object from firing
                // the hooks or adding a second subscription.
                if (entity != value)
                {
                    if (entity != null)
                    {
                        // BeforeEntityChange runs only when a non-null entity is being replaced,
                        // and it runs before the old handler is detached. EntityChanged runs on
                        // every change, including to or from null.
                        BeforeEntityChange(entity, value);
                        INotifyPropertyChanged notifyed = entity as INotifyPropertyChanged;
                        if (notifyed != null)
                            notifyed.PropertyChanged -= new PropertyChangedEventHandler(Entity_PropertyChanged);
                    }
                    TEntity previousEntity = entity;
                    entity = value;
                    EntityChanged(previousEntity, entity);
                    // IsEnabled is raised here because it depends only on whether Entity is null.
                    RaisePropertyChanged("Entity");
                    RaisePropertyChanged("IsEnabled");
                    // The subscription is added after EntityChanged runs, so changes that
                    // EntityChanged makes to the new entity do not reach Entity_PropertyChanged.
                    if (entity != null)
                    {
                        INotifyPropertyChanged notifyed = entity as INotifyPropertyChanged;
                        if (notifyed != null)
                            notifyed.PropertyChanged += new PropertyChangedEventHandler(Entity_PropertyChanged);
                    }
                }
            }
        }

        void Entity_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Forwards the entity's Validation change so that bindings to this view model's
            // Validation property re-evaluate.
            if (e.PropertyName == "Validation")
                RaisePropertyChanged("Validation");
            OnEntityPropertyChanged(e.PropertyName);
        }

        public bool CanEdit
        {
            get
            {
                // During an upload or download, editing is reported as off whatever the stored
                // flag says. The stored flag is kept, so it takes effect again when the transfer
                // ends.
                if (this.inUploadOrDownload) return false;
                return canEdit;
            }
            set
            {
                if (canEdit != value)
                {
                    canEdit = value;
                    RaisePropertyChanged("CanEdit");
                    OnCanEditChanged();
                }
            }
        }

        protected virtual void OnCanEditChanged()
        {

        }

        public bool CanOperate
        {
            get
            {
                if (this.inUploadOrDownload) return false;
                return canOperate;
            }
            set
            {
                if (canOperate != value)
                {
                    canOperate = value;
                    RaisePropertyChanged("CanOperate");
                    OnCanOperateChanged();
                }
            }
        }

        public bool InUploadOrDownload
        {
            get { return inUploadOrDownload; }
            set
            {
                if (inUploadOrDownload != value)
                {
                    inUploadOrDownload = value;
                    RaisePropertyChanged("InUploadOrDownload");
                    // CanOperate and CanEdit both read this flag, so their notifications are
                    // raised too even though their own fields did not change.
                    RaisePropertyChanged("CanOperate");
                    RaisePropertyChanged("CanEdit");
                }
            }
        }

        protected virtual void OnCanOperateChanged()
        {

        }

        private DispatcherTimer refreshPropertiesTimer;
        /// <summary>
        /// Debounces refreshes: each call restarts a 50 ms timer, so a burst of calls less than 50
        /// ms apart produces a single RefreshProperties after the last call. DispatcherTimer ticks
        /// on the dispatcher of the thread that created it.
        /// </summary>
        protected void DelayedRefresh()
        {
            lock (this)
            {
                if (refreshPropertiesTimer == null)
                {
                    refreshPropertiesTimer = new DispatcherTimer();
                    refreshPropertiesTimer.Tick += new EventHandler(refreshPropertiesTimer_Tick);
                }
                refreshPropertiesTimer.Stop();
                refreshPropertiesTimer.Interval = TimeSpan.FromMilliseconds(50);
                refreshPropertiesTimer.Start();
            }
        }

        void refreshPropertiesTimer_Tick(object sender, EventArgs e)
        {
            lock (this)
            {
                // The timer is detached and dropped so that the next DelayedRefresh creates a new
                // one, and RefreshProperties then runs outside the lock.
                refreshPropertiesTimer.Tick -= new EventHandler(refreshPropertiesTimer_Tick);
                refreshPropertiesTimer.Stop();
                refreshPropertiesTimer = null;
            }
            RefreshProperties();
        }

        protected virtual void RefreshProperties()
        {
            // Raises PropertyChanged for each name returned for the runtime type, skipping any
            // that a derived class filters out through CanRaisePropertyChanged.
            string[] propertyNames = Helper.GetTypeProperties(this.GetType());
            foreach (string propertyName in propertyNames)
            {
                if (CanRaisePropertyChanged(propertyName))
                {
                    RaisePropertyChanged(propertyName);
                }
            }
        }

        protected virtual bool CanRaisePropertyChanged(string p)
        {
            return true;
        }

        /// <summary>
        /// By default, any change to an entity property triggers the debounced full refresh.
        /// </summary>
        protected virtual void OnEntityPropertyChanged(string propertyName)
        {
            DelayedRefresh();
        }

        protected virtual void BeforeEntityChange(TEntity currentEntity, TEntity newEntity)
        {
        }

        protected virtual void EntityChanged(TEntity previousEntity, TEntity currentEntity)
        {
        }

        public virtual bool IsEnabled
        {
            get { return Entity != null; }
        }

        private ViewModel listViewModel;
        public ViewModel ListViewModel
        {
            get
            {
                return listViewModel;
            }
            set
            {
                listViewModel = value;
            }
        }

        [ImportingConstructor]
        public BaseItemViewModel()
            : base(null)
        {
        }

        [ImportingConstructor]
        public BaseItemViewModel(IItemViewBase view)
            : base(view)
        {

        }

        public void Focus()
        {
            ViewCore.FocusFirstControl();
        }
        public IValidation Validation
        {
            get
            {
                // Returns null when no entity is assigned.
                if (entity == null) return null;
                return entity.Validation;
            }
        }

        public void RefreshList(string property)
        {
            RaisePropertyChanged(property);
        }

        public void RaiseAvailableListChanged()
        {
            AvailableListChanged();
        }

        protected virtual void AvailableListChanged() { }

        protected void RefreshProperty(string property)
        {
            // Queued on the application dispatcher at ContextIdle priority, so the notification is
            // raised on the UI thread after pending work of higher priority.
            System.Windows.Application.Current.Dispatcher.BeginInvoke((Action)(() =>
            {
                this.RaisePropertyChanged(property);
            }), System.Windows.Threading.DispatcherPriority.ContextIdle);
        }
        public virtual List<string> GetEntitySearchStrings()
        {
            return null;
        }

        public virtual ObservableCollection<ViewModel> Children { get; set; }

        private bool isExpanded;
        public bool IsExpanded
        {
            get
            {
                return isExpanded;
            }
            set
            {
                isExpanded = value;
                RaisePropertyChanged("IsExpanded");
            }
        }

        /// <summary>
        /// Builds a display id from the trimmed name, then ", description" when the description is
        /// not blank, then " [accessId]" when accessId is non-zero. Example: " Pump ", "North" and
        /// 7 give "Pump, North [7]". A null name gives an empty string.
        /// </summary>
        protected string GetFullId(string name, string description, int accessId)
        {
            if (name == null) return string.Empty;
            StringBuilder sb = new StringBuilder();
            sb.Append(name.Trim());
            if (!string.IsNullOrWhiteSpace(description))
            {
                sb.AppendFormat(", {0}", description.Trim());
            }
            if (accessId != 0)
            {
                sb.AppendFormat(" [{0}]", accessId);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Public entry point that forwards to a protected virtual hook; the hook is empty here, so
        /// derived classes supply the behaviour.
        /// </summary>
        public void SetItemAuthority()
        {
            SetAuthority();
        }

        protected virtual void SetAuthority()
        {

        }

        /// <summary>
        /// Delegates to the entity, and returns 0 when no entity is assigned.
        /// </summary>
        public virtual int GetId()
        {
            if (entity != null)
                return entity.GetId();
            else
                return 0;
        }

        public void RaiseOnEntityDeleted()
        {
            OnEntityDeleted();
        }

        protected virtual void OnEntityDeleted()
        {

        }
    }
}
