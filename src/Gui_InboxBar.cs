/*
 * Shows an inbox button whose sprite and count label reflect the number of pending app requests,
 * and opens the inbox window when clicked.
 */
using UnityEngine;

public class Gui_InboxBar : Gui {

    //vars
    public UIButton inboxButton;
    public UISprite buttonSprite;
    public UILabel buttonlabel;

    Gui_InboxWindow m_Inbox;

	//override methods
	public override void LocalStart () {
        base.LocalStart(); 

        // The label starts from the Facebook wrapper's app request count; SetInboxBarLabel is
        // public so the count can be updated later.
        SetInboxBarLabel(FaceBookWrapper.AppRequestCount);
	}

    private void inbox_onMouseClick()
    {
        // The inbox window is looked up once and cached; if the lookup fails, it is tried again on
        // the next click.
        if (m_Inbox == null)
            m_Inbox = GuiManager.current.getGui("inbox_window") as Gui_InboxWindow;

        if (m_Inbox != null)
            m_Inbox.Open();
    }

    public void SetInboxBarLabel(int count)
    {
        // A count of zero hides the label and switches to the empty sprite, but only while the
        // label is still active. Negative counts change nothing.
        if (count == 0 && NGUITools.GetActive(buttonlabel.gameObject))
        {
            NGUITools.SetActive(buttonlabel.gameObject, false);
            if (buttonSprite.spriteName != "inbox_empty")
            {
                // After the swap, both sprites are rescaled to the same 49 by 48 size.
                Vector3 tempScale = new Vector3(49, 48, 1);
                buttonSprite.spriteName = "inbox_empty";
                GCTools.ScaleSprite(buttonSprite, tempScale, true);
            }
        }
        else if (count > 0)
        {
            if (!NGUITools.GetActive(buttonlabel.gameObject))
            {
              NGUITools.SetActive(buttonlabel.gameObject, true);
            }
            if (buttonSprite.spriteName != "inbox_full")
            {
                Vector3 tempScale = new Vector3(49, 48, 1);
                buttonSprite.spriteName = "inbox_full";
                GCTools.ScaleSprite(buttonSprite, tempScale, true);
            }
            buttonlabel.text = count.ToString();
        }
    }
}
