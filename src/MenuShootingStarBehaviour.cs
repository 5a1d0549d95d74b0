/*
 * Animates a decorative star. After a random wait of 240 to 899 frames, it flies from a random
 * height, at its original x, 1000 units sideways and 500 units down. It fades in over the first
 * half of the flight and out over the second, then snaps back and waits again. IsRightSide flips
 * the direction and chooses whether the seed comes from the current second or millisecond.
 */
using UnityEngine;
using UnityEngine.UI;

using System;
public class MenuShootingStarBehaviour : MonoBehaviour
{
    public bool IsRightSide;

    private bool _isAnimating;
    private Image _starRenderer;
    private float _currentLerpTime;
    private float _lerpTime = 1.5f;
    private float _lerpTimeHalf;
    private Vector3 _startPosition;
    private Vector3 _endPosition;
    private Vector3 _originalPosition;
    private System.Random _random;

    public int _waitCounter;
    public float y;

    // Use this for initialization
    void Start()
    {
        _starRenderer = GetComponent<Image>();
        _originalPosition = gameObject.transform.localPosition;
        var dt = DateTime.Now;
        _random = new System.Random(IsRightSide ? dt.Second : dt.Millisecond);
        _startPosition = _originalPosition;
        _waitCounter = _random.Next(240, 900);
    }

    // Update is called once per frame
    void Update()
    {
        if (_isAnimating)
        {

            _currentLerpTime += Time.deltaTime;
            // Once the flight time has passed, the star returns to its original position and the
            // wait countdown resumes.
            if (_currentLerpTime > _lerpTime)
            {
                Reset();
                return;
            }

            gameObject.transform.localPosition = Vector3.Lerp(_startPosition, _endPosition, _currentLerpTime / _lerpTime);
            if (_currentLerpTime > _lerpTimeHalf)
            {
                // In the second half, alpha falls from 1 to 0; e.g. on a 2 s flight at 1.5 s, (1.5
                // - 1) / 1 gives alpha 0.5.
                _starRenderer.color = new Color(_starRenderer.color.r, _starRenderer.color.g, _starRenderer.color.b, Mathf.Lerp(1f, 0f, (_currentLerpTime - _lerpTimeHalf) / _lerpTimeHalf));
            }
            else
            {
                _starRenderer.color = new Color(_starRenderer.color.r, _starRenderer.color.g, _starRenderer.color.b, Mathf.Lerp(0f, 1f, _currentLerpTime / _lerpTimeHalf));
            }
        }
        else
        {
            _waitCounter--;
            if (_waitCounter == 0)
            {
                _waitCounter = _random.Next(240, 900);
                // Flight time is 1.5 to 2.4 seconds in steps of 0.1, since Next excludes the upper
                // bound of 25.
                _lerpTime = _random.Next(15, 25) / 10f;
                // The start height is anywhere from -280 to 599 local units.
                _startPosition = new Vector3(_originalPosition.x, _random.Next(-280, 600), _originalPosition.z);
                y = _startPosition.y;
                _isAnimating = true;
                Animate();
            }
        }
    }

    public void Animate()
    {
        // Must run after _lerpTime is chosen, because both fade halves depend on it.
        _lerpTimeHalf = _lerpTime / 2f;
        var startPosX = IsRightSide ? -1000f : 1000f;

        _endPosition = new Vector3(_startPosition.x + startPosX, _startPosition.y - 500, 0);

        _currentLerpTime = 0f;
        _isAnimating = true;
    }

    private void Reset()
    {
        _isAnimating = false;
        gameObject.transform.localPosition = _originalPosition;
    }
}
