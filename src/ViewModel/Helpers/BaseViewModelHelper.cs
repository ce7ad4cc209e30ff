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

namespace WelnoVo.ViewModel.Helpers;

public class BaseViewModelHelper : BaseViewModel
{
    public EventHandler OnClientSelected = null!;
    public EventHandler<ClientModelEventArgs> OnClientUpdated = null!;
    public Func<ClientModelExtended, Task> SetSelectedSearchClientCallback;

    private ClientModelExtended mySelectedSearchClient = null!;
    private int mySelectedSearchClientIndex;
    public bool SkipSearch;
    private string mySearchClientText = null!;
    private ICommand myCmdClearMiniSearchText = null!;
    private List<ClientModelExtended> myClientsCache = new();
    private ObservableCollection<ClientModelExtended> myClients = new();

    public BaseViewModelHelper(Func<ClientModelExtended, Task> theSetSelectedSearchClientCallback) : base(null!, string.Empty)
    {
        SetSelectedSearchClientCallback = theSetSelectedSearchClientCallback;
        SearchClientText = "Search...";
        Init();
    }

    #region Client

    public ClientModelExtended SelectedSearchClient
    {
        get => mySelectedSearchClient ?? new();
        set
        {
            mySelectedSearchClient = value;
            OnPropertyChanged(nameof(SelectedSearchClient));
        }
    }

    public int SelectedSearchClientIndex
    {
        get => mySelectedSearchClientIndex;
        set
        {
            mySelectedSearchClientIndex = value;
            OnPropertyChanged(nameof(SelectedSearchClientIndex));
        }
    }

    public Visibility IsClientSelected => 
        SelectedSearchClient?.ClientID == 0 ? Visibility.Hidden : Visibility.Visible;

    public string SearchClientText
    {
        get => mySearchClientText;
        set
        {
            mySearchClientText = value;
            OnPropertyChanged(nameof(SearchClientText));

            if (SkipSearch is true) 
                return;

            SearchClients(SearchClientText);
        }
    }

    /// <summary>
    /// The dashboard list of this helper, filtered by the mini search text
    /// </summary>
    public ObservableCollection<ClientModelExtended> Clients
    {
        get => myClients;
        set
        {
            myClients = value;
            OnPropertyChanged(nameof(Clients));
        }
    }

    #endregion Client

    #region ICommand

    public ICommand CmdClearMiniSearchText
    {
        get => myCmdClearMiniSearchText ??= new Updater<object>(x =>
        {
            ProcessCmdClearMiniSearchText();
        });

        set => myCmdClearMiniSearchText = value;
    }


    #endregion ICommand

    #region Events

    #endregion Events

    #region Methods

    protected virtual void Init()
    {
    }

    public virtual void SearchClients(string theSearchText)
    {
        var theText = theSearchText == null || theSearchText.Contains("Search...") ? string.Empty : theSearchText.Trim().ToLower();
        Clients = new ObservableCollection<ClientModelExtended>(myClientsCache.Where(x => x.FullClientIdentifier?.ToLower().Contains(theText) ?? false));
    }

    public virtual void ProcessCmdClearMiniSearchText()
    {
        SearchClientText = "Search...";
    }

    /// <summary>
    /// Sets the dashboard list and shows what the mini search text finds in it
    /// </summary>
    protected void SetClients(IEnumerable<ClientModelExtended> theClients)
    {
        myClientsCache = theClients?.ToList() ?? new List<ClientModelExtended>();
        SearchClients(SearchClientText);
    }

    /// <summary>
    /// Whether a popup's result says it saved something
    /// </summary>
    protected static bool IsChanged(object theResult)
    {
        return theResult is IBaseResultObject result && result.Status != ResultStatus.NO_CHANGE;
    }

    /// <summary>
    /// Tells the listeners that the selected client changed, and shows the message
    /// </summary>
    protected void RaiseClientUpdated(string theMessage)
    {
        OnClientUpdated?.Invoke(this, new ClientModelEventArgs(SelectedSearchClient));
        DisplayUpdateMessage(theMessage);
    }

    /// <summary>
    /// Asks the user to confirm the delete of the item
    /// </summary>
    protected bool DeleteConfirmed(string theItem)
    {
        return App.ShowMessageBox($"Delete {theItem}", $"Are you sure you want to delete this {theItem}?", MessageBoxImage.Question, MessageBoxButton.YesNo) == MessageBoxResult.Yes;
    }

    /// <summary>
    /// Mouse down on tbMiniSearch: clear and prepare for input
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public void TbMiniSearch_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
    {
        if (!string.IsNullOrEmpty(SearchClientText) && !SearchClientText.Contains("Search..."))
            return;

        // reset to be empty
        SearchClientText = string.Empty;
    }

    /// <summary>
    /// Key up: resets 'search' prompt if search text is empty
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public void TbMiniSearch_PreviewKeyUp(object sender, System.Windows.Input.KeyEventArgs e)
    {
        if (string.IsNullOrEmpty(SearchClientText))
        {
            // reset to 'search'
            SearchClientText = "Search...";
            e.Handled = true;
            return;
        }
    }

    /// <summary>
    /// Key down: clears the 'search' prompt before input
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public void TbMiniSearch_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
    {
        if (e.Key == Key.Tab)
            return;

        if (SearchClientText.Contains("Search..."))
        {
            SearchClientText = string.Empty;
            return;
        }
    }

    /// <summary>
    /// Restores to prompt when control loses focus. Called from users control
    /// contained on main window; allows search when main window opens, or is swapped into.
    /// </summary>
    public void TbMiniSearch_LostFocus(object theSender, EventArgs theArgs)
    {
        SkipSearch = true;
        SearchClientText = "Search...";
        SkipSearch = false;
    }
    #endregion Methods
}
