/*
 * Hosts a list of ethnicities bound to an EthnicitiesViewModel and carries out the view model's
 * requests through events. The view model raises events to select or clear every row, to pull the
 * current selection into SelectedEthnicities, to show an update message and to set the wait
 * spinner's z-order. While the update message's storyboard plays, the label is raised to z-index
 * 99. It drops back to 0 when StoryboardHelper raises OnStoryboardCompleted, and that handler is
 * attached only while the control is loaded. Double-clicking the list runs the view model's edit
 * command.
 */
using WelnoVo.Common.CustomEventArgs;
using WelnoVo.Common.Helpers;
using WelnoVo.Model;
using WelnoVo.ViewModel;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace WelnoVo.Common.Controls
{
    /// <summary>
    /// Interaction logic for EthnicitiesControl.xaml
    /// </summary>
    public partial class EthnicitiesControl : BaseUserControl
    {
        private EthnicitiesViewModel myViewModel;

        public EthnicitiesControl(Window theWindow) : base("Ethnicities")
        {
            InitializeComponent();

            // The view model gets the host window and the same "Ethnicities" name that is passed
            // to the base class.
            myViewModel = new EthnicitiesViewModel(theWindow, "Ethnicities");

            DataContext = myViewModel;

            RegisterEvents();
        }
        private void RegisterEvents()
        {
            myViewModel.LoadSelectedItems += OnLoadSelectedItems;
            myViewModel.SelectUnselectAll += OnSelectUnselectAll;       
            myViewModel.OnDisplayUpdateMessage += OnDisplayUpdateMessage;
            // NOTE: a tab's content is unloaded while another tab is shown
            Loaded += (s, e) => StoryboardHelper.OnStoryboardCompleted += OnUpdateMessageCompleted;
            // OnStoryboardCompleted is a static event, so the handler is removed on each unload
            // and added again on each load, and the static event does not keep hold of this
            // control while its tab is hidden.
            Unloaded += (s, e) => StoryboardHelper.OnStoryboardCompleted -= OnUpdateMessageCompleted;
            myViewModel.OnSetZIndex += OnSetZIndex;
        }
        /// <summary>
        /// Public so it can serve as the view model's update-message handler; BeginInvoke queues
        /// the work on the UI dispatcher, so the raising thread may be any thread and does not
        /// wait.
        /// </summary>
        public void OnDisplayUpdateMessage(object theSender, RoutedEventArgs theArgs)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(delegate()
            {
                // 99 lifts the label above the other content while its storyboard runs;
                // OnUpdateMessageCompleted sets it back to 0.
                Panel.SetZIndex(LabelUpdateMessage, 99);
                StoryboardHelper.CreateStoryboard(this, LabelUpdateMessage, LabelUpdateMessage);
            }));
        }

        private void OnUpdateMessageCompleted(object theSender, EventArgs theArgs)
        {
            // Undoes the 99 set in OnDisplayUpdateMessage once the helper reports a completed
            // storyboard.
            Panel.SetZIndex(LabelUpdateMessage, 0);
        }
        private void OnSetZIndex(object theSender, EventArgs theArgs)
        {
            // The z-index arrives as the sender object and is read through its string form, so a
            // boxed 5 or the string "5" both give 5; a null or non-numeric sender is ignored.
            if (!(int.TryParse(theSender?.ToString(), out int aZIndex)))
            {
                return;
            }

            // Invoke blocks the raising thread until the spinner's z-index has been set on the UI
            // thread.
            Application.Current.Dispatcher.Invoke(new Action(delegate
            {
                Panel.SetZIndex(waitSpinner, aZIndex);
            }));
        }
        /// <summary>
        /// BoolValue true selects every row in lvEthnicities; false clears the selection.
        /// </summary>
        private void OnSelectUnselectAll(object theSender, BoolChangedEventArgs theArgs)
        {
            if(theArgs.BoolValue)
            {
                lvEthnicities.SelectAll();
            }
            else
            {
                lvEthnicities.UnselectAll();
            }
        }

        private void OnLoadSelectedItems(object theSender, EventArgs theArgs)
        {
            // The selection is read from the ListView here and pushed into the view model whenever
            // the view model raises LoadSelectedItems.
            myViewModel.SelectedEthnicities = GetSelectedEthnicities();
        }

        /// <summary>
        /// Builds a new list on each call, so the view model receives a separate copy rather than
        /// the ListView's live SelectedItems collection.
        /// </summary>
        private List<EthnicityModel> GetSelectedEthnicities()
        {
            IList anItems = lvEthnicities.SelectedItems;
            List<EthnicityModel> anEthnicities = new List<EthnicityModel>();

            foreach (var anItem in anItems)
            {
                var anEthnicity = anItem as EthnicityModel;
                anEthnicities.Add(anEthnicity);
            }

            return anEthnicities;
        }

        private void lvEthnicities_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // PreviewMouseDoubleClick tunnels, so the edit command runs before the ListView's own
            // handling, wherever in the list the double-click lands.
            myViewModel.ProcessCmdEditEthnicity();
        }
    }
}
