/*
 * Plain settings describing a popup: the control to host, its title, button texts and visibility,
 * callbacks and window options, with no behaviour of its own.
 */
using System;
using System.Windows;
using WelnoVo.Common.Controls;
using WelnoVo.Common.Interfaces;

namespace WelnoVo.Common.Utilities.Popups
{
    /// <summary>
    ///     What a popup shows: its control, its title and its buttons, and whom it calls back
    /// </summary>
    public class BasePopupViewParams : IBasePopupViewParams
    {
        public BaseUserControl UserControl { get; set; }

        public string PopupTitle { get; set; }

        public string SaveBtnText { get; set; } = "Save";

        /// <summary>
        /// The Show flags default to false, so each button stays off unless set; the texts default
        /// to Save, Close and OK.
        /// </summary>
        public bool ShowSaveButton { get; set; }

        public string CloseBtnText { get; set; } = "Close";

        public bool ShowCloseButton { get; set; }

        public bool ShowOkButton { get; set; }

        public string OkBtnText { get; set; } = "OK";

        public EventHandler CallBack { get; set; }

        public Action CloseCallBack { get; set; }

        public ResizeMode ResizeMode { get; set; } = ResizeMode.CanResize;

        public WindowStyle? WindowStyle { get; set; }

        public WindowState? WindowState { get; set; }
    }
}
