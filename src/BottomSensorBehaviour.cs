using UnityEngine;

public class BottomSensorBehaviour : MonoBehaviour
{
    private bool _soundToggle;
    private ISoundPlayer _soundPlayer;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Must be called before any coin lands, since _soundPlayer is used on every coin hit.
    /// </summary>
    public void Initialize(ISoundPlayer soundPlayer)
    {
        _soundPlayer = soundPlayer;
    }

    /// <summary>
    /// Each coin reaching the bottom is destroyed. _soundToggle starts false, so the first coin
    /// plays the delayed sound, the second the immediate one, and so on alternately.
    /// </summary>
    private void OnCollisionEnter2D(Collision2D collision)
    {
        // Check what we've hit
        if (collision.gameObject.name.StartsWith("Coin"))
        {
            // Destroy coin object
            GameObject.Destroy(collision.gameObject);

            // Check for sound toggle
            if (_soundToggle)
            {
                // Play sound
                _soundPlayer.PlayCoins();
            }
            else
            {
                // Play delayed sound
                _soundPlayer.PlayCoinsDelayed();
            }
            _soundToggle = !_soundToggle;
        }
    }
}
