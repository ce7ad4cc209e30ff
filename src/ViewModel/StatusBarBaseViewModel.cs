/*
 * Holds the observable state of a progress window: a status message, a progress value and maximum,
 * a percentage, a marquee flag and the window's resize mode. It also holds callbacks that callers
 * supply. Each property setter stores the value and then passes the property's name to
 * OnPropertyChanged from the base class. Subclasses override Start to do their work and update
 * these properties as they go.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows;
using WelnoVo.Common.Interfaces;

namespace WelnoVo.ViewModel
{
    public class StatusBarBaseViewModel : BaseViewModel,
                                          IStatusBarBaseViewModel
    {
        /// <summary>
        /// Callback to call when the process has completed.
        /// </summary>
        public Action<object, EventArgs> OnProcessCompleted { get; set; }


        /// <summary>
        /// This is the update that will show up next to the progress bar
        /// </summary>
        private string myStatusUpdate;
        public string StatusUpdate
        {
            get => myStatusUpdate;
            // Every assignment raises a notification, even when the new value equals the old one,
            // because the setter makes no comparison. The same holds for each setter below.
            set
            {
                myStatusUpdate = value;
                OnPropertyChanged("StatusUpdate");
            }
        }
        /// <summary>
        /// This is the value the progress bar uses when populating itself.
        /// </summary>
        private double myProgressValue;
        public double ProgressValue
        {
            get => myProgressValue;
            set
            {
                myProgressValue = value;
                OnPropertyChanged("ProgressValue");
            }
        }
        /// <summary>
        /// The max size the progress bar extends to.
        /// </summary>
        private double myMaxProgress;
        public double MaxProgress
        {
            get => myMaxProgress;
            set
            {
                myMaxProgress = value;
                OnPropertyChanged("MaxProgress");
            }
        }
        
        /// <summary>
        /// This is set independently of ProgressValue and MaxProgress. Nothing here derives it from
        /// them, so the caller must keep the three consistent.
        /// </summary>
        private double myPercentUpdate;
        public double PercentUpdate
        {
            get => myPercentUpdate;
            set
            {
                myPercentUpdate = value;
                OnPropertyChanged("PercentUpdate");
            }
        }
        
        private bool myIsMarquee;
        public bool IsMarquee
        {
            get => myIsMarquee;
            set
            {
                myIsMarquee = value;
                OnPropertyChanged("IsMarquee");
            }
        }

        private ResizeMode myResizeMode;
        public ResizeMode ResizeMode
        {
            get => myResizeMode;
            set
            {
                myResizeMode = value;
                OnPropertyChanged("ResizeMode");
            }
        }
        
        public Action<object> Callback { get; set; }
        public Action CloseCallback { get; set; }

        #region Constructors
        /// <summary>
        /// The window and title go straight to the base constructor. No loading begins until Start
        /// is called.
        /// </summary>
        public StatusBarBaseViewModel(Window theWindow, string theWindowTitle)
            : base(theWindow, theWindowTitle)
        {
            StandardInitialize();
        }

        #endregion Constructors

        #region Initialization
        private void StandardInitialize()
        { }
        #endregion Initialization

       
        /// <summary>
        /// Does nothing by default, so the properties keep whatever values callers assign until a
        /// subclass overrides this.
        /// </summary>
        public virtual void Start() { }
    }
}
