/*
 * Turns taps on three named 2D colliders into click events. On press, a raycast at the pointer's
 * world position picks a button by its lower-cased object name, shows that button's pressed sprite
 * and remembers it. On release, the remembered button's sprite is hidden and its event is raised.
 * A click therefore fires on release wherever the pointer is, provided the press landed on a
 * button.
 */
using UnityEngine;

public class ButtonPanelBehaviour : MonoBehaviour
{
    /// <summary>
    /// Pressed-look objects, shown while the matching button is held and hidden on release.
    /// </summary>
    public GameObject RestartButtonOn;
    public GameObject BackButtonOn;
    public GameObject MenuButtonOn;
    private bool _isRestartButtonPressed;
    private bool _isBackButtonPressed;
    private bool _isMenuButtonPressed;

    // Public events
    public event System.EventHandler RestartClicked;
    public event System.EventHandler BackClicked;
    public event System.EventHandler MenuClicked;
    
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            // A zero direction makes the raycast a point test at the touch position; hit.collider
            // is null when nothing is there.
            var hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
            // All flags are cleared on every press, so at most one button is remembered even if an
            // earlier release was missed.
            _isRestartButtonPressed = false;
            _isBackButtonPressed = false;
            _isMenuButtonPressed = false;
            // The match is on the object name, compared in lower case, so renaming a button object
            // stops its detection.
            if (null != hit.collider && hit.collider.gameObject.name.ToLower() == "restartbutton")
            {
                this.RestartButtonOn.SetActive(true);
                _isRestartButtonPressed = true;
            }
            else if (null != hit.collider && hit.collider.gameObject.name.ToLower() == "backbutton")
            {
                this.BackButtonOn.SetActive(true);
                _isBackButtonPressed = true;
            }
            else if (null != hit.collider && hit.collider.gameObject.name.ToLower() == "menubutton")
            {
                this.MenuButtonOn.SetActive(true);
                _isMenuButtonPressed = true;
            }
        }
        else if (Input.GetMouseButtonUp(0))
        {
            // Each flag is checked separately, but the press branch sets at most one, so one
            // release raises at most one event.
            if (_isRestartButtonPressed)
            {
                // Swithch off sprites
                this.RestartButtonOn.SetActive(false);
                _isRestartButtonPressed = false;

                // Trigger clicked event
                if (null != this.RestartClicked)
                {
                    RestartClicked(this, new System.EventArgs());
                }
            }
            if (_isBackButtonPressed)
            {
                // Swithch off sprites
                this.BackButtonOn.SetActive(false);
                _isBackButtonPressed = false;

                // Trigger clicked event
                if (null != this.BackClicked)
                {
                    BackClicked(this, new System.EventArgs());
                }
            }
            if (_isMenuButtonPressed)
            {
                // Switch off sprites
                this.MenuButtonOn.SetActive(false);
                _isMenuButtonPressed = false;

                // Trigger clicked event
                if (null != this.MenuClicked)
                {
                    MenuClicked(this, new System.EventArgs());
                }
            }

        }
    }
}
