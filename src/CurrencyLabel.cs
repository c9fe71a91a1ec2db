using UnityEngine;

/// <summary>
/// The price label of a store row: the currency symbol and the amount, each in its own label.
/// </summary>
public class CurrencyLabel : MonoBehaviour
{
	public UILabel symbolLabel;
	public UILabel amountLabel;

	/// <summary>
	/// Takes the two parts that a price splits into, the symbol first.
	/// </summary>
	public void SetPrice(string[] price)
	{
		symbolLabel.text = price[0];
		amountLabel.text = price[1];
	}
}
