/*
 * Shows one reward entry: its localized name, its sprite fitted to the template's original scale,
 * its quantity text, and an optional tooltip. The name key is kept so that OnLocalize can
 * translate the label again when the language changes.
 */
using UnityEngine;

public class Gui_RewardTemplate : MonoBehaviour
{
	public UILabel nameLabel;
	public UILabel quantityLabel;
	public UISprite itemImage;

	private string nameKey = string.Empty;

	public void Initialize(UIRewardsPanel.Reward item)
	{
		nameKey = item.name;
		nameLabel.text = Localization.Localize(item.name);
		Vector3 originalScale = itemImage.transform.localScale;
		itemImage.spriteName = item.textureId;
		GCTools.ScaleSprite(itemImage, originalScale, true);
		
		// The prefix and count are joined as text. For example, a prefix of "x" and a count of 5
		// give "x5".
		quantityLabel.text = item.prefix + item.count;
		
		UIButtonTooltip tooltip = this.gameObject.GetComponent<UIButtonTooltip>();
		if(tooltip!=null)
		{
			tooltip.TooltipText = item.tooltip;
		}
	}
	
	private void OnLocalize(Localization loc)
	{
		if(!string.IsNullOrEmpty(nameKey))
		{
			nameLabel.text = Localization.Localize(nameKey);
		}
	}
}
