/*
 * Base for WPF screen controllers that edit data through a Session, expose add, delete, save and
 * revert commands, and receive server change notifications through one static DispatcherController
 * shared by every controller. The constructor creates the session, builds the commands, registers
 * the instance with the shared dispatcher controller and fills the sort column maps. Session dirty
 * events switch the save and revert flags on, and a finished save or revert switches them off
 * again. Subscriptions are tracked per entity type and id before being sent on, and server updates
 * are marshalled onto a UI dispatcher. Closing runs View_Closing, then CanClose, then Close, which
 * saves and disposes.
 */
using SYTAREX.Application;
using SYTAREX.Application.Helper;
using SYTAREX.Common;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using System.Threading.Tasks;
using System.Waf.Applications;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
namespace SYTAREX.UI.Application.Foundation {
	public abstract class BaseController : IDisposable, IDispatcherNotifier {
		public static int IFI_ID;
		/// <summary>
		/// Filled by fillSortFieldMap from the constructor. The index-to-name map comes from
		/// GetSortFieldMap, and the reverse map keeps one index per distinct column name.
		/// </summary>
		protected Dictionary<int, string> mapIndexToColumnName;
		protected Dictionary<string, int> mapColumnNameToIndex;

		public List<SYTAREX.Service.Interfaces.GroupHeader> SubSystemGroups { get; protected set; }
		public SYTAREX.Application.IccEntityType GroupBy { get; protected set; }
		public List<int> Filters { get; protected set; }
		public List<int> SortFields { get; protected set; }

		#region CancellationToken in UI Thread
		/// <summary>
		/// The single current cancellation source. GetCancellationSource replaces it, and
		/// DisposeCancellationToken clears it only while it is still the same instance.
		/// </summary>
		System.Threading.CancellationTokenSource ct;
		bool mustRevert = false;

		protected System.Threading.CancellationTokenSource CT {
			get {
				return ct;
			}
		}
		/// <summary>
		/// Cancels the running operation's source, without disposing it, before installing a fresh
		/// one. Starting a new load therefore cancels the previous load, whose own finally block
		/// disposes the old source.
		/// </summary>
		protected System.Threading.CancellationTokenSource GetCancellationSource() {
			if (ct != null) {
				ct.Cancel();
			}
			ct = new System.Threading.CancellationTokenSource();
			return ct;
		}
		/// <summary>
		/// Signals cancellation but keeps the source as current and does not dispose it. Returns
		/// null when nothing is running.
		/// </summary>
		protected System.Threading.CancellationTokenSource Cancel() {
			if (ct == null) return null;
			ct.Cancel();
			return ct;
		}
		/// <summary>
		/// The field is cleared only if it still points at the disposed source. If load A finishes
		/// after load B has started, disposing A's source leaves B's source in place.
		/// </summary>
		protected void DisposeCancellationToken(System.Threading.CancellationTokenSource ct) {
			if (ct != null)
				ct.Dispose();
			if (this.ct == ct)
				this.ct = null;
		}
		#endregion

		#region Sorting
		/// <summary>
		/// Overrides fill the index-to-column-name map. This runs from the base constructor, so a
		/// derived class's own constructor body has not run yet and its instance fields still hold
		/// their initial values.
		/// </summary>
		protected virtual void GetSortFieldMap(Dictionary<int, string> map) { }
		private void fillSortFieldMap() {
			mapIndexToColumnName = new Dictionary<int, string>();
			mapColumnNameToIndex = new Dictionary<string, int>();
			this.GetSortFieldMap(mapIndexToColumnName);
			// When several indices share a name, the first one enumerated wins. For example,
			// {1:"Name", 5:"Name"} yields a single reverse entry for "Name".
			foreach (var key in mapIndexToColumnName.Keys) {
				var str = mapIndexToColumnName[key];
				if (!mapColumnNameToIndex.ContainsKey(str))
					mapColumnNameToIndex.Add(str, key);
			}
		}

		/// <summary>
		/// While true, CanSaveEntities refuses and CanRevertEntities allows regardless of the
		/// flags, and OnRevertEntities skips its confirmation. The setter re-queries all four
		/// commands so bound buttons update.
		/// </summary>
		protected bool MustRevert {
			get {
				return this.mustRevert;
			}
			set {
				this.mustRevert = value;
				if (this.saveCommand != null)
					this.saveCommand.RaiseCanExecuteChanged();
				this.addNewCommand?.RaiseCanExecuteChanged();
				this.deleteCommand?.RaiseCanExecuteChanged();
				if (this.revertCommand != null)
					this.revertCommand.RaiseCanExecuteChanged();
			}
		}

		//Timer to not allow more request than needed
		DispatcherTimer sortTimer = null;
		/// <summary>
		/// Debounces sort requests. Each call restarts a 250 ms timer and replaces the pending
		/// descriptions. Calls at 0, 100 and 200 ms produce one tick near 450 ms carrying the 200
		/// ms descriptions. A DispatcherTimer ticks on the dispatcher of the thread that created
		/// it, so this is meant for the UI thread.
		/// </summary>
		internal void Sort(List<SortDescription> sortDescriptions) {
			if (sortTimer == null) {
				sortTimer = new DispatcherTimer();
				sortTimer.Interval = TimeSpan.FromMilliseconds(250);
				sortTimer.Tick += SortTimer_Tick;
			}
			sortTimer.Stop();
			sortTimer.Tag = sortDescriptions;
			sortTimer.Start();


		}

		/// <summary>
		/// The timer is detached and dropped, so the next Sort builds a fresh one. A null or empty
		/// list sends nothing, and exceptions from this async void handler surface on the
		/// dispatcher.
		/// </summary>
		private async void SortTimer_Tick(object sender, EventArgs e) {
			sortTimer.Stop();
			sortTimer.Tick -= SortTimer_Tick;
			var sortDescriptions = sortTimer.Tag as List<SortDescription>;
			sortTimer = null;
			if (sortDescriptions == null || sortDescriptions.Count == 0) return;
			await this.SortByServer(sortDescriptions);
		}

		/// <summary>
		/// A controller that calls Sort must override this, otherwise the tick throws
		/// NotImplementedException.
		/// </summary>
		protected virtual Task SortByServer(List<SortDescription> sortDescriptions) {
			throw new NotImplementedException();
		}
		#endregion


		/// <summary>
		/// Returns one entry per distinct GetId value, using a dictionary for de-duplication. Items
		/// with ids 3, 7, 3 give two ids, 3 and 7.
		/// </summary>
		public static List<int> ModelList2IdList<T>(List<T> list) where T : SYTAREX.Domain.IValidatedModel {
			var dic = new Dictionary<int, bool>();
			foreach (var item in list) {
				var id = item.GetId();
				if (!dic.ContainsKey(id))
					dic.Add(id, true);
			}
			return dic.Keys.ToList();
		}

		protected bool RunAsHidden { get; set; }
		public GetItemViewHandler GetSpecialItemView { get; set; }

		/// <summary>
		/// Clears the four static presentation caches shared by all controllers. A cache that was
		/// never created is skipped.
		/// </summary>
		public static void LanguageChanged() {
			viewModelFilterPresentation?.Clear();
			viewModelGridPresentation?.Clear();
			viewModelItemPresentation?.Clear();
			viewModelToolBarPresentation?.Clear();
		}

        public BaseMultiViewController OwnerController { get; set; }
        internal List<string> formsStack=new List<string>();

        /// <summary>
        /// Per entity type and id, the DispatchData already subscribed. It suppresses duplicate
        /// subscriptions and is the source for ReSubscribeItems. Dispose sets it to null.
        /// </summary>
        private Dictionary<Type, Dictionary<int, SYTAREX.Service.DispatchData>> notifiedEntities = new Dictionary<Type, Dictionary<int, SYTAREX.Service.DispatchData>>();

		/// <summary>
		/// The session is created before the commands, so the IsDirtyChanged hook runs before they
		/// exist. PrepareDispatcherService locks on Application.Current, so construction needs a
		/// running WPF Application. Then the sort map is built through the virtual GetSortFieldMap.
		/// </summary>
		public BaseController(CompositionContainer container) {
			this.container = container;
			this.CreateNewSession();

			this.addNewCommand = new DelegateCommand(this.AddNewEntity, this.CanAddNewEntity);
			this.deleteCommand = new DelegateCommand(this.DeleteEntity, this.CanDeleteEntity);
			this.saveCommand = new DelegateCommandAsync(this.SaveEntities, this.CanSaveEntities);
			this.revertCommand = new DelegateCommandAsync(this.RevertEntities, this.CanRevertEntities);

			this.canSave = false;
			this.canRevert = false;
			this.PrepareDispatcherService();
			fillSortFieldMap();
		}

		/// <summary>
		/// Re-queries only add and delete. Save and revert are driven by CanSave, CanRevert and
		/// MustRevert.
		/// </summary>
		public void RefreshCommands() {
			this.AddNewCommand?.RaiseCanExecuteChanged();
			this.DeleteCommand?.RaiseCanExecuteChanged();
		}

		public DelegateCommand AddNewCommand { get { return this.addNewCommand; } }
		public DelegateCommand DeleteCommand { get { return this.deleteCommand; } }
		public ICommand SaveCommand { get { return this.saveCommand; } }
		public ICommand RevertCommand { get { return this.revertCommand; } }

		public Session Session { get { return this.session; } }
		public CompositionContainer Container { get { return this.container; } }

		/// <summary>
		/// Raises CanExecuteChanged only on a real change. SaveEntities and Session_IsDirtyChanged
		/// write the field directly and raise the event themselves.
		/// </summary>
		public bool CanSave {
			get {
				return this.canSave;
			}
			set {
				if (this.canSave != value) {
					this.canSave = value;
					this.saveCommand.RaiseCanExecuteChanged();
				}
			}
		}
		public bool CanRevert {
			get {
				return this.canRevert;
			}
			set {
				if (this.canRevert != value) {
					this.canRevert = value;
					this.revertCommand.RaiseCanExecuteChanged();
				}
			}
		}
		/// <summary>
		/// Reports false when there is no session, as after Dispose.
		/// </summary>
		public bool IsDirty {
			get {
				if (this.session == null) return false;
				return this.session.IsDirty;
			}
		}

		/// <summary>
		/// Detaches this controller from the previous session so its events no longer reach it,
		/// then attaches to a new empty one. Unlike Dispose, the old session is not cleared here.
		/// </summary>
		protected void CreateNewSession() {
			if (this.session != null) {
				this.session.IsDirtyChanged -= this.Session_IsDirtyChanged;
				this.session.InitializeNewEntity -= this.session_InitializeNewEntity;
				this.session = null;
			}
			this.session = new Session();
			Session.IsDirtyChanged += this.Session_IsDirtyChanged;

			this.session.InitializeNewEntity += this.session_InitializeNewEntity;

			this.IsDirtyChanged();
		}

		/// <summary>
		/// Initialization requests raised while AddNewEntity is running are not forwarded. The Task
		/// returned by OnInitializeNewEntity is not awaited.
		/// </summary>
		void session_InitializeNewEntity(object sender, InitializeNewEntityEventArgs e) {
			if (!inAddNewEntity)
				this.OnInitializeNewEntity(e);
		}

		/// <summary>
		/// A dirty but invalid session is never saved. The user is warned and focus moves to the
		/// first invalid entity. On a failed or refused save the flags stay set, so Save remains
		/// available.
		/// </summary>
		protected async Task SaveEntities() {

			if (this.session != null && this.session.IsDirty && !this.session.IsValid) {

				ShowWarning(container, GetMainView(), SYTAREX.Resources.SytarexDictionary.Messages_InvalidElements, SYTAREX.Resources.SytarexDictionary.Messages_InvalidElementCannotSaveChangesWarning, null);
				this.FocusFirstInvalidEntity();
				return;
			}

			if (!ConfirmCanSave()) return;

			if (await this.OnSaveEntities()) {
				this.canSave = false;
				this.canRevert = false;
				this.saveCommand.RaiseCanExecuteChanged();
				this.revertCommand.RaiseCanExecuteChanged();
				OnEditModeChanged(false);
			}
		}
		protected virtual bool ConfirmCanSave() {
			return true;
		}
		protected virtual void FocusFirstInvalidEntity() {

		}

		/// <summary>
		/// Edit mode is switched on only when the controller was not yet saveable and the session
		/// is dirty. It is never switched off here, only by a finished save or revert. The
		/// IsDirtyChanged hook and InEditChanged run on every change.
		/// </summary>
		private void Session_IsDirtyChanged(object sender, EventArgs e) {
			if (!this.canSave && this.session.IsDirty) {
				this.canRevert = true;
				this.canSave = true;
				this.saveCommand.RaiseCanExecuteChanged();
				this.revertCommand.RaiseCanExecuteChanged();
				OnEditModeChanged(true);
			}
			IsDirtyChanged();
			if (this.InEditChanged != null) {
				this.InEditChanged(this, new EventArgs());
			}
		}

		protected virtual void IsDirtyChanged() {

		}

		#region MultiUser data handling
		/// <summary>
		/// Rebuilds the subscription list from the tracked map, dropping entries whose type name no
		/// longer resolves. It re-registers with a possibly recreated dispatcher controller,
		/// empties the map and resubscribes with timestamp 0. Every entry then counts as new and is
		/// sent again. The nested lock on this is re-entrant.
		/// </summary>
		private void ReSubscribeItems() {
			if (this.notifiedEntities == null || this.notifiedEntities.Count == 0) return;
			var list = new List<SYTAREX.Service.DispatchSubsrcibeData>();
			lock (this) {
				foreach (var t in this.notifiedEntities.Keys) {
					var dic = this.notifiedEntities[t];
					if (dic == null || dic.Count == 0) continue;


					foreach (var dd in dic.Values) {
						var type = Type.GetType(dd.EntityType);
						if (type == null) continue;
						var dsd = new SYTAREX.Service.DispatchSubsrcibeData(type, dd.Id);
						list.Add(dsd);
					}
				}

				this.PrepareDispatcherService();
				this.notifiedEntities.Clear();
				SubscribeNotifications(list, 0);
			}
		}

        /// <summary>
        /// Shared by every controller and notifier in the process. It is created lazily by
        /// PrepareDispatcherService and set to null once Remove reports no registrations left.
        /// </summary>
        static DispatcherController dispatcherController;

		public static ulong GetDispatcherServiceID() {
			if (dispatcherController == null) return 0;
			return dispatcherController.DispatcherServiceID;
		}
		/// <summary>
		/// Reading this also asks the dispatcher controller to resend its subscriptions before
		/// returning the id. It returns 0 when no dispatcher controller exists.
		/// </summary>
		protected ulong DispatcherServiceID {
			get {
				if (dispatcherController == null) return 0;
				SubscribeNotifications();
				return dispatcherController.DispatcherServiceID;
			}
		}
		/// <summary>
		/// When set, RunAction marshals onto this dispatcher instead of the application's.
		/// </summary>
		public Dispatcher SpecialDispatcher { get; set; }

		/// <summary>
		/// Application.Current serves as a process-wide lock, so only one dispatcher controller is
		/// created. A main window view model stored earlier is pushed to it before this controller
		/// is added.
		/// </summary>
		protected void PrepareDispatcherService() {
			lock (System.Windows.Application.Current) {
				if (dispatcherController == null) {
					dispatcherController = new DispatcherController();
					dispatcherController.PrepareDispatcherService();
				}
				if (mainWindowViewModel != null)
					dispatcherController.MainWindowViewModel = mainWindowViewModel;

                dispatcherController.AddController(this);
            }
        }

		/// <summary>
		/// Variant for notifiers that are not controllers. It does not push the main window view
		/// model.
		/// </summary>
		public static void PrepareDispatcherService(IDispatcherNotifier dn) {
			lock (System.Windows.Application.Current) {
				if (dispatcherController == null) {
					dispatcherController = new DispatcherController();
					dispatcherController.PrepareDispatcherService();
				}
				dispatcherController.AddController(dn);
			}
		}
		protected void UnsubscribeDispatcherService() {
			this.UnsubscribeDispatcherService(false);
		}
		/// <summary>
		/// A result of 0 from Remove tears the shared controller down. The next
		/// PrepareDispatcherService then builds a new one. Exceptions are logged and not rethrown.
		/// </summary>
		protected void UnsubscribeDispatcherService(bool force) {
			if (dispatcherController == null) return;

			try {
				if (dispatcherController.Remove(this) == 0) {
					dispatcherController.UnsubscribeDispatcherService();
					dispatcherController = null;
				}
			}
			catch (Exception ex) {
				SytarexLogging.MainLogErrorMessage(ex.ToString());
			}
		}

		public static void UnsubscribeDispatcherService(IDispatcherNotifier di) {
			if (dispatcherController == null) return;

			try {
				if (dispatcherController.Remove(di) == 0) {
					dispatcherController.UnsubscribeDispatcherService();
					dispatcherController = null;
				}
			}
			catch (Exception ex) {
				SytarexLogging.MainLogErrorMessage(ex.ToString());
			}
		}
		#endregion
		protected virtual bool CanAddNewEntity() {
			return false;
		}
		/// <summary>
		/// The flag is cleared only after OnNewEntity has completed and focus is set; an exception
		/// from OnNewEntity leaves it set and suppresses later initialization events.
		/// </summary>
		async void AddNewEntity() {
			inAddNewEntity = true;
			await this.OnNewEntity();
			// A null item view skips focusing.
			var iv = GetItemView();
			if (iv != null)
				iv.FocusFirstControl();
			inAddNewEntity = false;
		}
		protected virtual bool CanDeleteEntity() {
			return false;
		}
		void DeleteEntity() {
			OnDeleteEntity();
		}
		/// <summary>
		/// MustRevert blocks saving even when changes exist.
		/// </summary>
		bool CanSaveEntities() {
			if (this.MustRevert) return false;
			return this.canSave;
		}

		protected virtual void OnEditModeChanged(bool editMode) {

		}

		/// <summary>
		/// MustRevert enables revert even when nothing has changed.
		/// </summary>
		bool CanRevertEntities() {
			if (this.mustRevert) return true;
			return this.canRevert;
		}
		/// <summary>
		/// Runs only when OnRevertEntities reports success. The flags are reset with
		/// CanExecuteChanged raised unconditionally, then AfterRevert runs here and on the owner
		/// controller, if any.
		/// </summary>
		async Task RevertEntities() {
			if (!await this.OnRevertEntities()) return;

			this.canRevert = false;
			this.canSave = false;
			this.saveCommand.RaiseCanExecuteChanged();
			this.revertCommand.RaiseCanExecuteChanged();
			OnEditModeChanged(false);

			this.AfterRevert();
			if (this.OwnerController != null)
				this.OwnerController.AfterRevert();

		}

		public event EventHandler RevertExecuted;

		/// <summary>
		/// The base version raises RevertExecuted, so an override that skips the base call
		/// suppresses the event.
		/// </summary>
		protected virtual void AfterRevert() {
			if (this.RevertExecuted != null) RevertExecuted(this, new EventArgs());
		}

		/// <summary>
		/// Unless MustRevert is set, the user confirms first, with wording that depends on session
		/// validity. A refusal returns false and changes nothing. After confirmation the session is
		/// replaced, discarding tracked changes. LoadDataAfterRevert may reload on its own by
		/// returning true, otherwise LoadDataTask runs.
		/// </summary>
		protected async Task<bool> OnRevertEntities() {

			if (!this.mustRevert) {
				var qs = this.container.GetExport<SYTAREX.UI.Application.Services.IQuestionService>();
				bool confirmed = false;
				if (this.session != null && !this.session.IsValid)
					confirmed = qs.Value.ShowYesNoWarning(GetMainView(), SYTAREX.Resources.SytarexDictionary.Messages_InvalidElements, SYTAREX.Resources.SytarexDictionary.Messages_InvalidElementRevertChangesQuestion);
				else
					confirmed = qs.Value.ShowYesNoWarning(GetMainView(), SYTAREX.Resources.SytarexDictionary.Messages_AbortChanges, SYTAREX.Resources.SytarexDictionary.Messages_RevertChangesQuestion);

				container.ReleaseExport(qs);
				if (!confirmed) return false;
			}

			BeforeRevert();
			this.CreateNewSession();
			this.CanSave = false;
			this.CanRevert = false;
			if (!(await LoadDataAfterRevert())) {
				await LoadDataTask();
			}
			this.AddNewCommand?.RaiseCanExecuteChanged();
			this.DeleteCommand?.RaiseCanExecuteChanged();
			return true;
		}
		/// <summary>
		/// Visible mode takes a new cancellation source, cancelling any earlier load, and shows the
		/// busy window while loading. The source is disposed in finally. Hidden mode shows no busy
		/// window and passes the current source, which may be null.
		/// </summary>
		protected async Task LoadDataTask() {
			if (!this.RunAsHidden) {
				var ct = this.GetCancellationSource();
				try {
					using (var bw = BusyWindow.Start(ct, false)) {
						await LoadData(ct);
                    }
				}
				catch (Exception ex) {
					throw ex;
				}
				finally {
					this.DisposeCancellationToken(ct);
				}
			}
			else {
				try {
					await LoadData(this.ct);
                }
                catch (System.Exception ex) {
                    throw ex;
                }
            }
		}

        /// <summary>
        /// The default false makes OnRevertEntities fall back to LoadDataTask.
        /// </summary>
        protected virtual async Task<bool> LoadDataAfterRevert() {
            return await Task.FromResult(false);
        }
        protected virtual void BeforeRevert() { }

		#region DispachServices Handling
		protected Dictionary<Type, Dictionary<int, SYTAREX.Service.DispatchData>> NotifiedEntities { get { return notifiedEntities; } }
		/// <summary>
		/// Only items not yet tracked for their type and id are recorded and sent, together with
		/// the current user id and the timestamp. For example, with Foo 1 tracked, items Foo 1 and
		/// Foo 2 send only Foo 2. Items whose type name does not resolve are skipped. Entries are
		/// recorded even with no dispatcher controller, so ReSubscribeItems can send them later.
		/// </summary>
		protected void SubscribeNotifications(List<SYTAREX.Service.DispatchSubsrcibeData> items, long timeStamp) {
			var list = new List<SYTAREX.Service.DispatchSubsrcibeData>();
			if (this.notifiedEntities == null)
				this.notifiedEntities = new Dictionary<Type, Dictionary<int, SYTAREX.Service.DispatchData>>();
			lock (this) {
				foreach (var item in items) {
					var added = false;
					var type = Type.GetType(item.EntityType);
					if (type == null) continue;
					if (!this.notifiedEntities.ContainsKey(type)) {
						this.notifiedEntities.Add(type, new Dictionary<int, SYTAREX.Service.DispatchData>());
					}
					if (!notifiedEntities[type].ContainsKey(item.Id)) {
						var dd = new SYTAREX.Service.DispatchData(type, item.Id, new List<string>(), new List<object>());

                        // Any update times carried by the new DispatchData are reset to 0.
                        if (dd.UpdatedTimes != null && dd.UpdatedTimes.Count > 0) {
                            for (int i = 0; i < dd.UpdatedTimes.Count; i++) {
                                dd.UpdatedTimes[i] = 0;
                            }
                        }
						if (this.notifiedEntities[type].ContainsKey(item.Id))
							this.notifiedEntities[type][item.Id] = dd;
						else
							this.notifiedEntities[type].Add(item.Id, dd);
						added = true;
					}
					if (added) list.Add(item);
				}
				if (list != null && list.Count > 0) {
					var subscribeData = new SubscribeData();
					subscribeData.UserId = SYTAREX.Application.UserBL.CurrentUserId;
					subscribeData.Items = list;
					subscribeData.TimeStamp = timeStamp;
					if (dispatcherController != null)
						dispatcherController.SubscribeNotifications(subscribeData);
				}
			}
        }
		/// <summary>
		/// Sends directly with timestamp 0 without recording anything in notifiedEntities. These
		/// subscriptions are therefore not restored by ReSubscribeItems.
		/// </summary>
		public static void SubscribeNotifications(List<SYTAREX.Service.DispatchSubsrcibeData> list) {
			if (list != null && list.Count > 0) {
				var subscribeData = new SubscribeData();
				subscribeData.UserId = SYTAREX.Application.UserBL.CurrentUserId;
				subscribeData.Items = list;
				subscribeData.TimeStamp = 0;
				if (dispatcherController != null)
					dispatcherController.SubscribeNotifications(subscribeData);
			}
		}
		/// <summary>
		/// Subscribes the saved items through the IList overload.
		/// </summary>
		protected void UpdateSubscribeNotifications(System.Collections.IList modifiedEntities, System.Collections.IList afterSaveitems, List<string> properties, long timeStamp) {
			this.SubscribeNotifications(afterSaveitems, properties, timeStamp);
		}
        /// <summary>
        /// Asks the dispatcher controller to resend its subscriptions. Does nothing when none
        /// exists.
        /// </summary>
        protected void SubscribeNotifications() {
            if (dispatcherController == null) return;
			dispatcherController.SubscribeNotifications();
		}
		/// <summary>
		/// Elements that are not IValidatedModel are skipped. Each element is keyed by its runtime
		/// type from GetType, not by a declared type.
		/// </summary>
		protected void SubscribeNotifications(System.Collections.IList items, List<string> properties, long timeStamp) {
			var list = new List<SYTAREX.Service.DispatchSubsrcibeData>();
			foreach (var t in items) {
				var item = t as SYTAREX.Domain.IValidatedModel;
				if (item != null)
					list.Add(new SYTAREX.Service.DispatchSubsrcibeData(item.GetType(), item.GetId()));
			}
			this.SubscribeNotifications(list, timeStamp);
		}
		/// <summary>
		/// Builds the list without subscribing or recording it. Duplicate ids produce duplicate
		/// entries.
		/// </summary>
		protected List<SYTAREX.Service.DispatchSubsrcibeData> BuildSubscribeNotifications(Type type, List<int> ids, List<string> properties, long timeStamp) {
			var list = new List<SYTAREX.Service.DispatchSubsrcibeData>();
			foreach (var item in ids) {
				list.Add(new SYTAREX.Service.DispatchSubsrcibeData(type, item));
			}
			return list;
		}

		public void SubscribeNotifications(Type type, List<int> ids, long timeStamp) {
			this.SubscribeNotifications(type, ids, null, timeStamp);
		}
		/// <summary>
		/// Duplicate ids are harmless because the tracking overload ignores ids already recorded.
		/// </summary>
		public void SubscribeNotifications(Type type, List<int> ids, List<string> properties, long timeStamp) {
			var list = new List<SYTAREX.Service.DispatchSubsrcibeData>();
			foreach (var item in ids) {
				list.Add(new SYTAREX.Service.DispatchSubsrcibeData(type, item));
			}
			this.SubscribeNotifications(list, timeStamp);
		}


		public event EventHandler<RecieveNewEntityFromServerEventArgs> RecieveNewEntityFromServer;
		public class RecieveNewEntityFromServerEventArgs : EventArgs {
			Type entityType;
			object entity;
			public Type EntityType { get { return entityType; } }
			public object Entity { get { return entity; } }
			public RecieveNewEntityFromServerEventArgs(Type type, object entity) {
				this.entityType = type;
				this.entity = entity;
			}
		}
		public bool NotifyOfNotSubscribedEntities { get; set; }
		protected virtual List<string> GetNotifyProperties(Type type) {
			return new List<string>();
		}
		/// <summary>
		/// The base version only raises RecieveNewEntityFromServer with the type and entity.
		/// </summary>
		protected virtual void AddNewEntityFromServer(Type t, object newEntity) {
			if (this.RecieveNewEntityFromServer != null)
				this.RecieveNewEntityFromServer(this, new RecieveNewEntityFromServerEventArgs(t, newEntity));

		}

		/// <summary>
		/// Override point for applying server changes. UpdateDataFromServerTask calls it on a UI
		/// dispatcher.
		/// </summary>
		public virtual void UpdateDataFromServer(List<SYTAREX.Service.DispatchData> data) {
		}
		protected void RaiseNotifyData(NotifyDataEventArgs args) {
			if (NotifyData != null) NotifyData(this, args);
		}
		public event EventHandler<NotifyDataEventArgs> NotifyData;
		public class NotifyDataEventArgs : EventArgs {
			public NotifyDataEventArgs(Type t, int id, string property, object value) {
				EntityType = t;
				EntityId = id;
				Property = property;
				Value = value;
			}
			public Type EntityType { get; private set; }
			public int EntityId { get; private set; }
			public string Property { get; private set; }
			public object Value { get; private set; }
		}

		/// <summary>
		/// Ignored after Dispose. UpdatingFromServer stays true until the update has run on the
		/// dispatcher. An exception from UpdateDataFromServer is logged as critical and leaves the
		/// flag true. A deferred unsubscribe is started on a new thread that invokes back onto the
		/// dispatcher, so it runs only after this update action has returned.
		/// </summary>
		public void UpdateDataFromServerTask(List<SYTAREX.Service.DispatchData> data) {
			if (this.IsDisposed) return;
			UpdatingFromServer = true;
			Action action = () => {
				try {
					this.UpdateDataFromServer(data);
					UpdatingFromServer = false;
					if(this.UnsubscribeDispatcherServiceWhenFinish) {
						this.UnsubscribeDispatcherServiceWhenFinish = false;								
						var thread = new System.Threading.Thread(this.UnsubscribeDispatchServiceThread);
						thread.Start();
					}
				}
				catch (Exception ex) {
					SytarexLogging.MainLogCritialFault(ex.ToString());

				}
			};

			try {
				this.RunAction(action);
			}
			catch (Exception ex) {
				SYTAREX.Application.Helper.SytarexLogging.MainLogErrorMessage(ex.ToString());
			}
		}


		public virtual void UpdatedData(List<SYTAREX.Service.DispatchData> data) { }
		/// <summary>
		/// Dispatcher.Invoke is synchronous, so the caller waits for the action. With no
		/// SpecialDispatcher and no application dispatcher, the action is silently not run.
		/// </summary>
		protected void RunAction(System.Action action) {
			if (this.SpecialDispatcher == null)
				Invoke(action);
			else
				this.SpecialDispatcher.Invoke(action);
		}
		protected void RunAction(System.Action action, DispatcherPriority priority) {
			if (this.SpecialDispatcher == null)
				Invoke(action, priority);
			else
				this.SpecialDispatcher.Invoke(action, priority);
		}
		void UnsubscribeDispatchServiceThread(object param) {
			Action action = () => {
				this.UnsubscribeDispatcherService();
			};
			RunAction(action);
		}
		protected virtual void UpdateData(Type t, int id, string property, object value) {
		}

		#endregion

		public bool IsDisposed {
			get {
				return this.isDisposed;
			}
		}


		/// <summary>
		/// isDisposed is set first, so UpdateDataFromServerTask, CanClose and View_Closing
		/// short-circuit from then on. This controller is unregistered, which may tear down the
		/// shared dispatcher controller. Errors disposing the cancellation source are swallowed.
		/// The session is detached and cleared, and the subscription map dropped.
		/// </summary>
		public virtual void Dispose() {
			this.isDisposed = true;

			this.UnsubscribeDispatcherService();
			try {
				if (ct != null) this.DisposeCancellationToken(ct);
			}
			catch { }

			if (this.session != null) {
				this.session.IsDirtyChanged -= this.Session_IsDirtyChanged;
				this.session.InitializeNewEntity -= this.session_InitializeNewEntity;
				this.session.ClearSession();
				this.session = null;
			}
			if (notifiedEntities != null) {
				this.notifiedEntities.Clear();
				this.notifiedEntities = null;
			}
		}
		/// <summary>
		/// The session is null after Dispose, so this must not be called then.
		/// </summary>
		public void Delete(TrackableEntities.ITrackable entity) {
			this.session.Delete(entity);
		}

		public void UnregisterEntities<TEntity>(System.Collections.ObjectModel.ObservableCollection<TEntity> entities) {
			this.Session.UnregisterEntities<TEntity>(entities);
		}
		public void RegisterEntities<TEntity>(System.Collections.ObjectModel.ObservableCollection<TEntity> entities) where
		   TEntity : class, TrackableEntities.ITrackable, INotifyPropertyChanged {
			this.Session.RegisterEntities<TEntity>(entities);
		}

		#region Shows

		protected void ShowError(string header, string message) {
			var view = this.GetMainView();
			ShowError(container, view, header, message, null);
		}

		/// <summary>
		/// Unlike the static Show helpers, this and ShowYesNoCancelQuestion ignore
		/// PreventShowMessages. The service export is resolved per call and released afterwards.
		/// </summary>
		protected bool ShowYesNoQuestion(string header, string message) {
			var qs = this.Container.GetExport<SYTAREX.UI.Application.Services.IQuestionService>();
			var view = this.GetMainView();
			bool result = qs.Value.ShowYesNoQuestion(view, header, message);
			container.ReleaseExport(qs);
			return result;
		}

		protected bool? ShowYesNoCancelQuestion(string header, string message) {
			var qs = this.Container.GetExport<SYTAREX.UI.Application.Services.IQuestionService>();
			var view = this.GetMainView();
			var result = qs.Value.ShowYesNoCancelQuestion(view, header, message);
			container.ReleaseExport(qs);
			return result;
		}
		protected void ShowError(SYTAREX.Application.CommonSAL service, string header) {
			ShowError(container, GetMainView(), service, header);
		}
		/// <summary>
		/// Maps a service error to texts for the caller to display. It returns false only for
		/// SQLError_UNKNOW, meaning nothing should be shown. Detail defaults to ErrorMessage. The
		/// license error, update database and unknown-code cases instead join the last exception
		/// message and detail with a newline. For ThereIsNoRegistratedUser, the message is the
		/// service's ErrorMessage.
		/// </summary>
		public static bool GetServerError(SYTAREX.Application.CommonSAL service, out string message, out string detail) {
			message = string.Empty;
			detail = service.ErrorMessage;
			switch (service.ErrorCode) {
				case SYTAREX.Service.Interfaces.SytarexServerErrorCodes.NoError:
					message = SYTAREX.Resources.SytarexDictionary.ProblemInSYTAREXApplication;
					break;
				case SYTAREX.Service.Interfaces.SytarexServerErrorCodes.NotFound:
					message = SYTAREX.Resources.SytarexDictionary.ProblemInSYTAREXApplication;
					break;
				case SYTAREX.Service.Interfaces.SytarexServerErrorCodes.LicenseError:
					message = service.ErrorMessage;
					detail = service.LastExceptionMessage + "\n" + service.LastExceptionDetail;
					break;
				case SYTAREX.Service.Interfaces.SytarexServerErrorCodes.SQLError_UNKNOW:
					return false;

				case SYTAREX.Service.Interfaces.SytarexServerErrorCodes.CannotResolveFieldUnitType:
					message = SYTAREX.Resources.SytarexDictionary.Messages_ServiceFaultCannotResolveFieldUnitType;
					break;
				case SYTAREX.Service.Interfaces.SytarexServerErrorCodes.CannotUpdateIRRInetServer:
					message = SYTAREX.Resources.SytarexDictionary.Messages_ServiceFaultCannotUpdateIRRInetServer;
					break;
				case SYTAREX.Service.Interfaces.SytarexServerErrorCodes.CommunicationFailureWithService:
					message = SYTAREX.Resources.SytarexDictionary.Messages_ServiceFaultCommunicationProblem;
					break;
				case SYTAREX.Service.Interfaces.SytarexServerErrorCodes.UnRegisteredApp:
					message = SYTAREX.Resources.SytarexDictionary.Messages_ServiceFaultCommunicationProblem;
					break;
				case SYTAREX.Service.Interfaces.SytarexServerErrorCodes.MissingChipProportionError:
					message = SYTAREX.Resources.SytarexDictionary.ProblemInSYTAREXApplication;
					break;
				case SYTAREX.Service.Interfaces.SytarexServerErrorCodes.ThereIsNoRegistratedUser:
					message = detail;
					break;

				case SYTAREX.Service.Interfaces.SytarexServerErrorCodes.LicenseExceeded:
					message = SYTAREX.Resources.SytarexDictionary.SYTAREX_Service_License_Warning_ExceedMaxElements;
					break;

				case SYTAREX.Service.Interfaces.SytarexServerErrorCodes.LicenseUserTableExceeded:
					message = SYTAREX.Resources.SytarexDictionary.SYTAREX_Service_License_Warning_ExceedMaxUserTableElements;
					break;

				case SYTAREX.Service.Interfaces.SytarexServerErrorCodes.LicenseNewIrrivExceeded:
					message = SYTAREX.Resources.SytarexDictionary.SYTAREX_Service_License_Warning_ExceedMaxNewIrriv;
					break;
				/*----------- Common ------------*/
				case SYTAREX.Service.Interfaces.SytarexServerErrorCodes.UpdateDatabaseError:
					message = service.ErrorMessage;
					detail = service.LastExceptionMessage + "\n" + service.LastExceptionDetail;
					break;
				default:
					message = service.ErrorMessage;
					detail = service.LastExceptionMessage + "\n" + service.LastExceptionDetail;
					break;
			}
			return true;
		}

		/// <summary>
		/// Each static Show helper returns at once when PreventShowMessages is set, otherwise
		/// resolves IMessageService and releases it after the call. This overload uses the
		/// permission resource as its title.
		/// </summary>
		public static void ShowWarning(System.ComponentModel.Composition.Hosting.CompositionContainer container, object parent, string message) {
			if (preventShowMessages) return;
			var ms = container.GetExport<SYTAREX.UI.Application.Services.IMessageService>();
			ms.Value.ShowWarning(parent, SYTAREX.Resources.SytarexDictionary.SYTAREX_Permission, message);
			container.ReleaseExport(ms);
		}
		/// <summary>
		/// Message and details are passed through GetFormattedText, which the titled ShowMessage
		/// overload does not do.
		/// </summary>
		public static void ShowWarning(System.ComponentModel.Composition.Hosting.CompositionContainer container, object parent, string title, string message, string details) {
			if (preventShowMessages) return;
			var ms = container.GetExport<SYTAREX.UI.Application.Services.IMessageService>();
			ms.Value.ShowWarning(parent, title, SYTAREX.Common.Utilities.GetFormattedText(message), SYTAREX.Common.Utilities.GetFormattedText(details));
			container.ReleaseExport(ms);
		}
		public static void ShowMessage(System.ComponentModel.Composition.Hosting.CompositionContainer container, object parent, string message) {
			if (preventShowMessages) return;
			var ms = container.GetExport<SYTAREX.UI.Application.Services.IMessageService>();
			ms.Value.ShowMessage(parent, SYTAREX.Resources.SytarexDictionary.SYTAREX_Permission, message, string.Empty);
			container.ReleaseExport(ms);
		}
		public static void ShowMessage(System.ComponentModel.Composition.Hosting.CompositionContainer container, object parent, string title, string message, string details) {
			if (preventShowMessages) return;
			var ms = container.GetExport<SYTAREX.UI.Application.Services.IMessageService>();
			ms.Value.ShowMessage(parent, title, message, details);
			container.ReleaseExport(ms);
		}
		public static void ShowInfo(System.ComponentModel.Composition.Hosting.CompositionContainer container, object parent, string title, string message) {
			if (preventShowMessages) return;
			var ms = container.GetExport<SYTAREX.UI.Application.Services.IMessageService>();
			ms.Value.ShowInfo(parent, title, message);
			container.ReleaseExport(ms);
		}
		public static void ShowError(System.ComponentModel.Composition.Hosting.CompositionContainer container, object parent, string message) {
			if (preventShowMessages) return;
			var ms = container.GetExport<SYTAREX.UI.Application.Services.IMessageService>();
			ms.Value.ShowError(parent, SYTAREX.Resources.SytarexDictionary.SYTAREX_Permission, message);
			container.ReleaseExport(ms);
		}
		/// <summary>
		/// Title, message and details are all formatted and shown through the message service's
		/// ShowWarning.
		/// </summary>
		public static void ShowError(System.ComponentModel.Composition.Hosting.CompositionContainer container, object parent, string title, string message, string details) {
			if (preventShowMessages) return;
			var ms = container.GetExport<SYTAREX.UI.Application.Services.IMessageService>();
			ms.Value.ShowWarning(parent, SYTAREX.Common.Utilities.GetFormattedText(title), SYTAREX.Common.Utilities.GetFormattedText(message), SYTAREX.Common.Utilities.GetFormattedText(details));
			container.ReleaseExport(ms);
		}
		public static void ShowException(System.ComponentModel.Composition.Hosting.CompositionContainer container, object parent, string title, string header, string message, string details) {
			if (preventShowMessages) return;
			var ms = container.GetExport<SYTAREX.UI.Application.Services.IMessageService>();
			ms.Value.ShowException(parent, title, header, message, details);
			container.ReleaseExport(ms);
		}


		public static void Invoke(Dispatcher dispatcher, Action action) {
			Invoke(dispatcher, action, DispatcherPriority.Normal);
		}
		public static void Invoke(Dispatcher dispatcher, Action action, DispatcherPriority priority) {
			dispatcher.Invoke(action, priority);
		}

		public static void Invoke(Action action) {
			Invoke(action, DispatcherPriority.Normal);
		}
		/// <summary>
		/// Does nothing when there is no WPF Application or dispatcher.
		/// </summary>
		public static void Invoke(Action action, DispatcherPriority priority) {
			if (System.Windows.Application.Current == null) return;
			if (System.Windows.Application.Current.Dispatcher == null) return;
			Invoke(System.Windows.Application.Current.Dispatcher, action, priority);
		}
		public static bool PreventShowMessages {
			get {
				return preventShowMessages;
			}
			set {
				preventShowMessages = value;
			}
		}

		/// <summary>
		/// Most codes show the generic problem title with the header and ErrorMessage, and the
		/// three license-limit codes use the license title. LicenseError, UpdateDatabaseError and
		/// unlisted codes open the exception dialog with the last exception text. SQLError_UNKNOW
		/// shows nothing, though the export is still released.
		/// </summary>
		public static void ShowError(System.ComponentModel.Composition.Hosting.CompositionContainer container, object view, SYTAREX.Application.CommonSAL service, string header) {
			if (preventShowMessages) return;
			var ms = container.GetExport<SYTAREX.UI.Application.Services.IMessageService>();
			switch (service.ErrorCode) {
				case SYTAREX.Service.Interfaces.SytarexServerErrorCodes.NoError:
					ms.Value.ShowError(view, SYTAREX.Resources.SytarexDictionary.ProblemInSYTAREXApplication, header, service.ErrorMessage);
					break;
				case SYTAREX.Service.Interfaces.SytarexServerErrorCodes.NotFound:
					ms.Value.ShowError(view, SYTAREX.Resources.SytarexDictionary.ProblemInSYTAREXApplication, header, service.ErrorMessage);
					break;
				case SYTAREX.Service.Interfaces.SytarexServerErrorCodes.LicenseError:
					ms.Value.ShowException(view, header, service.ErrorMessage, service.LastExceptionMessage, service.LastExceptionDetail);
					break;
				case SYTAREX.Service.Interfaces.SytarexServerErrorCodes.SQLError_UNKNOW:
					break;
				case SYTAREX.Service.Interfaces.SytarexServerErrorCodes.CannotResolveFieldUnitType:
					ms.Value.ShowError(view, SYTAREX.Resources.SytarexDictionary.ProblemInSYTAREXApplication, header, service.ErrorMessage);
					break;
				case SYTAREX.Service.Interfaces.SytarexServerErrorCodes.CannotUpdateIRRInetServer:
					ms.Value.ShowError(view, SYTAREX.Resources.SytarexDictionary.ProblemInSYTAREXApplication, header, service.ErrorMessage);
					break;
				case SYTAREX.Service.Interfaces.SytarexServerErrorCodes.CommunicationFailureWithService:
					ms.Value.ShowError(view, SYTAREX.Resources.SytarexDictionary.ProblemInSYTAREXApplication, header, service.ErrorMessage);
					break;
				case SYTAREX.Service.Interfaces.SytarexServerErrorCodes.UnRegisteredApp:
					ms.Value.ShowError(view, SYTAREX.Resources.SytarexDictionary.ProblemInSYTAREXApplication, header, service.ErrorMessage);
					break;
				case SYTAREX.Service.Interfaces.SytarexServerErrorCodes.MissingChipProportionError:
					ms.Value.ShowError(view, SYTAREX.Resources.SytarexDictionary.ProblemInSYTAREXApplication, header, service.ErrorMessage);
					break;
				case SYTAREX.Service.Interfaces.SytarexServerErrorCodes.ThereIsNoRegistratedUser:
					ms.Value.ShowError(view, SYTAREX.Resources.SytarexDictionary.ProblemInSYTAREXApplication, header, service.ErrorMessage);
					break;
				case SYTAREX.Service.Interfaces.SytarexServerErrorCodes.LicenseExceeded:
					ms.Value.ShowError(view, SYTAREX.Resources.SytarexDictionary.SYTAREX_Service_License, header, service.ErrorMessage);
					break;
				case SYTAREX.Service.Interfaces.SytarexServerErrorCodes.LicenseUserTableExceeded:
					ms.Value.ShowError(view, SYTAREX.Resources.SytarexDictionary.SYTAREX_Service_License, header, service.ErrorMessage);
					break;
				case SYTAREX.Service.Interfaces.SytarexServerErrorCodes.LicenseNewIrrivExceeded:
					ms.Value.ShowError(view, SYTAREX.Resources.SytarexDictionary.SYTAREX_Service_License, header, service.ErrorMessage);
					break;
				/*----------- Common ------------*/
				case SYTAREX.Service.Interfaces.SytarexServerErrorCodes.UpdateDatabaseError:
					ms.Value.ShowException(view, header, service.ErrorMessage, service.LastExceptionMessage, service.LastExceptionDetail);
					break;
				default:
					ms.Value.ShowException(view, header, service.ErrorMessage, service.LastExceptionMessage, service.LastExceptionDetail);
					break;
			}
			container.ReleaseExport(ms);
		}
		#endregion

		/// <summary>
		/// Saves without asking when dirty, since CanClose has already asked, and disposes whatever
		/// the save returns. The window is closed only if the controller was not already disposed
		/// on entry. Because Dispose runs first, the resulting Closing event returns early in
		/// View_Closing.
		/// </summary>
		public async Task Close(Window w) {
			 inClosing = true;
			bool needClose = !isDisposed; 
			if (this.Session != null && this.Session.IsDirty) {
				await this.OnSaveEntities();
			}
			Dispose();
			if (needClose && w!=null) 
				w.Close();
			inClosing = false;
        }
        /// <summary>
        /// Returns true when closing needs no decision, and null to cancel. With invalid changes, a
        /// confirmed discard returns false. With valid changes, the Yes, No or Cancel answer is
        /// returned as true, false or null.
        /// </summary>
        public bool? CanClose() {
			if (isDisposed) return true;
			if (Session != null && this.Session.IsDirty && !this.Session.IsValid) {

				var qs = this.container.GetExport<SYTAREX.UI.Application.Services.IQuestionService>();
				bool confirmed = false;
				if (session != null && !session.IsValid)
                    confirmed = qs.Value.ShowYesNoWarning(GetMainView(), SYTAREX.Resources.SytarexDictionary.Messages_InvalidElements, SYTAREX.Resources.SytarexDictionary.Messages_InvalidElementRevertChangesQuestion);
				else
                    confirmed = qs.Value.ShowYesNoWarning(GetMainView(), SYTAREX.Resources.SytarexDictionary.Messages_AbortChanges, SYTAREX.Resources.SytarexDictionary.Messages_RevertChangesQuestion);


				container.ReleaseExport(qs);
				if (!confirmed) {
					return null;
				}
				return false;
			}
			if (Session != null && this.Session.IsDirty) {
				var qs = this.Container.GetExport<SYTAREX.UI.Application.Services.IQuestionService>();
                bool? result = qs.Value.ShowYesNoCancelWarning(GetMainView(), SYTAREX.Resources.SytarexDictionary.Messages_UnsavedElements, SYTAREX.Resources.SytarexDictionary.Messages_SaveChangesQuestion);
				container.ReleaseExport(qs);
				return result;
			}
	
			return true;
        }

		/// <summary>
		/// A null result cancels closing, and false lets the window close without saving or
		/// disposing here. On true, the close is cancelled and Close is started, which saves,
		/// disposes and closes the window hosting the list view. If no such window is found, the
		/// close proceeds unchanged.
		/// </summary>
		protected void View_Closing(object sender, System.ComponentModel.CancelEventArgs e) {
			if (IsDisposed) {
				return;
			}
			var canClose = this.CanClose();
			if (canClose == null) {
				e.Cancel = true;
				return;
			}
			if (canClose == false) {
				return;
			}
			DependencyObject cu = this.GetListView() as DependencyObject;
			if (cu == null) return;
			var w = Window.GetWindow(cu);
			if (w == null) return;
			e.Cancel = true;
			

			SYTAREX.Common.Utilities.AwaitTask(async () => {
					await Close(w);
			}, 50); 

        }
		/// <summary>
		/// The Task returned by SaveCustomization is not awaited.
		/// </summary>
		protected void viewModel_SaveCustomization(object sender, EventArgs e) {
			SaveCustomization(); 
		}
		protected async void viewModel_RevertCustomization(object sender, EventArgs e) {
			await RevertCustomization();
		}
		/// <summary>
		/// The defaults return null, and awaiting a null Task throws. Overrides used with
		/// viewModel_RevertCustomization must return a real Task.
		/// </summary>
		protected virtual Task SaveCustomization() { return null; }
		protected virtual Task RevertCustomization() { return null; }

		#region Edit changing detection

		/// <summary>
		/// Raised after every session dirty-state change, not only on entering edit mode.
		/// </summary>
		public event EventHandler<EventArgs> InEditChanged;

		#endregion

		#region abstracts

		/// <summary>
		/// Null defaults. View_Closing uses GetListView to find the window, and AddNewEntity uses
		/// GetItemView for focus.
		/// </summary>
		public virtual SYTAREX.UI.Application.Views.IListViewBase GetListView() { return null; }
		public virtual SYTAREX.UI.Application.Views.IItemViewBase GetItemView() { return null; }
		public virtual ViewModel<SYTAREX.UI.Application.Views.IListViewBase> GetListViewModel() { return null; }
		public virtual object GetToolBarView() { return null; }

        public virtual Task RunSubView() {
            throw new NotImplementedException();
        }

        #endregion
        public bool UpdatingFromServer { get; set; }

		/// <summary>
		/// Teljesen bezáráskor adi vissza a dispatcher service biztonságos kikapcsolásához.
		/// Akkor ha pont az UpdatingFromServer fut ez a változó true lesz és akkor amikor vége van visnisén lekapcsolja
		/// </summary>
		public bool UnsubscribeDispatcherServiceWhenFinish { get; set; }
		public virtual void ClearCache() { }
        public static bool ShutingDown {
			get {
				return shutingDown;
			}
			set {
				shutingDown = value;
				if (dispatcherController != null)
					dispatcherController.ShutingDown = value;
			}
		}

        /// <summary>
        /// Stored statically so a dispatcher controller created later, through the instance
        /// PrepareDispatcherService, still receives it.
        /// </summary>
        static IMainWindowViewModel mainWindowViewModel;
		/// <summary>
		/// MEF container from which question and message services are resolved and released per
		/// call.
		/// </summary>
		private CompositionContainer container;
		private Session session;
		private bool canSave;
		private bool canRevert;
		private readonly DelegateCommand addNewCommand;
		private readonly DelegateCommand deleteCommand;
		private readonly DelegateCommandAsync saveCommand;
		private readonly DelegateCommandAsync revertCommand;

		/// <summary>
		/// Static caches keyed by type and shared by all controllers. LanguageChanged clears them.
		/// </summary>
		protected static Dictionary<Type, ViewModelPresentation> viewModelItemPresentation;
		protected static Dictionary<Type, ViewModelPresentation> viewModelToolBarPresentation;
		protected static Dictionary<Type, ViewModelPresentation> viewModelGridPresentation;
		protected static Dictionary<Type, ViewModelPresentation> viewModelFilterPresentation;
		private bool isDisposed = false;
		/// <summary>
		/// Suppresses only the static Show helpers. Instance question dialogs still appear.
		/// </summary>
		private static bool preventShowMessages = false;
		protected bool inClosing = false;
		/// <summary>
		/// Set for the duration of AddNewEntity, so session initialization events are not forwarded
		/// meanwhile.
		/// </summary>
		private bool inAddNewEntity = false;
		/// <summary>
		/// Derived hooks. OnSaveEntities is used by both SaveEntities and Close. LoadData may
		/// receive a null source when RunAsHidden is set.
		/// </summary>
		protected abstract Task OnInitializeNewEntity(InitializeNewEntityEventArgs e);
		protected abstract Task OnNewEntity();
		protected abstract void OnDeleteEntity();
		protected abstract Task<bool> OnSaveEntities();
		protected abstract System.Waf.Applications.IView GetMainView();
		protected abstract Task LoadData(System.Threading.CancellationTokenSource ct);
		public delegate System.Waf.Applications.IView GetItemViewHandler();
        private static bool shutingDown;
		/// <summary>
		/// Public entry that resends every tracked subscription through ReSubscribeItems.
		/// </summary>
		public void ReSubscribeNotifications() { 
			this.ReSubscribeItems();
        }
		/// <summary>
		/// Stores the view model for dispatcher controllers created later and pushes it to the
		/// current one, if any.
		/// </summary>
		public static void SetMainWindowViewModel(IMainWindowViewModel vm) {
			mainWindowViewModel = vm;
			if (dispatcherController != null)
				dispatcherController.MainWindowViewModel = vm;
		}
	}
}
