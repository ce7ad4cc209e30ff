/*
 * Settings handed to a popup window: the user control it hosts, its title, which of the save,
 * close and OK buttons appear with their captions, two callbacks, and the window's resize mode,
 * style and state.
 */
using WelnoVo.Common.Controls;
using WelnoVo.Model;
using System;
using System.Windows;
using System.Windows.Controls;

namespace WelnoVo.Common.Interfaces
{
    public interface IBasePopupViewParams
    {
        #region Properties

        #region UserControl

        BaseUserControl UserControl { get; set; }
        #endregion

        #region PopupTitle

        string PopupTitle { get; set; }
        #endregion

        #region SaveBtnText

        string SaveBtnText { get; set; }
        #endregion

        #region ShowSaveButton

        bool ShowSaveButton { get; set; }
        #endregion

        #region CloseBtnText

        string CloseBtnText { get; set; }
        #endregion

        #region ShowCloseButton

        bool ShowCloseButton { get; set; }
        #endregion

        #region ShowOkButton

        bool ShowOkButton { get; set; }
        #endregion

        #region OkBtnText

        string OkBtnText { get; set; }
        #endregion

        #region CallBack

        /// <summary>
        /// CallBack has the event-handler shape of sender plus EventArgs, while CloseCallBack takes
        /// no arguments.
        /// </summary>
        EventHandler CallBack { get; set; }

        #endregion

        #region CloseCallBack

        Action CloseCallBack { get; set; }

        #endregion

        #region ResizeMode

        ResizeMode ResizeMode { get; set; }
        #endregion

        #region WindowStyle

        /// <summary>
        /// WindowStyle and WindowState are nullable, so a caller can leave them unset; ResizeMode
        /// is not nullable and always carries a value.
        /// </summary>
        Nullable<WindowStyle> WindowStyle { get; set; }
        #endregion

        #region WindowState

        Nullable<WindowState> WindowState { get; set; }
        #endregion

        #endregion
    }
}
