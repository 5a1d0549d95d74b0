/// <summary>
/// Names a scoring slot, so that a slot hit finds its bonus diodes.
/// </summary>
public enum SlotType
{
    Slot1,
    Slot2,
    Slot3,
    Slot4,
    Slot5
}
