/*
 * Options dialog for score posting and sound. Open copies the stored AppSettings into the toggles
 * before showing the dialog, and each toggle's change handler writes its state straight back to
 * AppSettings, so there is no separate save step. Escape or the close button hides it.
 */
using UnityEngine;
using UnityEngine.UI;

public class OptionsDialogBehavior : MonoBehaviour
{

    public Toggle PostScoreToggle;
    public Toggle SoundToggle;

    private bool _isOpen;
    public bool IsOpen
    {
        get { return _isOpen; }
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (_isOpen && Input.GetKeyDown(KeyCode.Escape))
        {
            Close();
        }
    }

    public void Open()
    {
        PostScoreToggle.isOn = AppSettings.PostScores;
        SoundToggle.isOn = AppSettings.Sound;

        gameObject.SetActive(true);
        _isOpen = true;
    }

    public void Close()
    {
        gameObject.SetActive(false);
        _isOpen = false;
    }

    public void CloseClicked()
    {
        Close();
    }

    public void TogglePostScoreChanged()
    {
        AppSettings.PostScores = PostScoreToggle.isOn;
    }

    public void ToggleSoundChanged()
    {
        AppSettings.Sound = SoundToggle.isOn;
    }
}
