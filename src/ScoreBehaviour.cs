/*
 * Keeps a running point count shown in a text and its shadow. It also animates a Pluss label that
 * slides 80 units down while fading out over 0.4 s, then hides and returns to its start. AddScore
 * adds one point per call, and Reset sets the count to zero.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreBehaviour : MonoBehaviour
{
    /// <summary>
    /// Static, so every instance shares the 0.4 s fade length.
    /// </summary>
    private static float _lerpTime = 0.4f;
    public Text Text;
    public Text TextShadow;
    public Text Pluss;

    private int _score;

    private bool _isAnimating;
    private float _currentLerpTime;
    private Vector3 _endPosition;
    private Vector3 _startPosition;

    void Start()
    {
        if (Pluss != null)
        {
            Pluss.gameObject.SetActive(false);
            // The start and end of the slide are captured once from the label's position in the
            // scene.
            _startPosition = new Vector3(Pluss.gameObject.transform.localPosition.x, Pluss.gameObject.transform.localPosition.y, Pluss.gameObject.transform.localPosition.z);
            _endPosition = new Vector3(_startPosition.x, _startPosition.y - 80f, _startPosition.z);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (_isAnimating)
        {
            _currentLerpTime += Time.deltaTime;
            if (_currentLerpTime > _lerpTime)
            {
                _isAnimating = false;
                _currentLerpTime = 0f;
                Pluss.transform.localPosition = new Vector3(_startPosition.x, _startPosition.y, _startPosition.z);
                Pluss.gameObject.SetActive(false);
                Pluss.color = new Color(Pluss.color.r, Pluss.color.g, Pluss.color.b, 1.0f);
                return;
            }

            // Halfway, at 0.2 s, alpha is 0.5 and the label sits 40 units below its start.
            float t = _currentLerpTime / _lerpTime;
            float newValue = Mathf.Lerp(1f, 0f, t);
            Vector3 pos = Vector3.Lerp(_startPosition, _endPosition, t);
            Pluss.transform.localPosition = pos;
            Pluss.color = new Color(Pluss.color.r, Pluss.color.g, Pluss.color.b, newValue);
        }
    }

    private void SetScoreUI()
    {
        Text.text = _score.ToString();
        TextShadow.text = _score.ToString();
    }
    
    public void AddScore()
    {
        _score++;
        SetScoreUI();
    }

    public int GetScore()
    {
        return _score;
    }

    public void Reset()
    {
        _score = 0;
        SetScoreUI();
    }

    public void AnimatePluss(int plussScore)
    {
        // Restarting mid-slide makes the label jump back, since position and alpha are recomputed
        // from zero time.
        _currentLerpTime = 0f;
        _isAnimating = true;
        Pluss.gameObject.SetActive(true);
    }
}
