/*
 * Plays a click through the injected sound player when an object whose name starts with Coin hits
 * the pin; without an earlier Initialize call the hit is silent.
 */
using UnityEngine;

public class PinBehaviour : MonoBehaviour {

    private ISoundPlayer _soundPlayer;
    
    public void Initialize(ISoundPlayer soundPlayer)
    {
        _soundPlayer = soundPlayer;
    }
    
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.name.StartsWith("Coin"))
        {
            if (_soundPlayer == null)
            {
                return;
            }

            _soundPlayer.PlayClick();
            return;
        }
    }
}
