using UnityEngine;

/// <summary>
/// Marks the price label of a store row; the row holds it but nothing sets it.
/// </summary>
public class CurrencyLabel : MonoBehaviour
{
}
