/*
 * View model contract for a progress display: Start begins the work, and properties carry a status
 * text, a progress value with its maximum, a percent figure, a marquee flag, the window resize
 * mode and three callbacks.
 */
using System;
using System.Windows;

namespace WelnoVo.Common.Interfaces
{
    public interface IStatusBarBaseViewModel
    {
        #region Methods

        void Start();

        #endregion
        
        #region Properties

        #region Status Box Group

        #region StatusUpdate

        string StatusUpdate { get; set; }
        #endregion

        #region ProgressValue

        double ProgressValue { get; set; }
        #endregion

        #region MaxProgress

        double MaxProgress { get; set; }
        #endregion

        #region PercentUpdate

        double PercentUpdate { get; set; }
        #endregion

        #region IsMarquee

        bool IsMarquee { get; set; }
        #endregion

        #endregion

        #region Window Settings Group

        #region ResizeMode

        ResizeMode ResizeMode { get; set; }
        #endregion

        #endregion

        #region Callback Group

        #region Callback

        /// <summary>
        /// The three callbacks differ in shape: Callback takes one object, OnProcessCompleted takes
        /// a sender and EventArgs, CloseCallback takes nothing.
        /// </summary>
        Action<object> Callback { get; set; }
        #endregion

        #region OnProcessCompleted

        Action<object, EventArgs> OnProcessCompleted { get; set; }

        #endregion

        #region CloseCallback

        Action CloseCallback { get; set; }

        #endregion

        #endregion

        #endregion
    }
}
