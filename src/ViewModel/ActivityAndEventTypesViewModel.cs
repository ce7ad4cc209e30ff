/*
 * Backs the System Categories tab with three caches loaded from SystemDataController: all activity
 * types, the activity types in use and all links between activity types and event types.
 * ActivityTypes is the cache filtered by the search text, and ActivityTypeEventTypeRels holds the
 * links of SelectedEventType as display models. Commands raise LoadSelectedItems and then read
 * SelectedActivityTypes or SelectedActivityTypeEventTypeRels, so they act only on what the view's
 * handler put there. Adding, editing and removing links changes the caches locally and rebuilds
 * the lists, while deleting activity types reloads everything. RefreshAllDataAsync also hands the
 * caches to App.ActivityTypes and App.ActivityTypeEventTypeRels.
 */
using WelnoVo.Common.Controllers;
using WelnoVo.Common.CustomEventArgs;
using WelnoVo.Common.Enums;
using WelnoVo.Common.Interfaces.ResultObjectInterfaces;
using WelnoVo.Model;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace WelnoVo.ViewModel
{
    /// <summary>
    /// The view model of the System Categories tab: the activity types (the categories of check-ins and notes),
    /// the event types, and which activity types each event type offers (and which one it preselects).
    /// </summary>
    public class ActivityAndEventTypesViewModel : BaseViewModel
    {
        #region Events

        // Selects all activity types in the list, then hands them to InsertActivityTypeIntoRelAsync
        public EventHandler InsertAllSelectedActivityTypes;

        // Selects an item of a list: the sender is a Tuple of the list's name and the index
        public EventHandler OnSetSelectedItemIndex;

        // Loads SelectedActivityTypes or SelectedActivityTypeEventTypeRels from the list the sender names
        public EventHandler LoadSelectedItems;

        // Selects or unselects all items of the list the args' Type names
        public EventHandler<BoolChangedEventArgs> SelectUnselectAll;

        #endregion Events

        #region Member Variables

        /// <summary>
        /// These two names are sent as the sender of LoadSelectedItems to tell the view which list
        /// to read.
        /// </summary>
        private const string ACTIVITY_TYPE = "ActivityType";
        private const string ACTIVITY_TYPE_EVENT_TYPE = "ActivityTypeEventType";
        /// <summary>
        /// The search box shows this text when empty; RefreshActivityTypes treats it as no filter.
        /// </summary>
        private const string SEARCH_PLACEHOLDER = "Search...";

        /// <summary>
        /// Holds the full server list, is edited in place by AddEditActivityTypeResult and is the
        /// source of ActivityTypes and of the link descriptions.
        /// </summary>
        private List<ActivityTypeModel> myActivityTypesCache = new List<ActivityTypeModel>();
        /// <summary>
        /// Is used only to keep activity types in use out of a delete.
        /// </summary>
        private List<ActivityTypeModel> myActivityTypesInUse = new List<ActivityTypeModel>();
        /// <summary>
        /// Holds the links of all event types; RefreshActivityTypeEventTypeRels picks those of the
        /// selected one.
        /// </summary>
        private List<ActivityTypeEventTypeRelModel> myActivityTypeEventTypeRelsCache = new List<ActivityTypeEventTypeRelModel>();
        private ObservableCollection<ActivityTypeModel> myActivityTypes;
        private List<EventTypeModel> myEventTypes;
        private EventTypeModel mySelectedEventType;
        private ObservableCollection<ActivityTypeEventTypeRelDisplayModel> myActivityTypeEventTypeRels;
        private string mySearchActivityTypeText = SEARCH_PLACEHOLDER;
        private bool mySortByNew;
        private bool myIsSelected;

        private ICommand myCmdRefresh;
        private ICommand myCmdAddActivityType;
        private ICommand myCmdEditActivityType;
        private ICommand myCmdDeleteActivityTypes;
        private ICommand myCmdAddAllActivityTypes;
        private ICommand myCmdRemoveActivityTypeEventTypes;
        private ICommand myCmdSelectAll;

        #endregion Member Variables

        #region Properties

        public bool IsSelected
        {
            get { return myIsSelected; }
            set
            {
                myIsSelected = value;
                OnPropertyChanged("IsSelected");
            }
        }

        /// <summary>
        /// While this is true, setting SearchActivityTypeText changes the text without refiltering,
        /// e.g. when the placeholder is put back.
        /// </summary>
        public bool SkipSearch { get; set; }

        public string SearchActivityTypeText
        {
            get { return mySearchActivityTypeText; }
            set
            {
                mySearchActivityTypeText = value;
                OnPropertyChanged("SearchActivityTypeText");
                if (!SkipSearch)
                {
                    // Each change of the text refilters the whole cache.
                    RefreshActivityTypes();
                }
            }
        }

        public ObservableCollection<ActivityTypeModel> ActivityTypes
        {
            get { return myActivityTypes; }
            set
            {
                myActivityTypes = value;
                OnPropertyChanged("ActivityTypes");
            }
        }

        public List<EventTypeModel> EventTypes
        {
            get { return myEventTypes; }
            set
            {
                myEventTypes = value;
                OnPropertyChanged("EventTypes");
            }
        }

        public EventTypeModel SelectedEventType
        {
            get { return mySelectedEventType; }
            set
            {
                mySelectedEventType = value;
                OnPropertyChanged("SelectedEventType");
                // A null selection gives an empty link list.
                RefreshActivityTypeEventTypeRels();
            }
        }

        /// <summary>
        /// The activity types the selected event type offers
        /// </summary>
        public ObservableCollection<ActivityTypeEventTypeRelDisplayModel> ActivityTypeEventTypeRels
        {
            get { return myActivityTypeEventTypeRels; }
            set
            {
                myActivityTypeEventTypeRels = value;
                OnPropertyChanged("ActivityTypeEventTypeRels");
            }
        }

        /// <summary>
        /// Lists the newest activity types of the event type first
        /// </summary>
        public bool SortByNew
        {
            get { return mySortByNew; }
            set
            {
                mySortByNew = value;
                OnPropertyChanged("SortByNew");
                RefreshActivityTypeEventTypeRels();
            }
        }

        /// <summary>
        /// Is filled by the LoadSelectedItems handler just before a command reads it.
        /// </summary>
        public List<ActivityTypeModel> SelectedActivityTypes { get; set; } = new List<ActivityTypeModel>();

        public ObservableCollection<ActivityTypeEventTypeRelDisplayModel> SelectedActivityTypeEventTypeRels { get; set; } = new ObservableCollection<ActivityTypeEventTypeRelDisplayModel>();

        #endregion Properties

        #region Commands

        public ICommand CmdRefresh
        {
            // The task is discarded; RefreshAllDataAsync catches and logs its own errors.
            get { return myCmdRefresh ?? (myCmdRefresh = new Updater<object>(x => _ = RefreshAllDataAsync())); }
            set { myCmdRefresh = value; }
        }

        public ICommand CmdAddActivityType
        {
            // Adding and editing share AddEditActivityTypeResult; adding starts from a new, empty
            // model.
            get { return myCmdAddActivityType ?? (myCmdAddActivityType = new Updater<object>(x => App.ShowPopup(Views.ACTIVITY_TYPE, new ActivityTypeModel(), AddEditActivityTypeResult))); }
            set { myCmdAddActivityType = value; }
        }

        public ICommand CmdEditActivityType
        {
            get { return myCmdEditActivityType ?? (myCmdEditActivityType = new Updater<object>(x => ProcessCmdEditActivityType())); }
            set { myCmdEditActivityType = value; }
        }

        public ICommand CmdDeleteActivityTypes
        {
            get { return myCmdDeleteActivityTypes ?? (myCmdDeleteActivityTypes = new Updater<object>(x => _ = ProcessDeleteActivityTypesAsync())); }
            set { myCmdDeleteActivityTypes = value; }
        }

        public ICommand CmdAddAllActivityTypes
        {
            get { return myCmdAddAllActivityTypes ?? (myCmdAddAllActivityTypes = new Updater<object>(x => InsertAllSelectedActivityTypes?.Invoke(this, EventArgs.Empty))); }
            set { myCmdAddAllActivityTypes = value; }
        }

        public ICommand CmdRemoveActivityTypeEventTypes
        {
            get { return myCmdRemoveActivityTypeEventTypes ?? (myCmdRemoveActivityTypeEventTypes = new Updater<object>(x => _ = ProcessRemoveActivityTypeEventTypesAsync())); }
            set { myCmdRemoveActivityTypeEventTypes = value; }
        }

        /// <summary>
        /// Selects all items of the list the parameter names
        /// </summary>
        public ICommand CmdSelectAll
        {
            // The command parameter is the list name and is passed on as the args' Type.
            get { return myCmdSelectAll ?? (myCmdSelectAll = new Updater<string>(x => SelectUnselectAll?.Invoke(this, new BoolChangedEventArgs { Type = x, BoolValue = true }))); }
            set { myCmdSelectAll = value; }
        }

        #endregion Commands

        #region Construction

        public ActivityAndEventTypesViewModel(Window theWindow, string theTitle) : base(theWindow, theTitle)
        {
            // Loading is started without awaiting, so ActivityTypes and EventTypes stay null until
            // it finishes.
            _ = RefreshAllDataAsync();
        }

        #endregion Construction

        #region Methods

        private async Task RefreshAllDataAsync()
        {
            try
            {
                StartStopWaitSpinner(true);
                // The three caches are loaded one after another before anything is published or
                // shown.
                myActivityTypesCache = await SystemDataController.Instance.GetAllActivityTypesAsync().ConfigureAwait(false);
                myActivityTypesInUse = await SystemDataController.Instance.GetActivityTypesInUse().ConfigureAwait(false);
                myActivityTypeEventTypeRelsCache = await SystemDataController.Instance.GetAllActivityTypeEventTypeRelsAsync().ConfigureAwait(false);

                // The rest of the program offers what this tab lists, changes included
                App.ActivityTypes = myActivityTypesCache;
                App.ActivityTypeEventTypeRels = myActivityTypeEventTypeRelsCache;
                // Event types are listed by description.
                EventTypes = (await SystemDataController.Instance.GetAllEventTypesAsync().ConfigureAwait(false)).OrderBy(x => x.Description).ToList();
                // Picks the event type with the same ID from the new list so the selection
                // survives a refresh; it is null when nothing was selected or the type is gone,
                // and the setter rebuilds the links.
                SelectedEventType = EventTypes.FirstOrDefault(x => x.EventTypeID == SelectedEventType?.EventTypeID);
                RefreshActivityTypes();
            }
            catch (Exception exc)
            {
                App.LogError(exc, "Error refreshing the system categories.");
            }
            finally
            {
                StartStopWaitSpinner(false);
            }
        }

        private void RefreshActivityTypes()
        {
            // The match ignores case through ToLower, and an empty text matches every description,
            // e.g. "me" keeps both "Meal" and "Home visit".
            var theText = string.IsNullOrEmpty(SearchActivityTypeText) || SearchActivityTypeText.Equals(SEARCH_PLACEHOLDER) ? string.Empty : SearchActivityTypeText.ToLower();
            ActivityTypes = new ObservableCollection<ActivityTypeModel>(myActivityTypesCache
                .Where(x => (x.Description ?? string.Empty).ToLower().Contains(theText))
                .OrderBy(x => x.Description));
        }

        private void RefreshActivityTypeEventTypeRels()
        {
            // The Select step reads SelectedEventType.Description; it is only reached when an
            // event type is selected, because a null selection lets no link pass the Where.
            var theRels = myActivityTypeEventTypeRelsCache
                .Where(x => x.EventTypeID == SelectedEventType?.EventTypeID)
                .Select(x => new ActivityTypeEventTypeRelDisplayModel(x)
                {
                    ActivityTypeDescription = myActivityTypesCache.FirstOrDefault(y => y.ActivityTypeID == x.ActivityTypeID)?.Description,
                    EventTypeDescription = SelectedEventType.Description
                });

            // SortByNew puts higher link IDs first; otherwise links are listed by activity type
            // description.
            ActivityTypeEventTypeRels = new ObservableCollection<ActivityTypeEventTypeRelDisplayModel>(SortByNew
                ? theRels.OrderByDescending(x => x.ID)
                : theRels.OrderBy(x => x.ActivityTypeDescription));
        }

        private void ProcessCmdEditActivityType()
        {
            LoadSelectedItems?.Invoke(ACTIVITY_TYPE, EventArgs.Empty);

            if (SelectedActivityTypes.Any())
            {
                // Only the first selected activity type is edited.
                App.ShowPopup(Views.ACTIVITY_TYPE, SelectedActivityTypes.First(), AddEditActivityTypeResult);
            }
        }

        /// <summary>
        /// Puts the saved activity type into the lists when the Activity Type popup added or updated one
        /// </summary>
        private void AddEditActivityTypeResult(object theSender, EventArgs theArgs)
        {
            // Ignores a sender that is not a result and a popup closed without changes.
            if (!(theSender is IResult<ActivityTypeModel> theResult) || theResult.Status == ResultStatus.NO_CHANGE)
            {
                return;
            }

            // Replaces by ID: an edit drops the old entry, while an add finds none and only
            // appends. Both lists are rebuilt because link descriptions come from this cache.
            myActivityTypesCache.RemoveAll(x => x.ActivityTypeID == theResult.Object.ActivityTypeID);
            myActivityTypesCache.Add(theResult.Object);
            RefreshActivityTypes();
            RefreshActivityTypeEventTypeRels();
        }

        /// <summary>
        /// Adds the activity types the selected event type does not offer yet to it
        /// </summary>
        public async Task InsertActivityTypeIntoRelAsync(List<ActivityTypeModel> theActivityTypes)
        {
            // Keeps the event type the call started with, so a selection change during the await
            // doesn't change the message.
            var theEventType = SelectedEventType;
            if (theEventType == null)
            {
                DisplayUpdateMessage("Select an event type first.");
                return;
            }

            // Skips activity types the event type already offers; the same activity type passed
            // twice still gives two new links.
            var theNewRels = theActivityTypes
                .Where(x => !myActivityTypeEventTypeRelsCache.Any(y => y.EventTypeID == theEventType.EventTypeID && y.ActivityTypeID == x.ActivityTypeID))
                .Select(x => new ActivityTypeEventTypeRelModel { ActivityTypeID = x.ActivityTypeID, EventTypeID = theEventType.EventTypeID })
                .ToList();

            // Nothing new means no request and no message.
            if (!theNewRels.Any())
            {
                return;
            }

            try
            {
                StartStopWaitSpinner(true);
                // Only returned links with an ID above 0 count as added; if one of three comes
                // back without one, the message reads "2 of 3 categories added to …".
                var theAddedRels = (await SystemDataController.Instance.AddActivityTypeEventTypeRels(theNewRels).ConfigureAwait(false))
                    .Where(x => x != null && x.ID > 0).ToList();

                foreach (var theRel in theAddedRels)
                {
                    // One audit entry is written per added link, with "No Data" as its before
                    // text.
                    App.AddAuditEntry("ActivityTypeEventTypeRel ADDED", "No Data", theRel.ToString());
                }

                // The cache is extended locally instead of reloaded.
                myActivityTypeEventTypeRelsCache.AddRange(theAddedRels);
                RefreshActivityTypeEventTypeRels();
                DisplayUpdateMessage($"{theAddedRels.Count} of {theNewRels.Count} categories added to {theEventType.Description}.");
            }
            catch (Exception exc)
            {
                App.LogError(exc, "Error adding categories to an event type.");
            }
            finally
            {
                StartStopWaitSpinner(false);
            }
        }

        /// <summary>
        /// Saves whether the event type preselects the activity type
        /// </summary>
        public async Task UpdateIsDefault(int theID, bool theIsDefault)
        {
            // The cached link object itself is changed, so the lists built from it show the new
            // value.
            var theRel = myActivityTypeEventTypeRelsCache.FirstOrDefault(x => x.ID == theID);

            // Nothing to save when the value is the saved one
            if (theRel == null || theRel.IsDefault == theIsDefault)
            {
                return;
            }

            try
            {
                // The before text must be taken before the flag changes.
                var theOriginal = theRel.ToString();
                theRel.IsDefault = theIsDefault;
                await SystemDataController.Instance.UpdateActivityTypeEventTypeRels(new List<ActivityTypeEventTypeRelModel> { theRel }).ConfigureAwait(false);
                App.AddAuditEntry("ActivityTypeEventTypeRel UPDATED", theOriginal, theRel.ToString());
            }
            catch (Exception exc)
            {
                // On failure the cached flag goes back to its old value.
                theRel.IsDefault = !theIsDefault;
                App.LogError(exc, "Error updating the default category.");
            }
        }

        private async Task ProcessRemoveActivityTypeEventTypesAsync()
        {
            LoadSelectedItems?.Invoke(ACTIVITY_TYPE_EVENT_TYPE, EventArgs.Empty);

            // No link is held back from the confirmation here, since the second argument is always
            // false; the display models are turned back into link models for the request.
            var theRels = ConfirmDelete(SelectedActivityTypeEventTypeRels.Select(x => new ActivityTypeEventTypeRelModel(x)).ToList(), x => false, x => null, "Categories");
            if (!theRels.Any())
            {
                return;
            }

            try
            {
                StartStopWaitSpinner(true);
                // The cache loses the links, matched by ID, only when ProcessDeleted reports
                // success; the list is rebuilt either way.
                if (ProcessDeleted(await SystemDataController.Instance.DeleteActivityTypeEventTypeRelsAsync(theRels).ConfigureAwait(false), theRels, "ActivityTypeEventTypeRel"))
                {
                    myActivityTypeEventTypeRelsCache.RemoveAll(x => theRels.Any(y => y.ID == x.ID));
                }

                RefreshActivityTypeEventTypeRels();
            }
            catch (Exception exc)
            {
                App.LogError(exc, "Error removing categories from an event type.");
            }
            finally
            {
                StartStopWaitSpinner(false);
            }
        }

        /// <summary>
        /// Leaves out the activity types in use, confirms and deletes the others with their event type links
        /// </summary>
        private async Task ProcessDeleteActivityTypesAsync()
        {
            LoadSelectedItems?.Invoke(ACTIVITY_TYPE, EventArgs.Empty);

            // Activity types in use are held back; only the rest are offered for confirmation.
            var theActivityTypes = ConfirmDelete(SelectedActivityTypes, x => myActivityTypesInUse.Any(y => y.ActivityTypeID == x.ActivityTypeID), x => $"{x.ActivityTypeID} {x.Description}", "Activity Types");
            if (!theActivityTypes.Any())
            {
                return;
            }

            try
            {
                StartStopWaitSpinner(true);

                // An activity type leaves the event types that offer it first
                var theRels = myActivityTypeEventTypeRelsCache.Where(x => theActivityTypes.Any(y => y.ActivityTypeID == x.ActivityTypeID)).ToList();
                // When there are no links the deletion goes straight on; when deleting the links
                // fails, the activity types are kept.
                if (!theRels.Any() || ProcessDeleted(await SystemDataController.Instance.DeleteActivityTypeEventTypeRelsAsync(theRels).ConfigureAwait(false), theRels, "ActivityTypeEventTypeRel"))
                {
                    // No cache is edited here because everything is reloaded below.
                    ProcessDeleted(await SystemDataController.Instance.DeleteActivityTypesAsync(theActivityTypes).ConfigureAwait(false), theActivityTypes, "ActivityType");
                }
            }
            catch (Exception exc)
            {
                App.LogError(exc, "Error attempting to delete activity types.");
            }

            // Runs after success or failure, and its finally block also stops the spinner started
            // above.
            await RefreshAllDataAsync().ConfigureAwait(false);
        }

        #endregion Methods
    }
}
