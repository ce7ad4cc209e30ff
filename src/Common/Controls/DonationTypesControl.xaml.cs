/*
 * Hosts a list of donation types whose data and commands live in a DonationTypesViewModel, and
 * answers that view model's events by changing the list's selection or the wait spinner's layer.
 * When the view model raises LoadSelectedItems, the handler pushes a fresh list of the selected
 * rows into its SelectedDonationTypes property. Double-clicking the list hands editing straight to
 * the view model.
 */
#region Using

using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using WelnoVo.Common.CustomEventArgs;
using WelnoVo.Common.Helpers;
using WelnoVo.Model;
using WelnoVo.ViewModel;

#endregion

namespace WelnoVo.Common.Controls
{
    public partial class DonationTypesControl : BaseUserControl
    {
        #region Fields

        private DonationTypesViewModel myViewModel;

        #endregion Fields

        #region Constructors

        public DonationTypesControl(Window theWindow) : base("Donation Types")
        {
            InitializeComponent();
            myViewModel = new DonationTypesViewModel(theWindow, "Donation Types");
            this.DataContext = myViewModel;
            // The view model's events are hooked only after it has been created and set as the
            // DataContext. Without this, its requests for the selection, select-all and spinner
            // layer would not reach the control.
            RegisterEvents();
        }

        #endregion Constructors

        #region Methods

        private void RegisterEvents()
        {
            myViewModel.LoadSelectedItems += OnLoadSelectedItems;
            myViewModel.SelectUnselectAll += OnSelectUnselectAll;
            myViewModel.OnSetZIndex += OnSetZIndex;
        }

        #endregion Methods

        #region Handlers

        #region User Controls

        public void OnDisplayUpdateMessage(object theSender, RoutedEventArgs theArgs)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                // Layer 99 lifts the message label above the rest of the control while the
                // storyboard runs.
                Panel.SetZIndex(this.LabelUpdateMessage, 99);
                StoryboardHelper.CreateStoryboard(this, this.LabelUpdateMessage, this.LabelUpdateMessage);
            }));
        }

        private void OnUpdateMessageCompleted(object theSender, EventArgs theArgs)
        {
            Panel.SetZIndex(this.LabelUpdateMessage, 0);
        }

        private void OnSetZIndex(object theSender, EventArgs theArgs)
        {
            // The layer number arrives in the sender itself. A sender of 5 gives "5" and layer 5,
            // while a null or non-numeric sender fails TryParse and leaves the spinner alone.
            if (int.TryParse(theSender?.ToString(), out var zIndex))
            {
                // Invoke blocks the raising thread until the spinner's layer has been set on the
                // UI thread.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    Panel.SetZIndex(waitSpinner, zIndex);
                });

            }
        }

        private void OnSelectUnselectAll(object theSender, BoolChangedEventArgs theArgs)
        {
            // A true value selects every row in the list, and false clears the selection.
            if (theArgs.BoolValue)
            {
                this.lvDonationTypes.SelectAll();
            }
            else
            {
                this.lvDonationTypes.UnselectAll();
            }
        }

        private void OnLoadSelectedItems(object theSender, EventArgs theArgs)
        {
            // A new list replaces the view model's selection each time, so it matches the list at
            // the moment the event is raised.
            myViewModel.SelectedDonationTypes = GetSelectedDonationTypes();
        }

        private List<DonationTypeModel> GetSelectedDonationTypes()
        {
            var selected = this.lvDonationTypes.SelectedItems;
            List<DonationTypeModel> ret = new List<DonationTypeModel>();
            foreach (var item in selected)
            {
                var temp = item as DonationTypeModel;
                ret.Add(temp);
            }
            return ret;
        }

        #endregion

        #region Event Handlers

        private void lvDonationTypes_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            myViewModel.ProcessCmdEditDonationTypes();
        }
        #endregion Event Handlers

        #endregion Handlers
    }
}
