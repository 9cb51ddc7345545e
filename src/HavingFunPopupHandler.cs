/*
 * Asks the player whether they are having fun. Yes closes it and queues RatePopup, No closes it
 * and queues SendFeedbackPopup, and escape just closes it. Two flags gate input: isClosable turns
 * on only in OnDidEnterPopup, and isClickButton lets only the first accepted action through until
 * the popup is entered again.
 */
using UnityEngine;

public class HavingFunPopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd
{
    private bool isClickButton = false;
    private bool isClosable = false;

#region MonoBehaviour Methods

        void Awake()
        {
            Director.InspectPublicField(this);
        }
#endregion

#region IHandlerBase Members

        public void DoDataExchange()
        {
        }
#endregion

#region IPopupWnd Members

        public void OnEnterPopup( object param ) 
        {
            // Both flags are reset on each entry, so a reopened popup ignores input until its
            // entry finishes, then accepts one action.
            isClickButton = false;
            isClosable = false;

            BMSoundHelper.Play( "popup" );
        }

        public void OnDidEnterPopup()
        {
            isClosable = true;
        }

        public void OnLeavePopup() 
        {
        }
#endregion

#region GUI Event Hander

        private void OnEscape() 
        {
            if (isClosable == false || isClickButton == true)
                return ;

            // Set before closing so a second tap or escape during the close is ignored.
            isClickButton = true;

            Scene.ClosePopup( "HavingFunPopup" );
        }

        private void OnClickYes( tk2dUIItem item ) 
        {
            if (isClosable == false || isClickButton == true)
                return ;

            isClickButton = true;

            Scene.ClosePopup( "HavingFunPopup" );
            // RatePopup is queued after the close request, not shown directly.
            Scene.QueuePopup("RatePopup");

            BMSoundHelper.Play( "button_click" );
        }

        private void OnClickNO( tk2dUIItem item ) 
        {
            if (isClosable == false || isClickButton == true)
                return ;

            isClickButton = true;

            Scene.ClosePopup( "HavingFunPopup" );
            Scene.QueuePopup( "SendFeedbackPopup" );

            BMSoundHelper.Play("button_click");
        }
#endregion
}
