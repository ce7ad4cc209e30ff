/*
 * Code-behind for the client administration window. Once the window has loaded, it builds a
 * ClientAdminViewModel, makes it the DataContext and subscribes to the view model's events and
 * delegates. The view model then drives list selection, the wait spinner's stacking order and an
 * animated update message, and the view supplies the clients currently selected. Handlers that use
 * myViewModel rely on Init having already run from the Loaded event.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using WelnoVo.Common.Helpers;
using WelnoVo.Model;
using WelnoVo.ViewModel;

namespace WelnoVo.View
{
   public partial class ClientAdminView : Window
   {
      #region Private Member Fields

      private ClientAdminViewModel myViewModel = null;

      #endregion

      public ClientAdminView()
      {
         this.InitializeComponent();

         this.Loaded += Window_Loaded;
      }

      #region Initialization

      private void Init()
      {
         this.myViewModel = new ClientAdminViewModel(this, "Client Profile Images");
         this.DataContext = this.myViewModel;

         this.tbSearchClients.Focus();

         this.Registration();
      }

      private void Registration()
      {
         this.myViewModel.SelectAllClients += new EventHandler(OnSelectAllClients);
         this.myViewModel.OnSetSelectedItem += new EventHandler(OnSetSelectedItem);
         // The view model pulls the selection through this delegate, and each call returns a fresh
         // list built from lvClients.SelectedItems.
         this.myViewModel.GetSelectedClientItems = new Func<List<ClientModelExtended>>(this.GetSelectedClients);

         this.myViewModel.OnDisplayUpdateMessage += new RoutedEventHandler(OnDisplayUpdateMessage);
         // StoryboardHelper.OnStoryboardCompleted is static, so the handler is removed on Closed;
         // otherwise the static event would keep a reference to the closed window.
         StoryboardHelper.OnStoryboardCompleted += OnUpdateMessageCompleted;
         this.Closed += (s, e) => StoryboardHelper.OnStoryboardCompleted -= OnUpdateMessageCompleted;

         this.myViewModel.OnSetZIndex += new EventHandler(OnSetZIndex);
      }

      private void OnSelectAllClients(object theSender, System.EventArgs theArgs)
      {
         // The view model passes the flag boxed in the sender, and any sender that is not a bool
         // leaves the selection untouched.
         bool? aSelectAll = theSender as bool?;
         if (aSelectAll == null)
         {
            return;
         }

         if (aSelectAll.Value)
         {
            this.lvClients.SelectAll();
         }
         else
         {
            this.lvClients.UnselectAll();
         }
      }

      private void OnSetSelectedItem(object theSender, EventArgs theArgs)
      {
         // Invoke runs synchronously on the UI thread, so the caller waits until the list has been
         // updated.
         Application.Current.Dispatcher.Invoke(() =>
         {
            try
            {
               // The sender carries the item and its index, so for example (client, 3) selects the
               // fourth row and scrolls that client into view.
               var aArgs = theSender as Tuple<ClientModelExtended, int>;
               if (aArgs == null)
               {
                  return;
               }

               this.lvClients.SelectedIndex = aArgs.Item2;
               this.lvClients.SelectedItem = aArgs.Item1;
               this.lvClients.ScrollIntoView(aArgs.Item1);
            }
            catch (Exception aExc)
            {
               App.LogError(aExc, $"Error attempting to set selected client index {theSender as int? ?? 0}: {aExc.Message}");
            }
         });
      }

      private List<ClientModelExtended> GetSelectedClients()
      {
         var aSelectedItems = new List<ClientModelExtended>();
         foreach (var aItem in this.lvClients.SelectedItems)
         {
            // Each selected row is passed to the ClientModelExtended constructor, so the caller
            // receives new objects rather than the list's own items.
            aSelectedItems.Add(new ClientModelExtended(aItem as ClientModelExtended));
         }

         return aSelectedItems;
      }

      #endregion

      #region Control Events

      private void Window_Loaded(object theSender, RoutedEventArgs theArgs)
      {
         this.Init();
         this.tbSearchClients.Focus();
      }

      private void ImageUploadFilesLocation_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
      {
         System.Diagnostics.Process.Start(this.myViewModel.ImageUploadFilesLocation);
      }

      private void ImageDownloadFilesLocation_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
      {
         System.Diagnostics.Process.Start(this.myViewModel.ImageDownloadFilesLocation);
      }

      private void lvClients_SelectionChanged(object sender, SelectionChangedEventArgs e)
      {
         this.myViewModel.UpdateProperties();
      }

      private void lvClients_MouseDoubleClick(object sender, MouseButtonEventArgs e)
      {
         this.myViewModel.ProcessCmdEditClient();
      }

      private void tbSearchClients_PreviewKeyUp(object sender, KeyEventArgs e)
      {
         // Every key other than Return is marked handled and ignored, so only Enter calls
         // ProcessCmdEditClient.
         if (e.Key != Key.Return)
         {
            e.Handled = true;
            return;
         }

         this.myViewModel.ProcessCmdEditClient();
      }

      #endregion

      #region VM Events

      public void OnDisplayUpdateMessage(object theSender, RoutedEventArgs theArgs)
      {
         Application.Current.Dispatcher.BeginInvoke(new Action(() =>
         {
            // The label is raised to z-index 99 while its storyboard plays and is dropped back to
            // 0 in OnUpdateMessageCompleted.
            Panel.SetZIndex(this.LabelUpdateMessage, 99);
            StoryboardHelper.CreateStoryboard(this, LabelUpdateMessage, LabelUpdateMessage);
         }), System.Windows.Threading.DispatcherPriority.Normal);
      }

      private void OnUpdateMessageCompleted(object theSender, EventArgs theArgs)
      {
         Panel.SetZIndex(this.LabelUpdateMessage, 0);
      }

      private void OnSetZIndex(object theSender, EventArgs theArgs)
      {
         int aValidIndex;
         // The sender's text form is parsed, so a boxed 50 gives 50, while a null or non-numeric
         // sender leaves the spinner's z-index unchanged.
         if (!int.TryParse(theSender?.ToString(), out aValidIndex))
         {
            return;
         }

         Application.Current.Dispatcher.Invoke(() =>
         {
            Panel.SetZIndex(this.WaitSpinner, aValidIndex);
         });
      }

      #endregion
   }
}
