/*
 * Code-behind for the main window: it creates the view model from the window and App.Version,
 * makes it the DataContext, and wires app-wide and storyboard events, removing the app-wide and
 * storyboard subscriptions again when the window closes. The client search box shows the text
 * "Search Client by ID or Name..." as a placeholder, and its key, mouse and focus handlers clear
 * or restore it. Clicking the box slides the search panel open. The close button or a click on the
 * main grid slides it shut. _sideMenuOpen records the panel state, so a storyboard runs only when
 * the state actually changes.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Animation;
using WelnoVo.Common.Controls;
using WelnoVo.Common.CustomEventArgs;
using WelnoVo.Common.Enums;
using WelnoVo.Common.ExtensionMethods;
using WelnoVo.Common.Factories;
using WelnoVo.Common.Helpers;
using WelnoVo.Model;
using WelnoVo.ViewModel;

namespace WelnoVo.View {
public partial class MainViewNew : Window
  {
    #region Private Data Members

    private MainViewModelV3   myMainViewModel = null;

    #endregion

    #region Constructors

    public MainViewNew() {
      this.InitializeComponent();
      this.Init();
    }

    /*============================================================================*/
    /// <summary>
    /// Initalize this.
    /// </summary>
    private void Init() {
      myMainViewModel = new MainViewModelV3(this, App.Version);
      DataContext = myMainViewModel;
      RegisterEvents();
    }

    /*============================================================================*/
    /// <summary>
    /// Register events.
    /// </summary>
    private void RegisterEvents() {
      // App.NetworkStatusChangedEvent is app-wide, so it is removed again in the Closed handler
      // below; otherwise the app would keep calling this window's view model after the window
      // closes.
      App.NetworkStatusChangedEvent += myMainViewModel.OnNetworkStatusChanged;
      myMainViewModel.OnDisplayUpdateMessage += OnDisplayUpdateMessage;
      StoryboardHelper.OnStoryboardCompleted += OnUpdateMessageCompleted;
      Closed += (s, e) => {
        App.NetworkStatusChangedEvent -= myMainViewModel.OnNetworkStatusChanged;
        StoryboardHelper.OnStoryboardCompleted -= OnUpdateMessageCompleted;
      };
      // This runs last, after every handler above is attached.
      myMainViewModel.RegisterPostInitDependencies();
      
    }

    #endregion

    #region Controls

    /*============================================================================*/
    /// <summary>
    /// Handle mouse down event.
    /// </summary>
    private void tbSearchClients_MouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
      // Both branches open the panel; the else branch first clears the box when it holds nothing
      // or still holds the placeholder, so clicking the placeholder leaves an empty box ready for
      // typing.
      if (!string.IsNullOrEmpty(tbSearchClients.Text) && !tbSearchClients.Text.Contains("Search Client by ID or Name...")) {
        SearchResultsSlideOut(true);
      } else {
        tbSearchClients.Text = string.Empty;
        SearchResultsSlideOut(true);
      }
    }
    
    /*============================================================================*/
    private void tbSearchClients_PreviewKeyUp(object sender, KeyEventArgs e) {
      // After a key such as Backspace removes the last character, the placeholder is put back and
      // the event is marked handled.
      if (string.IsNullOrEmpty(tbSearchClients.Text)){
        tbSearchClients.Text = "Search Client by ID or Name...";
        e.Handled = true;
      }
    }
    
    /*============================================================================*/
    private void tbSearchClients_PreviewKeyDown(object sender, KeyEventArgs e) {
      // Tab is excluded so moving focus through the box keeps the placeholder; any other key
      // clears the placeholder in PreviewKeyDown, before the key reaches the box, so the typed
      // character lands in an empty box.
      if (e.Key != Key.Tab) {
        if (tbSearchClients.Text.Contains("Search Client by ID or Name...")) {
          tbSearchClients.Text = string.Empty;
          return;
        }
      }
    }

    /*============================================================================*/
    private void ClientSearchResultItem_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e) {
      myMainViewModel.TiClientGeneralIsSelected = true;
    }

    /*============================================================================*/
    private void ClientSearchResultItem_OnKeyUp(object sender, KeyEventArgs e) {
    }
    
    /*============================================================================*/
    private void tbSearchClients_LostFocus(object theSender, System.EventArgs theArgs) {
      // This checks the view model's SearchClientText, not the TextBox; SkipSearch is true only
      // while the placeholder is written and is reset straight after.
      if (string.IsNullOrEmpty(myMainViewModel.SearchClientText)) {
        myMainViewModel.SkipSearch = true;
        myMainViewModel.SearchClientText = "Search Client by ID or Name...";
        myMainViewModel.SkipSearch = false;
      }
    }

    /*============================================================================*/
    private void ListBoxItem_LostFocus(object sender, RoutedEventArgs e) {
    }

    #endregion
    
    #region Misc Events

    /*============================================================================*/
    public void OnDisplayUpdateMessage(object theSender, RoutedEventArgs theArgs) {
    }

    /*============================================================================*/
    private void OnUpdateMessageCompleted(object theSender, System.EventArgs theArgs) {
    }

    #endregion
    
    /*============================================================================*/
    private void btnClose_Click(object sender, RoutedEventArgs e) {
      // Closes the panel; if it is already closed, nothing happens.
      SearchResultsSlideOut(false);
    }

    /*============================================================================*/
    private void mainGrid_MouseDown(object sender, MouseButtonEventArgs e) {
      SearchResultsSlideOut(false);
    }

    #region UI Slider Helper
    
    /// <summary>
    /// Starts false, so the first open request plays OpenMenu and close requests before that do
    /// nothing.
    /// </summary>
    private bool _sideMenuOpen = false;
    
    /*============================================================================*/
    private void SearchResultsSlideOut(bool show) {
      // Repeated open requests while the panel is open, or close requests while it is shut, fall
      // through both branches and start no storyboard.
      if (show && !_sideMenuOpen) {
        Storyboard animation = Resources["OpenMenu"] as Storyboard;
        animation.Begin(SlidingSearchBar);
        _sideMenuOpen = true;
      } else if(!show && _sideMenuOpen) {
        Storyboard animation = Resources["CloseMenu"] as Storyboard;
        animation.Begin(SlidingSearchBar);
        _sideMenuOpen = false;
      }
    }

    #endregion
  }
}
