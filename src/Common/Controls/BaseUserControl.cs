/*
 * Subclasses override only the virtual handlers they need. The base versions close the window
 * through CloseWindowCallBack on both save and close, and on render they call
 * RefreshParentWindowSize, which is empty here. Each callback is a public settable property
 * invoked with ?., so a callback left unset is skipped rather than throwing.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace WelnoVo.Common.Controls
{
    /// <summary>
    ///     What every control shown in a popup or a tab shares: its description, the popup's callbacks and the
    ///     handlers the popup calls
    /// </summary>
    public class BaseUserControl : UserControl, INotifyPropertyChanged
    {
        private bool myIsSelected;

        public BaseUserControl(string theDescription)
        {
            Description = theDescription;
        }

        public string Description { get; }

        public virtual bool IsSelected
        {
            get => myIsSelected;
            // Raises PropertyChanged on every assignment, even one that leaves the value
            // unchanged.
            set
            {
                myIsSelected = value;
                OnPropertyChanged("IsSelected");
            }
        }

        #region Popup Callbacks
        public EventHandler SaveCallBack { get; set; }

        public Action CloseWindowCallBack { get; set; }

        public Action<Action<object>> EnableOkBtn { get; set; }

        public Action<double?, double?, bool, WindowState> SetWindowSize { get; set; }
        #endregion

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Callers pass a literal name, so renaming a property means changing the string they pass.
        /// </summary>
        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #region Popup Handlers
        public virtual void RefreshParentWindowSize() { }

        public virtual void OnContentRendered(object theSender, EventArgs theArgs)
        {
            RefreshParentWindowSize();
        }

        /// <summary>
        /// Closes without saving anything; a subclass that stores data overrides this.
        /// </summary>
        public virtual void OnSave(object theSender, RoutedEventArgs theArgs)
        {
            CloseWindowCallBack?.Invoke();
        }

        public virtual void OnClose(object theSender, RoutedEventArgs theArgs)
        {
            CloseWindowCallBack?.Invoke();
        }

        public virtual void OnSizeChanged(object theSender, SizeChangedEventArgs theArgs) { }

        public virtual void OnProcessCompleted(object theSender, EventArgs theArgs) { }
        #endregion
    }
}
