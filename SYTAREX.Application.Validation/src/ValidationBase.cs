/*
 * Validates an IValidatedModel and keeps a per-property error dictionary that drives IsValid and
 * the bindable IsInvalid flag. SetModel subscribes to the model's PropertyChanged.
 * RegisterPropertiesToMonitor subscribes to named navigation properties, meaning single objects,
 * collections and their items, which it looks up through IEntityTypeService resolved from the MEF
 * container. Any relevant change runs CheckModelValidity, which swaps in a fresh error dictionary,
 * lets the subclass's CheckValidity fill it through SetErrorValidation and the shared Check
 * helpers, and raises notifications only when the error set differs from the previous one. Suspend
 * and Resume gate both automatic and explicit checks.
 */
using SYTAREX.Application.Services;
using SYTAREX.Domain;
using SYTAREX.Resources;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace SYTAREX.Application.Validation
{
    /// <summary>
    /// Subclasses implement CheckValidity and may override SetPropertiesToMonitor and
    /// GetSpecificPropertyName. Container must be set before monitored properties are registered or
    /// their changes handled, because each of those paths resolves IEntityTypeService from it.
    /// </summary>
    public abstract class ValidationBase : IValidation, INotifyPropertyChanged
    {
        #region Static Fields

        public const int FIRST_OTHER_TYPE_ID = -1000000;

        #endregion Static Fields

        #region Private Fields

        private CompositionContainer container;

        /// <summary>
        /// Exposed as a live dictionary through PropertyTranslation so callers can fill it; nothing
        /// in this class writes to it.
        /// </summary>
        private Dictionary<string, string> propertyTranslation = new Dictionary<string, string>();

        /// <summary>
        /// is used to prevent validation itself. It still will be validated with dependency.
        /// </summary>
        private bool suspend;

        /// <summary>
        /// list of errors in verification of data.
        /// </summary>
        private Dictionary<string, List<string>> errorValidationList = new Dictionary<string, List<string>>();

        /// <summary>
        /// flag to inform if the Validation is invalid or not.
        /// this flag send notification about the change in validity.
        /// it is used for  binding.
        /// </summary>
        private bool isInValid;

        /// <summary>
        /// Model that will be validated to be valid or invalid.
        /// </summary>
        private IValidatedModel model;

        /// <summary>
        /// Names of the navigation properties of the model whose changes
        /// trigger a new validation.
        /// </summary>
        private string[] propertiesToMonitor;

        /// <summary>
        /// Lets only one check at a time swap and fill the error list.
        /// </summary>
        private readonly SemaphoreSlim checkLock = new SemaphoreSlim(1, 1);

        #endregion Private Fields

        #region Constructors

        /// <summary>
        /// constructor.
        /// </summary>
        public ValidationBase()
        {
            isInValid = false;
        }

        public ValidationBase(IValidatedModel model) : this()
        {
            this.model = model;
        }

        public ValidationBase(IValidatedModel model, IValidationListBase validationList) : this()
        {
            // ValidationList is what CheckName and CheckAccessID ask for uniqueness; with the
            // model-only constructor it stays null and those uniqueness checks are skipped.
            ValidationList = validationList;
            this.model = model;
        }

        #endregion Constructors

        #region Implementation of IValidation

        /// <summary>
        /// Computed from whatever dictionary the field holds right now. During CheckModelValidity
        /// the field is a fresh, still-filling dictionary, so a read in the middle of a check can
        /// return true.
        /// </summary>
        public bool IsValid
        {
            get
            {
                if (errorValidationList == null)
                {
                    return true;
                }

                if (errorValidationList.Count == 0)
                {
                    return true;
                }

                return false;
            }
        }

        #endregion Implementation of IValidation

        #region Implementation of INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion Implementation of INotifyPropertyChanged

        #region public Properties

        /// <summary>
        /// flag that is used for binding.
        /// it is recommended to be used for this purpose.
        /// then ViewModel can check this flag.
        /// and this flag can check that list of errors is empty or not
        /// </summary>
        public bool IsInvalid
        {
            get
            {
                return isInValid;
            }
            // Notifies both IsInvalid and IsValid, but only when the stored flag actually changes.
            set
            {
                if (isInValid != value)
                {
                    isInValid = value;
                    OnPropertyChanged("IsInvalid");
                    OnPropertyChanged("IsValid");
                }
            }
        }

        /// <summary>
        /// Settable after construction; a null value simply disables the uniqueness lookups.
        /// </summary>
        public IValidationListBase ValidationList { get; set; }

        #endregion public Properties

        #region Protected methods

        /// <summary>
        /// Check validity operation will override to add additional properties.
        /// This method is called whenever the model is changed.
        /// In general cases it will be called automatically when
        /// oberve properties are changed within the list.
        /// </summary>
        public abstract Task CheckValidity();

        public virtual void SetPropertiesToMonitor()
        {
        }

        /// <summary>
        /// Unsubscribes from the previous list first, so calling this again replaces the monitored
        /// set instead of adding handlers twice. Both steps resolve values through the current
        /// model, so the model should be set before this is called.
        /// </summary>
        protected void RegisterPropertiesToMonitor(params string[] properties)
        {
            UnregisterPropertiesNotifications();
            propertiesToMonitor = properties;
            RegisterPropertiesNotificagtions();
        }

        private void RegisterPropertiesNotificagtions()
        {

            if (propertiesToMonitor == null)
            {
                return;
            }

            if (propertiesToMonitor.Length == 0)
            {
                return;
            }
            var service = Container.GetExportedValue<IEntityTypeService>();

            // Names that GetNavigationProperty cannot resolve are skipped without error.
            foreach (var property in propertiesToMonitor)
            {
                var info = service.GetNavigationProperty(model, property);

                if (info != null)
                {
                    // For a collection, the collection itself is watched for adds and removes, and
                    // every current item is watched for property changes. The cast requires each
                    // item to implement INotifyPropertyChanged, otherwise an InvalidCastException
                    // is thrown.
                    if (info.GetValue(model, null) is IEnumerable ie)
                    {

                        if (ie is INotifyCollectionChanged not)
                        {
                            not.CollectionChanged += NavigationProperty_CollectionChanged;
                        }

                        foreach (object item in ie)
                        {
                            ((INotifyPropertyChanged)item).PropertyChanged += child_PropertyChanged;
                        }
                    }
                    else
                    {
                        // For a single object, only that object's own property changes are
                        // watched.
                        if (info.GetValue(model, null) is INotifyPropertyChanged ip)
                        {
                            ip.PropertyChanged += child_PropertyChanged;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Keeps item subscriptions in step with the collection, so removed items stop triggering
        /// checks and added ones start. Entries that are not INotifyPropertyChanged fail the
        /// foreach cast.
        /// </summary>
        private void NavigationProperty_CollectionChanged(object sender,
            NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
            {
                foreach (INotifyPropertyChanged item in e.OldItems)
                {
                    if (item != null)
                    {
                        item.PropertyChanged -= child_PropertyChanged;
                    }
                }
            }

            if (e.NewItems != null)
            {
                foreach (INotifyPropertyChanged item in e.NewItems)
                {
                    if (item != null)
                    {
                        item.PropertyChanged += child_PropertyChanged;
                    }
                }
            }
        }

        /// <summary>
        /// Runs a check only if the sender is still reachable from one of the monitored properties.
        /// The search returns after the first match, so a sender held by two monitored properties
        /// triggers a single check.
        /// </summary>
        private async void child_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (suspend)
            {
                return;
            }

            if (propertiesToMonitor == null)
            {
                return;
            }

            if (propertiesToMonitor.Length == 0)
            {
                return;
            }
            var service = Container.GetExportedValue<IEntityTypeService>();
            foreach (var property in propertiesToMonitor)
            {
                var info = service.GetNavigationProperty(model, property);

                if (info != null)
                {
                    var value = info.GetValue(model, null);
                    if (value is IEnumerable ie)
                    {
                        // Membership is tested through IList, so a monitored collection must
                        // implement IList for this handler to work.
                        if (((IList)ie).Contains(sender))
                        {
                            await CheckModelValidity();
                            return;
                        }
                    }
                    else
                    {
                        if (value is INotifyPropertyChanged ip)
                        {
                            // Reference comparison: the sender must be the very object the
                            // property currently holds.
                            if (ip == sender)
                            {
                                await CheckModelValidity();
                                return;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Mirror of the registration above, and it reads values from the model as they are now. A
        /// navigation property that was replaced after registration is therefore unsubscribed
        /// through its new value, not the old one.
        /// </summary>
        private void UnregisterPropertiesNotifications()
        {
            if (propertiesToMonitor == null)
            {
                return;
            }

            if (propertiesToMonitor.Length == 0)
            {
                return;
            }
            var service = Container.GetExportedValue<IEntityTypeService>();
            foreach (var property in propertiesToMonitor)
            {
                var info = service.GetNavigationProperty(model, property);

                if (info != null)
                {
                    if (info.GetValue(model, null) is IEnumerable ie)
                    {

                        if (ie is INotifyCollectionChanged not)
                        {
                            not.CollectionChanged -= NavigationProperty_CollectionChanged;
                        }

                        foreach (object item in ie)
                        {
                            ((INotifyPropertyChanged)item).PropertyChanged -= child_PropertyChanged;
                        }
                    }
                    else
                    {
                        if (info.GetValue(model, null) is INotifyPropertyChanged ip)
                        {
                            ip.PropertyChanged -= child_PropertyChanged;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Every model property change leads to a full check. Changes reported under the name
        /// "Validation" are ignored.
        /// </summary>
        private async void ModelPropertyChanged(object sender,
            PropertyChangedEventArgs e)
        {
            if (suspend)
            {
                return;
            }

            if (e.PropertyName == "Validation")
            {
                return;
            }

            // When a monitored navigation property itself is reassigned, the new value is
            // subscribed to if it is a single INotifyPropertyChanged object. A new collection is
            // not hooked here.
            if (propertiesToMonitor != null && propertiesToMonitor.Length > 0 &&
                propertiesToMonitor.Contains(e.PropertyName))
            {
                var service = Container.GetExportedValue<IEntityTypeService>();

                var info = service.GetNavigationProperty(model, e.PropertyName);
                if (info != null)
                {
                    if (info.GetValue(model, null) is INotifyPropertyChanged ip)
                    {
                        ip.PropertyChanged += child_PropertyChanged;
                    }
                }
            }

            await CheckModelValidity();
        }

        public Dictionary<string, string> PropertyTranslation
        {
            get { return propertyTranslation; }
        }

        public Dictionary<string, List<string>> ErrorValidationList
        {
            get { return errorValidationList; }
        }

        /// <summary>
        /// Flattens a nested error dictionary under a dotted key. For example, prefix "Address"
        /// with errors {Name: [e1, e2]} adds e1 and e2 under "Address.Name".
        /// </summary>
        protected void SetErrorValidation(string prefix,
            Dictionary<string, List<string>> errors)
        {
            foreach (var key in errors.Keys)
            {
                foreach (var item in errors[key])
                {
                    SetErrorValidation(prefix + "." + key, item);
                }
            }
        }

        /// <summary>
        /// Copies every error of another ValidationBase under one key, dropping that validation's
        /// own keys. Any other IValidation implementation adds nothing.
        /// </summary>
        protected void SetErrorValidation(string key, IValidation validation)
        {
            if (!(validation is ValidationBase))
            {
                return;
            }

            var val = (validation as ValidationBase);
            foreach (var k in val.ErrorValidationList.Keys)
            {
                foreach (var item in val.ErrorValidationList[k])
                {
                    SetErrorValidation(key, item);
                }
            }
        }

        /// <summary>
        /// Creates the list on first use and skips duplicates. Each list therefore holds distinct
        /// messages, which checkValidityChanged relies on.
        /// </summary>
        protected void SetErrorValidation(string key, string error)
        {
            if (!errorValidationList.ContainsKey(key))
            {
                errorValidationList.Add(key, new List<string>());
            }

            if (!errorValidationList[key].Contains(error))
            {
                errorValidationList[key].Add(error);
            }
        }

        /// <summary>
        /// Clears the dictionary that is current at the moment of the call, which inside
        /// CheckValidity is the fresh one created by CheckModelValidity.
        /// </summary>
        protected void ClearErrorValidation()
        {
            if (errorValidationList.Count > 0)
            {
                errorValidationList.Clear();
            }
        }
        #endregion Protected methods

        #region public methods

        /// <summary>
        /// This method should be called whenever Model is changed
        /// and binding is requeried.
        /// </summary>
        /// <returns></returns>
        public async Task CheckModelValidity()
        {
            // While suspended, an explicit call does nothing either, so the errors and flags keep
            // their last values.
            if (suspend)
            {
                return;
            }

            // With no model the flag is reset to valid and IsInvalid is notified. The stored error
            // dictionary is left as it was.
            if (model == null)
            {
                if (isInValid)
                {
                    isInValid = false;
                    OnPropertyChanged("IsInvalid");
                }

                return;
            }

            // Serialises overlapping checks. Concurrent change handlers wait here, so each one
            // swaps and fills its own dictionary without mixing entries with another check.
            await checkLock.WaitAsync();
            try
            {
                // The old dictionary is kept only for comparison. Callers that fetched
                // ErrorValidationList earlier still hold that old instance, not the new one.
                var lastErrors = errorValidationList;
                errorValidationList = new Dictionary<string, List<string>>();
                await CheckValidity();
                var changed = checkValidityChanged(lastErrors, errorValidationList);
                // Notifications fire only when the error set changed, so repeated checks with
                // identical results do not disturb bindings.
                if (changed)
                {
                    IsInvalid = !IsValid;
                    OnPropertyChanged("IsInvalid");
                }
            }
            finally
            {
                checkLock.Release();
            }
        }

        /// <summary>
        /// Compares two error sets key by key. For example, last {Name: [A]} against new {Name:
        /// [B]} has equal key and list counts, but B is missing from the last list, so the result
        /// is true. Because SetErrorValidation keeps each list free of duplicates, equal counts
        /// plus containment mean the lists hold the same messages in any order.
        /// </summary>
        private bool checkValidityChanged(Dictionary<string, List<string>> lastErrors, Dictionary<string, List<string>> errors)
        {
            if (errors.Keys.Count != lastErrors.Keys.Count)
            {
                return true;
            }
            foreach (var key in errors.Keys)
            {
                if (!lastErrors.ContainsKey(key) || lastErrors[key].Count != errors[key].Count)
                {
                    return true;
                }
                foreach (var value in errors[key])
                {
                    if (!lastErrors[key].Contains(value))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        #endregion public methods

        #region private fields

        /// <summary>
        /// Formats the limit as h:mm:ss before inserting it into the localized duration-range
        /// message.
        /// </summary>
        protected string FormattedTimeRangeError(int maxValue)
        {
            return string.Format(SytarexDictionary.Messages_FormattedDurationRangeError, GetFormattedTime(maxValue));
        }

        /// <summary>
        /// Treats time as seconds. For example, 3725 gives hours 1, minutes (3725 - 3600) / 60 = 2
        /// and seconds 5, which formats as "1:02:05". Hours are not padded and may exceed 24.
        /// </summary>
        protected string GetFormattedTime(int time)
        {
            int hours = time / 3600;
            int minutes = (time - hours * 3600) / 60;
            int seconds = time % 60;

            return string.Format("{0}:{1:00}:{2:00}", hours, minutes, seconds);
        }

        /// <summary>
        /// check the name to be valid to be saved in db.
        /// it checks if the it is:
        /// - empty
        /// - containe .
        /// - is not unique within list.
        /// </summary>
        /// <param name="name">the name property of model.</param>
        /// <param name="checkUnique">should call database to check uniqueness. </param>
        /// <returns></returns>
        protected async Task CheckName(string name, bool checkUnique = true)
        {
            // Uses a maximum name length of 50.
            await CheckName(name, 50, checkUnique);
        }

        /// <summary>
        /// check the name to be valid to be saved in db.
        /// it checks if the it is:
        /// - empty
        /// - contains . or \\
        /// - is not unique within list.
        /// </summary>
        /// <param name="name">the name property of model.</param>
        /// <param name="checkUnique">should call database to check uniqueness. </param>
        /// <returns></returns>
        protected async Task CheckName(string name, int maxLength, bool checkUnique = true)
        {
            // Null and empty both give the empty-value error; the length and character checks then
            // do not run.
            if (string.IsNullOrEmpty(name))
            {
                SetErrorValidation("Name", SytarexDictionary.Messages_ErrorEmptyValue);

            }
            else
            {

                if (name.Length > maxLength)
                {
                    SetErrorValidation("Name", SytarexDictionary.Messages_ErrorStringLength);
                }
                // During the previous maps creation, character "." has been replaced by "_".
                // Because it was causing errors when accessing resource 'Content/Sytarex/Maps/unnamed_map sheet.png'
                // from application.
                // Moreover, maps' name are used in SetMapBackground whose regex does not manage "." in map"s name.
                // Ticket SYTAREX-722 asks to replace the "_" characters by "." again and map creation is now working properly.
                if (name.Contains(".") || name.Contains(@"\\"))
                {
                    // Reached when the name contains a dot or the two-character sequence of two
                    // backslashes. The @ literal is verbatim, so a single backslash does not
                    // match.
                    SetErrorValidation("Name", SytarexDictionary.Messages_ErrorInvalidString);
                }
            }
            // The uniqueness lookup runs even when the name already failed the checks above. It
            // passes the whole Model and the property name, not the name string.
            if (checkUnique && ValidationList != null)
            {
               if ((!await ValidationList.IsUnique(Model, "Name")))
                {
                    SetErrorValidation("Name", SytarexDictionary.Messages_ErrorDuplicateValue);
                }
            }
        }

        protected async Task CheckAccessID(int? accessID)
        {
            // A null id becomes 0, which passes the range test and skips the uniqueness lookup.
            await CheckAccessID(accessID.GetValueOrDefault());
        }

        protected async Task CheckAccessID(int accessID)
        {
            // The valid range is 0 to 1000000000 inclusive. Only a nonzero id is sent for the
            // uniqueness lookup.
            if(accessID>1000000000 || accessID <0)
            {
                SetErrorValidation("AccessId", string.Format(SytarexDictionary.Messages_ErrorRange, 0, 1000000000));
            }

            if (accessID!=0 && ValidationList != null)
            {
                if ((!await ValidationList.IsUnique(Model, "AccessId")))
                {
                    SetErrorValidation("AccessId", SytarexDictionary.Messages_ErrorDuplicateValue);
                }
            }
        }

        /// <summary>
        /// Get property Name in current lanaguage for text like AccessID>
        /// </summary>
        /// <param name="property">name of text</param>
        /// <returns>Name in current language for text.</returns>
        public string GetPropertyName(string property)
        {
            // A subclass override takes priority; after that come the shared localized names for
            // Name and AccessId, and otherwise the raw property name is returned.
            string name = GetSpecificPropertyName(property);
            if (!string.IsNullOrEmpty(name))
            {
                return name;
            }
            switch (property)
            {
                case "Name":
                    return SytarexDictionary.Name;
                case "AccessId":
                    return SytarexDictionary.AccessId;
            }
            return property;
        }

        protected virtual string GetSpecificPropertyName(string property)
        {
            return null;
        }


        /// <summary>
        /// Each normal bound is tested first against the scaled bound and only otherwise against
        /// the valid bound, so each side adds at most one NormalRange error. For example, scaledMin
        /// 0, validMin 10 and normalMin 5 fail only the second test, and the message shows the
        /// range 10 to normalMax. The valid range is tested separately against the scaled one.
        /// </summary>
        protected virtual void CheckDataLoggerRanges(double normalMinimumRange, double normalMaximumRange, double validMinimumRange, double validMaximumRange, double scaledMinimumRange, double scaledMaximumRange)
        {
            if (normalMinimumRange < scaledMinimumRange)
            {
                SetErrorValidation("NormalRange", string.Format(SytarexDictionary.Messages_ErrorRange, scaledMinimumRange, normalMaximumRange));
            }
            else if (normalMinimumRange < validMinimumRange)
            {
                SetErrorValidation("NormalRange", string.Format(SytarexDictionary.Messages_ErrorRange, validMinimumRange, normalMaximumRange));
            }
            if (validMinimumRange < scaledMinimumRange)
            {
                SetErrorValidation("ValidRange", string.Format(SytarexDictionary.Messages_ErrorRange, scaledMinimumRange, validMaximumRange));
            }
            if (normalMaximumRange > scaledMaximumRange)
            {
                SetErrorValidation("NormalRange", string.Format(SytarexDictionary.Messages_ErrorRange, normalMinimumRange, scaledMaximumRange));
            }
            else if (normalMaximumRange > validMaximumRange)
            {
                SetErrorValidation("NormalRange", string.Format(SytarexDictionary.Messages_ErrorRange, normalMinimumRange, validMaximumRange));
            }
            if (validMaximumRange > scaledMaximumRange)
            {
                SetErrorValidation("ValidRange", string.Format(SytarexDictionary.Messages_ErrorRange, validMinimumRange, scaledMaximumRange));
            }
        }

        /// <summary>
        /// Stops ModelPropertyChanged, child_PropertyChanged and CheckModelValidity from doing any
        /// work until Resume is called. Resume does not run a check by itself.
        /// </summary>
        internal void Suspend()
        {
            this.suspend = true;
        }

        internal void Resume()
        {
            this.suspend = false;
        }
        #endregion private fields

        #region private methods

        /// <summary>
        /// Raises the event synchronously on the caller's thread, which inside CheckModelValidity
        /// is whichever thread resumed after CheckValidity.
        /// </summary>
        private void OnPropertyChanged(string property)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged.Invoke(this, new PropertyChangedEventArgs(property));
            }
        }

        /// <summary>
        /// A model that is not INotifyPropertyChanged arrives here as null, so it is validated only
        /// when CheckModelValidity is called explicitly.
        /// </summary>
        private void ConnectModel(INotifyPropertyChanged model)
        {
            if (model == null)
            {
                return;
            }

            model.PropertyChanged += ModelPropertyChanged;
        }

        private void DisconnectModel(INotifyPropertyChanged model)
        {
            if (model == null)
            {
                return;
            }

            model.PropertyChanged -= ModelPropertyChanged;
        }

        #endregion private methods

        #region Public Fields

        /// <summary>
        /// Filled through MEF import; until then, any path that resolves IEntityTypeService throws
        /// on the null container.
        /// </summary>
        [Import]
        public CompositionContainer Container
        {
            get { return container; }
            set
            {
                container = value;
            }
        }

        public IValidatedModel Model
        {
            get { return model; }
        }


        /// <summary>
        /// Assigning the same reference does nothing, not even a check. With withCheck false the
        /// subscriptions move but the errors and flags stay as they were for the old model.
        /// </summary>
        public async Task SetModel(IValidatedModel value, bool withCheck = true)
        {
            if (model != value)
            {
                DisconnectModel(model as INotifyPropertyChanged);
                model = value;
                ConnectModel(model as INotifyPropertyChanged);
                if (withCheck)
                {
                    await CheckModelValidity();
                }
            }
        }

        #endregion Public Fields

        #region Public Methods
        /// <summary>
        /// Always returns 0 here.
        /// </summary>
        public int GetId()
        {
            return 0;
        }
        #endregion Public Methods

        protected void ValidateGISData(double? latitude, double? longitude, double? zoom)
        {

            // If only one coordinate is given, both Longitude and Latitude errors are set, even
            // though the given coordinate may be in range.
            if (latitude.HasValue && !longitude.HasValue ||
                !latitude.HasValue && longitude.HasValue)
            {
                SetErrorValidation("Longitude",
                    string.Format(SytarexDictionary.Messages_ErrorRange, -180, 180));
                SetErrorValidation("Latitude",
                    string.Format(SytarexDictionary.Messages_ErrorRange, -90, +90));

            }
            else if (latitude.HasValue && longitude.HasValue)
            {
                // Both bounds are inclusive: longitude -180 to 180, latitude -90 to 90.
                if (longitude < -180 || longitude > 180)
                {
                    SetErrorValidation("Longitude",
                        string.Format(SytarexDictionary.Messages_ErrorRange, -180, 180));
                }
                if (latitude < -90 || latitude > 90)
                {
                    SetErrorValidation("Latitude",
                        string.Format(SytarexDictionary.Messages_ErrorRange, -90, 90));
                }
            }

            // Zoom is optional and checked on its own, with a valid range of 0 to 21 inclusive.
            if (zoom.HasValue)
            {
                if (zoom < 0 || zoom > 21)
                {
                    SetErrorValidation("Zoom",
                        string.Format(SytarexDictionary.Messages_ErrorRange, 0, 21));
                }
            }
        }
    }
}
