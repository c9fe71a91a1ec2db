/*
 * A component that holds two inspector-set strings and has no behaviour of its own.
 */
using UnityEngine;

public class MATManager : MonoBehaviour
{	
	public string AdvertiserID = string.Empty;
	public string ConversionKey = string.Empty;
}
