using WelnoVo.Common.CustomEventArgs;
using WelnoVo.Model;
using System;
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
    }

    public virtual void ProcessCmdClearMiniSearchText()
    {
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
