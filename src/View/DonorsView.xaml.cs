/*
 * Code-behind for the donors window. On load it creates a DonorsViewModel, binds it as the
 * DataContext, hooks the view model's donation-query, selection and close callbacks, and then
 * builds the donations grid columns by reflection. Double-clicks on donors or donations and Enter
 * in the search box are forwarded to the view model as edit commands. The column layout follows
 * attributes on DonationModel's properties, so columns are added or reordered there rather than
 * here.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using WelnoVo.Common;
using WelnoVo.Common.CustomAttributes;
using WelnoVo.Common.Sorters;
using WelnoVo.Model;
using WelnoVo.ViewModel;

namespace WelnoVo.View
{
   public partial class DonorsView : Window
	{
		#region Private Member Fields

		private DonorsViewModel myViewModel = null;

		#endregion

      #region Construction and Initialization

      public DonorsView()
      {
         this.InitializeComponent();

         this.Loaded += Window_Loaded;
      }

      private void Window_Loaded(object theSender, RoutedEventArgs theArgs)
      {
         this.Init();
         this.tbSearchDonors.Focus();
      }

      private void Init()
      {
         // The view model is given a null first argument and an empty string.
         myViewModel = new DonorsViewModel(null, string.Empty);
         this.DataContext = myViewModel;

         this.Registration();

         this.BuildColumnHeaders();
      }

      private void Registration()
      {
         // Each call returns new DonationModel objects built from the rows selected in
         // lvDonations.
         myViewModel.GetSelectedDonations += GetSelectedDonations;
         myViewModel.OnSetSelectedItem += OnSetSelectedItem;
         myViewModel.OnClose += OnClose;
      }

      private List<DonationModel> GetSelectedDonations()
      {
         var aSelectedItems = new List<DonationModel>();
         foreach (var aItem in this.lvDonations.SelectedItems)
         {
            aSelectedItems.Add(new DonationModel(aItem as DonationModel));
         }

         return aSelectedItems;
      }
      
      private void BuildColumnHeaders()
      {
         // Column building is queued on the dispatcher, so the grid view is replaced after Init
         // has returned rather than during it.
         Application.Current.Dispatcher.BeginInvoke(new Action(() =>
         {
            GridView aView = new GridView();
            // Only readable properties that carry SortOrderAdvanced with a Type of DonationModel
            // become columns; a property tagged for another model type is skipped.
            List<PropertyInfo> aPropInfos = (typeof(DonationModel)).GetProperties().Where(x => x.CanRead &&
                                                                x.CustomAttributes.Any(y => object.Equals(y.AttributeType.FullName, typeof(SortOrderAdvanced).ToString()) &&
                                                                                         ((SortOrderAdvanced)x.GetCustomAttribute(typeof(SortOrderAdvanced))).Type.Equals(typeof(DonationModel)))).ToList();
            // CustomSortAdvanced sets the left-to-right order of the chosen properties.
            aPropInfos.Sort(new CustomSortAdvanced<PropertyInfo, DonationModel>());

            foreach (var aPropInfo in aPropInfos)
            {
               string aDisplayMemberName = string.Empty;

               // Without a PropertyDisplayName attribute the column still appears, with an empty
               // header.
               PropertyDisplayName aAttribute = aPropInfo.GetCustomAttribute(typeof(PropertyDisplayName)) as PropertyDisplayName;
               if (aAttribute != null)
               {
                  aDisplayMemberName = aAttribute.DisplayName;
               }

               aView.Columns.Add(this.GetGridViewColumn(aDisplayMemberName, aPropInfo));
            }

            aView.AllowsColumnReorder = true;

            this.lvDonations.View = aView;
         }), System.Windows.Threading.DispatcherPriority.Normal);
      }

      private GridViewColumn GetGridViewColumn(string theHeaderName, PropertyInfo thePropInfo)
      {
         // Each cell binds by property name against the DonationModel in its row.
         return new GridViewColumn
         {
            DisplayMemberBinding = new Binding(thePropInfo.Name),
            Header = theHeaderName
         };
      }

      #endregion

      #region Control Events

      private void TextBox_GotFocus(object sender, RoutedEventArgs e)
      {
         ((TextBox)sender).SelectAll();
      }

      /// <summary>
      /// Selecting on mouse-up as well means a click into the box, which would otherwise just place
      /// the caret, still leaves all its text selected.
      /// </summary>
      private void TextBox_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
      {
         ((TextBox)sender).SelectAll();
      }

      #endregion

      #region VM Events

      private void OnSelectedBirthdateChanged(object theSender, SelectionChangedEventArgs eventArgs)
      {
      }

      #endregion

      #region Protected Methods

      private void OnSetSelectedItem(object theSender, EventArgs theArgs)
      {
         // This runs synchronously on the UI thread; the sender must be a Tuple of the donor and
         // its index, and anything else is ignored.
         Application.Current.Dispatcher.Invoke(() =>
         {
            try
            {
               var aArgs = theSender as Tuple<DonorModel, int>;
               if (aArgs == null)
               {
                  return;
               }

               this.lbDonors.SelectedIndex = aArgs.Item2;
               this.lbDonors.SelectedItem = aArgs.Item1;
               this.lbDonors.ScrollIntoView(aArgs.Item1);
            }
            catch (Exception aExc)
            {
               App.LogError(aExc, $"Error attempting to set selected donor index {theSender as int? ?? 0}: {aExc.Message}");
            }
         });
      }

      private void ListBoxItem_OnKeyUp(object sender, KeyEventArgs e)
      {
      }

      private void ListBoxItem_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
      {
      }

      protected void Lv_DonationEntries_MouseDoubleClick(object sender, MouseButtonEventArgs e)
      {
         this.myViewModel.ProcessCmdEditDonation();

         // Marking the event handled stops the double-click from routing further up the element
         // tree.
         e.Handled = true;
      }

      #endregion

      public void OnClose(object theSender, EventArgs theArgs)
      {
         // Close is queued on the dispatcher, so OnClose may be raised from any thread and the
         // window closes once the current UI work finishes.
         Application.Current.Dispatcher.BeginInvoke(new Action(() =>
         {
            this.Close();
         }), System.Windows.Threading.DispatcherPriority.Normal);
      }

      #region Private Methods

      /// <summary>
      /// As a preview (tunneling) handler, this runs before the list box items receive the
      /// double-click.
      /// </summary>
      private void lbDonors_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
      {
         this.myViewModel.ProcessCmdEditDonor();
      }

      private void tbSearchDonors_PreviewKeyUp(object sender, KeyEventArgs e)
      {
         // Every key other than Return is marked handled and ignored, so only Enter calls
         // ProcessCmdEditDonor.
         if (e.Key != Key.Return)
         {
            e.Handled = true;
            return;
         }

         this.myViewModel.ProcessCmdEditDonor();
      }

      #endregion
   }
}
