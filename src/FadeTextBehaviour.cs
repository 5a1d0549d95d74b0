/*
 * Plays a one-shot effect on a Text element. Animate shows the text, and then each frame moves it
 * down and fades it. Once it has travelled more than 250 units, it is hidden, moved back to where
 * it was at Start and given full opacity again, ready for the next Animate.
 */
using UnityEngine;
using UnityEngine.UI;

public class FadeTextBehaviour : MonoBehaviour {
    public Text TheText;

    private Vector3 _originalPosition;
    private bool _isAnimating;
    private float _animateDistance;

    // Use this for initialization
    void Start () {
        // The position is copied once here and used as the reset point after each run.
        _originalPosition = new Vector3(TheText.gameObject.transform.position.x, TheText.gameObject.transform.position.y, TheText.gameObject.transform.position.z);
    }
	
	// Update is called once per frame
	void Update () {
        if (_isAnimating) {
            // The text falls at 200 units per second, so 250 units takes about 1.25 s. Alpha drops
            // by 0.8 per second, so starting from 1 it also reaches 0 after about 1.25 s.
            float distance = Time.deltaTime * 200;
            TheText.gameObject.transform.position -= new Vector3(0, distance, 0);
            _animateDistance += distance;

            float opacity = TheText.color.a;
            opacity -= Time.deltaTime * 0.8f;
            if (opacity < 0) {
                opacity = 0;
            }
            TheText.color = new Color(TheText.color.r, TheText.color.g, TheText.color.b, opacity);

            if (_animateDistance > 250) {
                _isAnimating = false;
                TheText.gameObject.transform.position = new Vector3(_originalPosition.x, _originalPosition.y, _originalPosition.z);
                TheText.color = new Color(TheText.color.r, TheText.color.g, TheText.color.b, 1);
                TheText.gameObject.SetActive(false);
            }
        }
	}
    public void Animate() {
        _isAnimating = true;
        // The distance is cleared so a repeated call runs the full length again.
        _animateDistance = 0;
        TheText.gameObject.SetActive(true);
    }
}
