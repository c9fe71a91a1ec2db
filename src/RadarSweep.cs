/*
 * Trigger that calls DoHighlightEffect on any entering collider's object carrying an RHItem.
 */
using UnityEngine;

public class RadarSweep : MonoBehaviour
{
    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.GetComponent<RHItem>() != null)
        {
            RHItem item = other.gameObject.GetComponent<RHItem>();
            item.DoHighlightEffect();
        }
    }
}
