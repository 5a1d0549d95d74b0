/*
 * Acts as a press-and-hold power meter. A mouse press over an object named "redbutton" (in any
 * case) lights the button and shrinks ForceTop's height from 1 to 0 over 1.05 s. Releasing raises
 * UseTheForce with a force of 1 minus the remaining height, then restores the scale. SetDisabled
 * only blocks new presses; a press already held still fires on release.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ForceBehaviour : MonoBehaviour {
    public event EventHandler<ForceEventArgs> UseTheForce;

    public GameObject ForceTop;
    public GameObject RedButtonOn;

    private bool _isButtonPressed;
    private float _currentLerpTime;
    private bool _isDisabled;

    // Use this for initialization
    void Start () {
	}

    public void SetDisabled(bool isDisabled) {
        _isDisabled = isDisabled;
    }

    // Update is called once per frame
    void Update () {
	    // When disabled, a press falls through to the release branch. That branch only acts if a
	    // press was already held.
	    if (Input.GetMouseButtonDown(0) && !_isDisabled) {
            // Check if hitting red button
            if (!_isButtonPressed) {
                // A zero-direction ray picks the collider under the pointer's world position.
                RaycastHit2D hit = Physics2D.Raycast((Vector2)Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
                if (hit.collider != null) {
                    if (hit.collider.gameObject.name.ToLower() == "redbutton") {
                        RedButtonOn.SetActive(true);
                        _isButtonPressed = true;
                        _currentLerpTime = 0;
                    }
                }
            }
        }
        else if (Input.GetMouseButtonUp(0) && _isButtonPressed) {
            // Held for 0.525 s, the height is 0.5, so the force is 0.5. Held for 1.05 s or longer,
            // Lerp clamps the height to 0, so the force is 1.
            float force = 1 - ForceTop.transform.localScale.y;

            // Button is released
            RedButtonOn.SetActive(false);

            ForceTop.transform.localScale = new Vector3(1, 1, 1);
            _currentLerpTime = 0;
            _isButtonPressed = false;

            // We release the coin with this force
            if (UseTheForce != null) {
                UseTheForce(this, new ForceEventArgs() { Force = force });
            }
        }

        // Animate
        if (_isButtonPressed) {
            _currentLerpTime += Time.deltaTime;

            // Mathf.Lerp clamps perc to 0..1, so the bar stops at zero height however long it is
            // held.
            float perc = _currentLerpTime / 1.05f;
            float toY = Mathf.Lerp(1, 0, perc);

            ForceTop.transform.localScale = new Vector3(1, toY, 1);
        }
    }
}
