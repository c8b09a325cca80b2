using UnityEngine;

public class EventTest : MonoBehaviour 
{
    private ArTouchInput touchInput;
    
    // Use this for initialization
    void Start() 
    {
        touchInput = ArTouchInput.GetInstance();
        
        
        // An anonymous delegate cannot be removed with -=, so it stays on OnHit after this object
        // is gone.
        ArEventManager.Player.OnHit +=
            delegate(ArCharacter player)
            {
                Debug.Log("I've been hit");
            };
    }
    
    // Update is called once per frame
    void Update() 
    {
        // Touch input is pumped by hand here each frame.
        touchInput.Update();
    }
}
