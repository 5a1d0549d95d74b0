/*
 * Runs a four-coin return column that, once triggered, empties itself one coin at a time.
 * ReleaseCoins starts a 0.2 s slide of the current coin image. When the slide ends, Update hides
 * that image, shows the next one, spawns a flying coin and waits 0.1 s before calling ReleaseCoins
 * again. This repeats until the count reaches zero. Coins that land on CoinColumnTop refill it
 * through that object's hit event, up to four.
 */
using UnityEngine;

public class CoinColumnReturnBehaviour : MonoBehaviour {
    private static float DeltaY = -0.16f;
    private static float LerpTime = 0.2f;
    private static float TopPosition = -0.34f;

    public GameObject CoinPrefab;
    public GameObject[] Coins;
    public GameObject CoinColumnTop;

    private int _currentCount;
    private int _currentCountPublic;
    private GameObject _currentCoin;
    private bool _isAnimating;
    private float _currentLerpTime;
    /// <summary>
    /// This is the pause, in seconds, between one coin leaving and the next slide starting; it is
    /// set to 0.1 after each coin.
    /// </summary>
    private float _currentDelayTime;

    // Use this for initialization
    void Start () {
        _currentCount = 4;
        _currentCountPublic = 4;
        _currentCoin = Coins[_currentCount - 1];
        CoinColumnTop.GetComponent<CoinColumnTopBehaviour>().CoinColumnTopHit += CoinColumnBehaviour_CoinColumnTopHit;
    }
    /// <summary>
    /// For 2 coins the offset is 2, so the top sits at -0.34 + (-0.16 × 2) = -0.66.
    /// </summary>
    private float GetCurrentTopPosition(int coinCount) {
        int currentOffset = 4 - coinCount;
        return TopPosition + DeltaY * currentOffset;
    }
    private void CoinColumnBehaviour_CoinColumnTopHit(object sender, CoinColumnTopHitEventArgs e) {
        if (_currentCount < 4) {
            _currentCoin.SetActive(false);
            _currentCount++;
            _currentCountPublic++;
            _currentCoin = Coins[_currentCount - 1];
            _currentCoin.SetActive(true);
            Destroy(e.Coin);
            CoinColumnTop.transform.localPosition = new Vector3(0, GetCurrentTopPosition(_currentCountPublic), 0);
        }
    }

    // Update is called once per frame
    void Update () {
        // While the pause is running, Update does nothing else, so the chained slide starts only
        // after about 0.1 s.
        if (_currentDelayTime > 0) {
            _currentDelayTime -= Time.deltaTime;
            return;
        }
        _currentDelayTime = 0;
        if (_isAnimating) {
            _currentLerpTime += Time.deltaTime;
            if (_currentLerpTime >= LerpTime) {
                _currentLerpTime = LerpTime;
                _isAnimating = false;
            }

            float perc = _currentLerpTime / LerpTime;
            float toY = Mathf.Lerp(0, DeltaY, perc);

            _currentCoin.transform.localPosition = new Vector3(0, toY, 0);  

            if (!_isAnimating)
            {
                // Animation is finished
                _currentLerpTime = 0;
                _currentCoin.SetActive(false);
                _currentCoin.transform.localPosition = new Vector3(0, 0, 0);

                _currentCount--;
                // At zero, no image stays active and the column stays empty until Reset runs or a
                // landing coin refills it.
                if (_currentCount > 0) {
                    _currentCoin = Coins[_currentCount - 1];
                    _currentCoin.SetActive(true);
                }

                // Instantiate a flying coin
                var ob = Instantiate(CoinPrefab, new Vector2(transform.position.x, transform.position.y - 1.12f), Quaternion.identity);
                _currentDelayTime = 0.1f;

                if (_currentCount > 0) {
                    // This chain is what keeps emptying the column. ReleaseCoins sets _isAnimating
                    // again, and the pause above holds the next slide back.
                    ReleaseCoins();
                }
            }
        }
    }
    public void ReleaseCoins() {
        // This guard keeps an empty column from indexing Coins[-1] or going to a negative count.
        if (_currentCount == 0) {
            return;
        }

        _currentCountPublic = _currentCount - 1;
        _currentLerpTime = 0;
        _isAnimating = true;
        CoinColumnTop.transform.localPosition = new Vector3(0, GetCurrentTopPosition(_currentCountPublic), 0);
    }
    public void Reset() {
        _isAnimating = false;
        foreach (var ob in Coins) {
            ob.SetActive(false);
            ob.transform.localPosition = new Vector3(0, 0, 0);
        }
        // Only the four-coin image is active after a reset.
        Coins[3].SetActive(true);
        _currentCount = 4;
        _currentCountPublic = 4;
        _currentDelayTime = 0;
        _currentLerpTime = 0;
        CoinColumnTop.transform.localPosition = new Vector3(0, TopPosition, 0);
        _currentCoin = Coins[_currentCount - 1];
    }
}
