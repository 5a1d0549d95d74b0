/*
 * Plays a short wobble on click. Animate swaps Image for ClickedImage, and Update moves
 * ClickedImage through three eased steps: right 25 units with a 4-degree tilt, across to 25 left
 * tilting to -4, and back to the start upright, about 0.4 s in all. Reset then restores the
 * original image and AnimationFinished is raised. Animate is ignored while a wobble is running.
 */
using System;
using UnityEngine;

public class MenuSignAnimationBehaviour : MonoBehaviour
{
    public GameObject Image;
    public GameObject ClickedImage;

    bool _isAnimating;
    private float _currentLerpTime;
    private float _lerpTime;
    private float _startPosX;
    private float _endPosX;
    private float _startRotation;
    private float _endRotation;
    private int _animationsStep;
    private float _originalPosX;

    public event EventHandler AnimationFinished;

    // Use this for initialization
    void Start()
    {
        // The home x is read once at Start; every step and Reset are measured from it.
        _originalPosX = ClickedImage.transform.localPosition.x;
        _currentLerpTime = 0f;
        _isAnimating = false;
        _animationsStep = 1;
    }

    // Update is called once per frame
    void Update()
    {
        if (_isAnimating)
        {
            _currentLerpTime += Time.deltaTime;
            var t = _currentLerpTime / _lerpTime;
            // Smoothstep easing: t 0.5 stays 0.5 and t 0.25 becomes 0.156, so motion eases in and
            // out.
            t = t * t * (3f - 2f * t);

            // Mathf.Lerp clamps t to 0..1, so an overshoot on a step's last frame lands exactly on
            // its end values.
            float newPosX = Mathf.Lerp(_startPosX, _endPosX, t);
            float newRot = Mathf.Lerp(_startRotation, _endRotation, t);

            ClickedImage.transform.localPosition = new Vector3(newPosX, ClickedImage.transform.localPosition.y, ClickedImage.transform.localPosition.z);
            ClickedImage.transform.localEulerAngles = new Vector3(0, 0, newRot);

            // Each finished step chains the next one from the previous end position and restarts
            // the step clock.
            if (_currentLerpTime > _lerpTime)
            {
                if (_animationsStep == 1)
                {
                    _lerpTime = 0.2f;
                    _animationsStep++;
                    _startPosX = _endPosX;
                    _endPosX = _originalPosX - 25f;
                    _startRotation = 4f;
                    _endRotation = -4f;
                    _currentLerpTime = 0f;
                }
                else if (_animationsStep == 2)
                {
                    _lerpTime = 0.1f;
                    _animationsStep++;
                    _startPosX = _endPosX;
                    _endPosX = _originalPosX;
                    _startRotation = -4f;
                    _endRotation = 0f;
                    _currentLerpTime = 0f;
                }
                else
                {
                    // Reset runs before the event, so listeners see the original image and a
                    // stopped animation.
                    _isAnimating = false;
                    Reset();
                    if (AnimationFinished != null)
                        AnimationFinished(this, new System.EventArgs());
                }
            }
        }
    }

    public void Animate()
    {
        if (_isAnimating)
            return;

        _startRotation = 0f;
        _endRotation = 4f;
        _startPosX = _originalPosX;
        _endPosX = _startPosX + 25f;

        _lerpTime = 0.1f;
        _currentLerpTime = 0f;
        _isAnimating = true;
        ClickedImage.SetActive(true);
        Image.SetActive(false);
    }

    private void Reset()
    {
        ClickedImage.transform.localPosition = new Vector3(_originalPosX, ClickedImage.transform.localPosition.y, ClickedImage.transform.localPosition.z);
        ClickedImage.transform.localEulerAngles = new Vector3(0, 0, 0);
        ClickedImage.SetActive(false);
        Image.SetActive(true);

        _currentLerpTime = 0f;
        _isAnimating = false;
        _animationsStep = 1;
    }

    public bool GetIsAnimating()
    {
        return _isAnimating;
    }
}
