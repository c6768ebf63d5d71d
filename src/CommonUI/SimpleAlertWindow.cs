/*
 * Shows an alert from the CommonUI package in one of three layouts chosen by
 * SimpleAlertWindowType: ok only, confirm with cancel, or no buttons. Constructors store title,
 * content, layout and handlers through updateView, and OnInit applies them to the node. After
 * that, SetViewContent is the only way to change the text. The confirm and close buttons both run
 * OkEvent and the cancel button runs CancelEvent. Closing through CloseWindowDoEvent also fires
 * the cancel handler. Each handler is cleared after it runs, so it fires at most once.
 */
using FairyGUI;
using System;
using UnityEngine;

using Common;

namespace CommonUI
{
    public class SimpleAlertWindow : PopupWindow<AlertNode>
    {
        private String _title;
        private String _content;
        private String _okBtnTitle;
        private SimpleAlertWindowType _type;

        /// <summary>
        /// When set to true, the matching button still runs its handler but leaves the window open.
        /// </summary>
        public bool stayAfterCancelEvent = false;
        public bool stayAfterConfirmEvent = false;


        public AlertConfirmButton ConfirmButton
        {
            get { return this.mainNode.adapterNode.contentNode.confirmButton; }
        }
        public AlertCancelButton CancelButton
        {
            get { return this.mainNode.adapterNode.contentNode.cancelButton; }
        }
        public event AlertWindowOkEvent _okEvent;
        public event AlertWindowOkEvent _cancelEvent;

        /// <summary>
        /// A call with only title and content binds here, because it fills no optional parameters;
        /// it gives an ok-only alert with no handlers.
        /// </summary>
        public SimpleAlertWindow(String title, String content)
        {   
            updateView(title, content, SimpleAlertWindowType.OnlyOkBtn);
            _okEvent = null;
            _cancelEvent = null;
        }

        /// <summary>
        /// A third argument that is a handler binds here and gives the ok-only layout; no cancel
        /// handler is set.
        /// </summary>
        public SimpleAlertWindow(String title, String content, AlertWindowOkEvent okEvent = null)
        {
            updateView(title, content, SimpleAlertWindowType.OnlyOkBtn);
            _okEvent = okEvent;
            _cancelEvent = null;
        }

        /// <summary>
        /// Passing both handlers selects the confirm-and-cancel layout.
        /// </summary>
        public SimpleAlertWindow(String title, String content, AlertWindowOkEvent okEvent = null,AlertWindowOkEvent cancelEvent = null)
        {
            updateView(title, content, SimpleAlertWindowType.ConfirmBtn);
            _okEvent = okEvent;
            _cancelEvent = cancelEvent;
        }

        /// <summary>
        /// The only overload that takes an explicit layout and a custom ok button title.
        /// </summary>
        public SimpleAlertWindow(String title, String content, SimpleAlertWindowType type = SimpleAlertWindowType.OnlyOkBtn, AlertWindowOkEvent okEvent = null,AlertWindowOkEvent cancelEvent = null,string okBtnTitle = null)
        {
            updateView(title, content, type, okBtnTitle);
            _okEvent = okEvent;
            _cancelEvent = cancelEvent;
        }


        /// <summary>
        /// Sets only fields and the package and resource names; no node exists yet, so nothing is
        /// drawn until OnInit.
        /// </summary>
        private void updateView(String title, String content, SimpleAlertWindowType type,string okBtnTitle = null)
        {
            PackageName = "CommonUI";
            ResourceName = "AlertNode";


            _title = title;
            _content = content;
            _type = type;
            _okBtnTitle = okBtnTitle;
        }

        /// <summary>
        /// The cancel handler runs here if it is still set; DoCancelEvent clears it afterwards, so
        /// it fires at most once.
        /// </summary>
        public override void CloseWindowDoEvent(OnRemovedFromStageEvent removedFromStageEvent = null)
        {
            base.CloseWindowDoEvent(removedFromStageEvent);
            DoCancelEvent();
        }

        public override void Dispose()
        {
            base.Dispose();
        }

        protected override void OnInit()
        {
            base.OnInit();
            this.mainNode.adapterNode.contentNode.confirmButton.status.selectedPage = "ok";
            this.mainNode.adapterNode.contentNode.confirmButton.onClick.Add(OkEvent);
            this.mainNode.adapterNode.contentNode.cancelButton.onClick.Add(CancelEvent);
            // The close button counts as ok, not cancel.
            this.mainNode.adapterNode.contentNode.closeButton.onClick.Add(OkEvent);
            if (_type == SimpleAlertWindowType.OnlyOkBtn)
            {
                this.mainNode.adapterNode.contentNode.status.selectedPage = "onlyOkBtn";
            }
            else if (_type == SimpleAlertWindowType.ConfirmBtn)
            {
                this.mainNode.adapterNode.contentNode.status.selectedPage = "confirmBtn";
            }
            else
            {
                this.mainNode.adapterNode.contentNode.status.selectedPage = "noBtn";
            }

            // A null title or content blanks the label here instead of keeping the resource text.
            this.mainNode.adapterNode.contentNode.background.text = _title == null ? string.Empty : _title;
            this.mainNode.adapterNode.contentNode.contentLabel.text = _content == null ? string.Empty : _content;
            if (_okBtnTitle != null)
            {
                this.mainNode.adapterNode.contentNode.confirmButton.title = _okBtnTitle;
            }
        }

        public void SetViewContent(String content)
        {
            _content = content;
            // Before OnInit the text is only stored, and OnInit applies it later; after OnInit a
            // null value leaves the label unchanged.
            if (_content != null && this.mainNode != null)
            {
                this.mainNode.adapterNode.contentNode.contentLabel.text = _content;
            }
        }

        //---event
        private void OkEvent()
        {
            if (!stayAfterConfirmEvent)
            {
                // The window closes before the ok handler runs, unless stayAfterConfirmEvent is
                // set.
                CloseBtnEvent();
            }
            if (_okEvent != null)
            {
                _okEvent();
                _okEvent = null;
            }
        }
        private void CancelEvent()
        {
            if (!stayAfterCancelEvent)
            {
                CloseBtnEvent();
            }
            DoCancelEvent();
        }

        private void DoCancelEvent()
        {
            if (_cancelEvent != null)
            {
                _cancelEvent();
                _cancelEvent = null;
            }
        }
    }
}
