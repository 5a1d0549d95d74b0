using UnityEngine;

public class CoinBehaviour : MonoBehaviour
{
    private Rigidbody2D _rigidBodyCoin;
    private bool _isFired;

    // Start is called before the first frame update
    void Start()
    {
        _rigidBodyCoin = this.GetComponent<Rigidbody2D>();
        _isFired = false;
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Only the first call applies force; later calls return false. Force 1 gives (-310, 185);
    /// force 0 gives (-10, 10).
    /// </summary>
    public bool ShootCoin(float force)
    {
        if (_isFired)
        {
            return false;
        }
        float x = -10.0f + force * -300.0f;
        float y = 10.0f + force * 175.0f;
        _rigidBodyCoin.AddForce(new Vector2(x, y));
        _isFired = true;
        return true;
    }
}
