/*
 * Rate prompt opened by the main menu's start counter. Yes sets HasRated, which stops further
 * prompts, and opens the app's store page before closing. No and Escape only close the dialog.
 */
using UnityEngine;

public class RateNagDialogBehaviour : MonoBehaviour
{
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
        gameObject.SetActive(true);
        _isOpen = true;
    }

    public void Close()
    {
        gameObject.SetActive(false);
        _isOpen = false;
    }

    public void NoClicked()
    {
        Close();
    }

    public void YesClicked()
    {
        // Set before leaving the app, so a prompt answered with Yes does not return.
        AppSettings.HasRated = true;
        Application.OpenURL("http://play.google.com/store/apps/details?id=" + Application.identifier);
        Close();
    }
}
