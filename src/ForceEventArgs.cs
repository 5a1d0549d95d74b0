using System;

/// <summary>
/// The force, 0 to 1, that the red button fires the coin with.
/// </summary>
public class ForceEventArgs : EventArgs
{
    public float Force { get; set; }
}
