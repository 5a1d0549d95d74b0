using System;
using UnityEngine;

/// <summary>
/// The coin that landed on top of a coin column.
/// </summary>
public class CoinColumnTopHitEventArgs : EventArgs
{
    public GameObject Coin { get; set; }
}
