using System;

/// <summary>
/// The settings of the slot that a coin fell into.
/// </summary>
public class SlotHitEventArgs : EventArgs
{
    public SlotType SlotType { get; set; }
    public int Value { get; set; }
    public bool IsLeftReturn { get; set; }
    public bool IsRightReturn { get; set; }
    public bool IsRemove { get; set; }
    public bool IsLeftReturnFull { get; set; }
    public bool IsRightReturnFull { get; set; }
}
