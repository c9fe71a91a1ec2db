using UnityEngine;

/// <summary>
/// The key must be rotated back to identity and then dropped under Target to complete the puzzle.
/// </summary>
public class ShapeDoorPuzzle : MonoBehaviour
{
    public GameObject Key;
    public GameObject Target;
    public float XRotation;
    public float YRotation;
    public string completeScript;

    private bool isComplete = false;

    // Use this for initialization
    public void InitShapeDoorPuzzleKey()
    {
        NGUITools.SetActiveChildren(this.gameObject,true);

        Game.current.gameCamera.eventReceiverMask = 1 << LayerMask.NameToLayer("Default");
    }
    void Start ()
    {
        this.Key.gameObject.transform.localRotation = Quaternion.Euler(this.XRotation, this.YRotation, 0);
        this.Target.gameObject.SetActive(false);
    }
    // Update is called once per frame
    void Update ()
    {       
        float angle = Quaternion.Angle (this.Key.gameObject.transform.localRotation, Quaternion.identity);
        //You need to set a Min angle to ensure the object will snap back to the correct position if it is within a bit of error margin. 
        if(Mathf.Abs(angle) <= 0.1f)
        {
            this.Target.gameObject.SetActive(true);
        }
        else
        {
            this.Target.gameObject.SetActive(false);
        }

        if(this.Key.gameObject.transform.parent != null)
        {
            //If the key that the player is holding is parented to the Target then this puzzle is done!
            if(this.Key.gameObject.transform.parent == this.Target.transform)
            {
                isComplete = true;

            }

            // While the key is parented anywhere, it is pinned to its parent's origin.
            Key.gameObject.transform.localPosition = Vector3.zero;
        }
        
        if (isComplete)
        {
            Game.current.gameCamera.eventReceiverMask = 0;
            NGUITools.SetActive(gameObject, false);
            Service.get<Service_Scripting>().runScript(completeScript);
            // Disabling the component stops Update, so the script runs only once.
            enabled = false;
        }
    }
}
