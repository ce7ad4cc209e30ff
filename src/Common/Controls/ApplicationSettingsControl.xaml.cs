/*
 * Builds a settings form at runtime by reflecting over ConfigModel's public properties, sorted
 * with CustomSort, and adding one grid row for each property that can be read and written. string,
 * Guid and int properties get a text box, bool properties get a check box, and other types are
 * skipped. Each editor binds by property name to ApplicationSettingsViewModel, which is also the
 * DataContext, and attributes on the property supply the label, tooltip and enabled state. View
 * model events drive the update message animation and the wait spinner's z-order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using WelnoVo.Model;
using WelnoVo.ViewModel;
using WelnoVo.Common.CustomAttributes;
using WelnoVo.Common.Helpers;
using WelnoVo.Common.Sorters;

namespace WelnoVo.Common.Controls
{
    /// <summary>
    /// Interaction logic for ApplicationSettingsControl.xaml
    /// </summary>
    public partial class ApplicationSettingsControl : BaseUserControl
    {
        private ApplicationSettingsViewModel myViewModel;
        /// <summary>
        /// Index of the next free grid row; CreateGridControlRow fills it and then increments it,
        /// so rows follow the sorted property order.
        /// </summary>
        private int myGridRows;

        public override bool IsSelected
        {
            get 
            { 
                return myViewModel.IsSelected; 
            }
            set
            {
                myViewModel.IsSelected = value;
                OnPropertyChanged("IsSelected");
            }
        }

        public ApplicationSettingsControl(Window theWindow) : base("Application Settings")
        {
            InitializeComponent();

            myViewModel = new ApplicationSettingsViewModel(theWindow, "Application Settings");
            // The editors name myViewModel as their binding Source, so building them before
            // DataContext is set leaves their bindings unaffected.
            RegisterEvents();
            BuildUI();
            DataContext = myViewModel;
        }

        private void RegisterEvents()
        {
            myViewModel.OnDisplayUpdateMessage += OnDisplayUpdateMessage;
            // NOTE: a tab's content is unloaded while another tab is shown
            Loaded += (s, e) => StoryboardHelper.OnStoryboardCompleted += OnUpdateMessageCompleted;
            Unloaded += (s, e) => StoryboardHelper.OnStoryboardCompleted -= OnUpdateMessageCompleted;
            myViewModel.OnSetZIndex += OnSetZIndex;
        }

        private void BuildUI()
        {
            List<PropertyInfo> appConfig = typeof(ConfigModel).GetProperties().ToList();
            appConfig.Sort(new CustomSort<PropertyInfo>());

            foreach(var prop in appConfig)
            {
                if(prop.CanRead && prop.CanWrite)
                {
                    // A property without AppConfigIsEditable gets a disabled editor; missing
                    // display name or info attributes leave the label text or tooltip null.
                    bool IsEditable = prop.GetCustomAttribute(typeof(AppConfigIsEditable)) is AppConfigIsEditable value ? value.IsEditable : false;
                    string displayName = prop.GetCustomAttribute(typeof(PropertyDisplayName)) is PropertyDisplayName propSetting ? propSetting.DisplayName : null;
                    string addInfo = prop.GetCustomAttribute(typeof(AdditionalInfoToDisplay)) is AdditionalInfoToDisplay addInfoSetting ? addInfoSetting.AdditionalInfo : null;

                    if (Equals(prop.PropertyType, typeof(string))
                        || Equals(prop.PropertyType, typeof(Guid))
                        || Equals(prop.PropertyType, typeof(int)))
                    {
                        // The binding path is the ConfigModel property name, so the view model
                        // needs a property of that name; text boxes span two columns, check boxes
                        // one.
                        CreateGridControlRow(GetLabel(displayName, addInfo), GetTextBox(prop.Name, addInfo, IsEditable), 2);
                    }
                    else if (Equals(prop.PropertyType, typeof(bool)))
                    {
                        CreateGridControlRow(GetLabel(displayName, addInfo), GetCheckBox(prop.Name, addInfo,  IsEditable));
                    }
                }
            }
        }

        private Label GetLabel(string theText, string theTooltip)
        {
            return new Label()
            {
                Content = theText,
                Style = (Style)FindResource("DetailLabel"),
                ToolTip = theTooltip
            };
        }

        private TextBox GetTextBox(string theBindingPath, string theToolTip, bool theIsEnabled = true)
        {
            TextBox tb = new TextBox()
            {
                IsEnabled = theIsEnabled,
            };
            tb.SetBinding(TextBox.TextProperty, new Binding()
            {
                Path = new PropertyPath(theBindingPath),
                Source = myViewModel
            });
            tb.ToolTip = theToolTip;
           
            return tb;
        }

        private CheckBox GetCheckBox(string theBindingPath, string theToolTip, bool theIsEnabled = true)
        {
            CheckBox cb = new CheckBox()
            {
                IsEnabled = theIsEnabled
            };

            cb.SetBinding(CheckBox.IsCheckedProperty, new Binding()
            {
                Path = new PropertyPath(theBindingPath),
                Source = myViewModel
            });
            cb.ToolTip = theToolTip;

            return cb;
        }

        private void CreateGridControlRow(UIElement theLeftUIElement, UIElement theRightUIElement, int theColumnSpanCount = 1)
        {
            gridControls.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(0, GridUnitType.Auto) });
            theLeftUIElement.SetValue(Grid.RowProperty, myGridRows);
            theLeftUIElement.SetValue(Grid.ColumnProperty, 0);
            gridControls.Children.Add(theLeftUIElement);

            theRightUIElement.SetValue(Grid.ColumnProperty, 1);
            theRightUIElement.SetValue(Grid.ColumnSpanProperty, theColumnSpanCount);
            theRightUIElement.SetValue(Grid.RowProperty, myGridRows);
            gridControls.Children.Add(theRightUIElement);

            //increment the number of rows
            ++myGridRows;
        }

        public override void RefreshParentWindowSize()
        {
            var height = 0d;
            // Height is summed over gridMain's direct children and then padded by 150, while width
            // is the grid's plus 350; children 200 and 300 high in a 600-wide grid request 950 by
            // 650.
            foreach (FrameworkElement child in gridMain.Children)
            {
                height += child.ActualHeight;
            }

            SetWindowSize?.BeginInvoke(gridMain.ActualWidth + 350, height + 150, false, WindowState.Normal, null, null);
        }

        public override void OnContentRendered(object theSender, EventArgs theArgs)
        {
            RefreshParentWindowSize();
        }

        public void OnDisplayUpdateMessage(object theSender, RoutedEventArgs theArgs)
        {
            // BeginInvoke queues the work on the UI dispatcher, so the view model can raise the
            // event from any thread; the label is lifted to z-index 99 for the animation.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                Panel.SetZIndex(LabelUpdateMessage, 99);
                StoryboardHelper.CreateStoryboard(this, LabelUpdateMessage, LabelUpdateMessage);
            }));
        }

        private void OnUpdateMessageCompleted(object theSender, EventArgs theArgs)
        {
            // The static event is not filtered by sender, so any storyboard completion drops the
            // label back to z-index 0.
            Panel.SetZIndex(LabelUpdateMessage, 0);
        }

        void OnSetZIndex(object theSender, EventArgs theArgs)
        {
            // The z-index arrives as the sender's text, so a boxed 10 or "10" sets 10; a null
            // sender or non-integer text is ignored, and Invoke blocks the caller until the value
            // is applied.
            if (int.TryParse(theSender?.ToString(), out int zIndex))
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    Panel.SetZIndex(waitSpinner, zIndex);
                });
            }
        }
    }
}
