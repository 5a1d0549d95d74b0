/*
 * Passes on 2D collisions from objects whose names start with "Coin" as a CoinColumnTopHit event
 * carrying the colliding object, which both column types use to restack coins.
 */
using System;
using UnityEngine;

public class CoinColumnTopBehaviour : MonoBehaviour {
    public event EventHandler<CoinColumnTopHitEventArgs> CoinColumnTopHit;

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.name.StartsWith("Coin")) {
            if (CoinColumnTopHit != null) {
                CoinColumnTopHit(this, new CoinColumnTopHitEventArgs() { Coin = collision.gameObject });
            }
        }
    }
}
