using UnityEngine;

public class MissSensorBehaviour : MonoBehaviour
{
    // Public events
    public event System.EventHandler CoinMissed;

    // Start is called before the first frame update
    private void Start()
    {
        
    }

    // Update is called once per frame
    private void Update()
    {
        
    }

    /// <summary>
    /// Raises CoinMissed once per collision with any object whose name starts with "Coin"; the coin
    /// itself is left untouched here.
    /// </summary>
    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.name.StartsWith("Coin"))
        {
            // Coin is missed
            if (null != this.CoinMissed)
            {
                this.CoinMissed.Invoke(this, new System.EventArgs());
            }
        }
    }
}
