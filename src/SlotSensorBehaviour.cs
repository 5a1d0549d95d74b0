/*
 * Acts as a scoring slot: when an object whose name starts with Coin collides, it destroys that
 * object and raises SlotHit with this slot's inspector settings.
 */
using System;
using UnityEngine;

public class SlotSensorBehaviour : MonoBehaviour {

    public SlotType SlotType;
    public int Value;
    public bool IsLeftReturn;
    public bool IsRightReturn;
    public bool IsRemove;
    public bool IsLeftReturnFull;
    public bool IsRightReturnFull;

    public event EventHandler<SlotHitEventArgs> SlotHit;
    private SlotHitEventArgs _slotHitEventArgs;

    // Use this for initialization
    void Start () {
        // The arguments are built once at Start and the same instance goes to every handler, so
        // field changes made after Start are not reported.
        _slotHitEventArgs = new SlotHitEventArgs
        {
            SlotType = SlotType, 
            Value= Value, 
            IsLeftReturn = IsLeftReturn, 
            IsRightReturn = IsRightReturn, 
            IsLeftReturnFull = IsLeftReturnFull,
            IsRightReturnFull = IsRightReturnFull,
            IsRemove = IsRemove
        };
    }
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.name.StartsWith("Coin"))
        {
            Destroy(collision.gameObject);
            if (SlotHit != null)
            {
                SlotHit(this, _slotHitEventArgs);
            }
        }
    }
}
