/*
 * Shows a single-button confirmation popup from the CommonUI package with optional title and
 * content text. The constructor only stores the values and localizes the button label through
 * Common.LocalizedStringForKey. OnInit applies them once the node exists. Pressing the button
 * closes the window first and then runs the ok handlers.
 */
using FairyGUI;
using GameLib.NotificationCenter;
using System;
using UnityEngine;


namespace CommonUI
{
    public class AlertSurePopupWindow : PopupWindow<AlertSurePopupNode>
    {
        private String _title;
        private String _content;
        private String _btnText;

        public AlertConfirmButton ConfirmButton;

        private bool _showCloseBtn;

        public AlertSurePopupWindow(String title, String content, String btnText = "sure", bool showCloseBtn = true, AlertWindowOkEvent okEvent = null)
        {
            PackageName = "CommonUI";
            ResourceName = "AlertSurePopupNode";


            _title = title;
            _content = content;
            _btnText = Common.Common.LocalizedStringForKey(btnText);
            _showCloseBtn = showCloseBtn;
            // Adds to the event with +=, so a null okEvent leaves it empty.
            _okEvent += okEvent;
        }
        public event AlertWindowOkEvent _okEvent;

        public override void Dispose()
        {
            base.Dispose();
        }

        protected override void OnInit()
        {
            base.OnInit();

            ConfirmButton = this.mainNode.adapterNode.confirmButton;
            ConfirmButton.title = _btnText;
            this.ConfirmButton.status.selectedPage = "sure";
            this.ConfirmButton.onClick.Add(SureEvent);

            // A null title or content keeps the text already defined in the package resource.
            if (_title != null)
            {
                this.mainNode.adapterNode.background.text = _title;
            }
            if (_content != null)
            {
                this.mainNode.adapterNode.contentLabel.text = _content;
            }
        }


        private void SureEvent()
        {
            CloseBtnEvent();
            if (_okEvent != null)
            {
                _okEvent();
                // Clearing the event means a second click cannot run the handlers again.
                _okEvent = null;
            }
        }

    }
}
