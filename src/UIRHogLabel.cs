/*
 * Drives one label in a list of objects to find: it shows the localized name of an item or stack
 * and fades it out once it is found or replaced. The object's found state comes from the RHog
 * service's list-updated events. Those events move the label from SHOWING to STRIKING, and Update
 * then steps it one mode per frame to FADING. The fade ends in DONE, where a queued next item is
 * shown with setItem.
 */
using UnityEngine;

public class UIRHogLabel : MonoBehaviour 
{
	const float shadowTotalTime = 1;
	const float defaultShadowSize = 88;
	const float shadowTotalAlpha = 0.25f;
	const float labelAlpha = 0.35f;
	
	
    /// <summary>
    /// Fetched when the component is created, so the same service instance is both subscribed to in
    /// Start and unsubscribed from in OnDestroy.
    /// </summary>
    private Service_RHog rhog = Service.get<Service_RHog>();

    public object item;
    public object nextItem;

    public UILabel Label;

    /// <summary>
    /// Update advances modes with "+= 1", so the values must stay consecutive and in this order.
    /// </summary>
    public enum RHogLabelMode { SHOWING = 1, STRIKING, STRIKED, FADING, DONE }
    private RHogLabelMode labelMode = RHogLabelMode.SHOWING;
    /// <summary>
    /// Counts up to 1.0 during FADING. setItem resets it, so each new item gets a full fade.
    /// </summary>
    private float modeProgressTimer = 0;

    void Start()
    {
        if(GuiManager.current == null)
        {
            return;
        }

        rhog.onListUpdated += rhog_onListUpdated;
        rhog.onListUpdatedFast += rhog_onListUpdatedFast;
    }

    void rhog_onListUpdatedFast()
    {
        if (item != null)
        {
            if(rhog.checkItemFound(item))
            {
                // Only RHItem objects are hidden. For RHStack objects, just the text is refreshed.
                if (item is RHItem) { (item as RHItem).visible = false; }
                if (labelMode == RHogLabelMode.SHOWING)
                {
                    labelMode = RHogLabelMode.STRIKING;
                }
            }
            updateText();
        }
    }

    void OnLocalize(Localization loc)
    {
        updateText();
    }

    void rhog_onListUpdated()
    {
        if (rhog.checkItemFound(item))
        {
            if (labelMode == RHogLabelMode.SHOWING)
            {
                labelMode = RHogLabelMode.STRIKING;
            }
        }

        updateText();
    }

    public void setItem(object item)
    {
        this.item = item;
        labelMode = RHogLabelMode.SHOWING;
        Label.alpha = 1;
        // The raw id shows until updateText replaces it with the localized text.
        Label.text = RHogBase.getObjectID(item);
        modeProgressTimer = 0;
        updateText();
    }

    public void setNextItem(object item)
    {
        nextItem = item;
        // This skips straight to the fade, so the current label fades out even if it was never
        // found.
        labelMode = RHogLabelMode.FADING;
    }

    private void updateText()
    {
        if(item is RHItem)
        {
            Label.text = Localization.Localize((item as RHItem).id);
        }
        else if(item is RHStack)
        {
            // The count returned through ref is not used. Only the current stack text is
            // localized.
            int left = 0;
            Label.text = Localization.Localize((item as RHStack).getCurrentText(ref left));
        }
    }

    void Update()
    {
        if(GuiManager.current == null)
        {
            return;
        }

        float delta = Time.deltaTime;
        // STRIKING and STRIKED each last one frame before the label reaches FADING.
        if (labelMode == RHogLabelMode.STRIKING)
        {
            labelMode += 1;
        }
        else if (labelMode == RHogLabelMode.STRIKED)
        {
            labelMode += 1;
        }
        else if (labelMode == RHogLabelMode.FADING)
        {
            // Alpha decays toward 0 each frame. It is forced to exactly 0 when approachValue
            // reports that the timer reached 1.0, which at a steady frame rate takes about one
            // second.
            Label.alpha = Mathf.Lerp(Label.alpha, 0, delta*3f);
            if (GCTools.approachValue(ref modeProgressTimer, 1.0f, delta))
            {
                labelMode += 1;
                Label.alpha = 0;
            }
        }
        else if (labelMode == RHogLabelMode.DONE && nextItem != null)
        {
            // nextItem is read before it is cleared, so setItem gets the queued item and the label
            // starts again in SHOWING at full alpha.
            setItem(nextItem);
            nextItem = null;
        }
    }

    void OnDestroy()
    {
        rhog.onListUpdated -= rhog_onListUpdated;
        rhog.onListUpdatedFast -= rhog_onListUpdatedFast;
    }
}
