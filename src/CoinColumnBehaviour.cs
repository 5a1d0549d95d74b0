/*
 * Runs one column of up to twelve coins, shown as a set of images where only the image for the
 * current count is active. ReleaseCoin starts a short downward slide of that image. When the slide
 * ends, Update hides it, shows the image for one coin fewer and spawns a flying coin below the
 * column. A coin that lands on CoinColumnTop raises that object's event, and the handler here adds
 * a coin back and destroys the landed one. _currentCount follows the images and only drops when a
 * slide ends, while _currentCountPublic drops as soon as the release starts.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class CoinColumnBehaviour : MonoBehaviour {
    private static float DeltaY = -0.16f;
    private static float LerpTime = 0.2f;
    private static float TopPosition = 0.94f;

    public GameObject CoinPrefab;
    public GameObject[] Coins;
    public GameObject CoinColumnTop;

    private int _currentCount;
    private int _currentCountPublic;
    private GameObject _currentCoin;
    private bool _isAnimating;
    private float _currentLerpTime;

    // Use this for initialization
    void Start () {
        _currentCount = 12;
        _currentCountPublic = 12;
        // Coins needs at least twelve entries, and index 11 holds the full-column image.
        _currentCoin = Coins[_currentCount - 1];
        CoinColumnTop.GetComponent<CoinColumnTopBehaviour>().CoinColumnTopHit += CoinColumnBehaviour_CoinColumnTopHit;
    }
    /// <summary>
    /// This works out where the top collider sits for a count. For 10 coins the offset is 2, giving
    /// 0.94 + (-0.16 × 2) = 0.62.
    /// </summary>
    private float GetCurrentTopPosition(int coinCount) {
        int currentOffset = 12 - coinCount;
        return TopPosition + DeltaY * currentOffset;
    }
    /// <summary>
    /// Coins are only added below twelve; a coin hitting a full column is left alone and not
    /// destroyed.
    /// </summary>
    private void CoinColumnBehaviour_CoinColumnTopHit(object sender, CoinColumnTopHitEventArgs e) {
        if (_currentCount < 12) {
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
        if (_isAnimating) {
            _currentLerpTime += Time.deltaTime;
            if (_currentLerpTime >= LerpTime) {
                _currentLerpTime = LerpTime;
                _isAnimating = false;
            }

            // The slide is linear over 0.2 s. At 0.1 s, perc is 0.5 and the image sits at y =
            // -0.08.
            float perc = _currentLerpTime / LerpTime;
            float toY = Mathf.Lerp(0, DeltaY, perc);

            _currentCoin.transform.localPosition = new Vector3(0, toY, 0);

            if (!_isAnimating) {
                // Animation is finished
                _currentLerpTime = 0;
                _currentCoin.SetActive(false);
                _currentCoin.transform.localPosition = new Vector3(0, 0, 0);

                // When the last coin slides out, Reset refills the column to twelve instead of
                // indexing Coins[-1].
                _currentCount--;
                if (_currentCount == 0) {
                    Reset();
                }
                else {
                    _currentCoin = Coins[_currentCount - 1];
                    _currentCoin.SetActive(true);
                }

                // Instantiate a flying coin
                var ob = Instantiate(CoinPrefab, new Vector2(transform.position.x, transform.position.y - 1.12f), Quaternion.identity);
            }
        }
    }
    public int GetCurrentCount() {
        return _currentCountPublic;
    }
    /// <summary>
    /// This returns true when the release leaves the column empty. Calling it again before the
    /// slide ends gives the same public count, because the count is derived from _currentCount,
    /// which hasn't dropped yet.
    /// </summary>
    public bool ReleaseCoin() {
        _currentCountPublic = _currentCount - 1;
        _currentLerpTime = 0;
        _isAnimating = true;
        // The top collider moves down at once, before the slide finishes.
        CoinColumnTop.transform.localPosition = new Vector3(0, GetCurrentTopPosition(_currentCountPublic), 0);
        return (_currentCountPublic == 0);
    }
    /// <summary>
    /// This puts the column back to twelve: every image is hidden and recentred, then only the full
    /// image is shown.
    /// </summary>
    public void Reset() {
        _isAnimating = false;
        _currentLerpTime = 0;
        foreach (var ob in Coins)
        {
            ob.SetActive(false);
            ob.transform.localPosition = new Vector3(0, 0, 0);
        }
        Coins[11].SetActive(true);
        _currentCount = 12;
        _currentCountPublic = 12;
        CoinColumnTop.transform.localPosition = new Vector3(0, TopPosition, 0);
        _currentCoin = Coins[_currentCount - 1];
    }
}
