using UnityEngine;

public class OneShot
{
    public bool isTriggered = false;
    
    public OneShot()
    {
    }
    
    // returns true if this is NOT already triggered, otherwise false
    public bool trigger()
    {
        // Only the first call after construction or reset returns true.
        if(!isTriggered)
        {
            isTriggered = true;
            return true;
        }
        return false;
    }
    
    internal void reset()
    {
        isTriggered = false;       
    }    
}
