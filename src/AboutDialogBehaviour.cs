/*
 * Shows and hides the dialog's game object, keeping a flag in step with it so that Update closes
 * the dialog on Escape only while it is open. The button handlers either close the dialog or pass
 * a mail, web or privacy address to the platform's URL opener.
 */
using UnityEngine;

public class AboutDialogBehaviour : MonoBehaviour
{
    private bool _isOpen;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Escape is ignored until Open has set the flag, so a hidden dialog never reacts to it.
        if (_isOpen && Input.GetKeyDown(KeyCode.Escape))
        {
            this.Close();
        }
    }

    public void Open()
    {
        this.gameObject.SetActive(true);
        _isOpen = true;
    }

    public void Close()
    {
        this.gameObject.SetActive(false);
        _isOpen = false;
    }

    public bool IsOpen
    {
        get { return _isOpen; }
    }

    public void CloseClicked()
    {
        this.Close();
    }

    public void MailClicked()
    {
        // Only the subject is URL-escaped; the body is left empty.
        string subject = GameHelper.MyEscapeURL("Kronespill v.1.0.1 (Android)");
        string body = "";
        Application.OpenURL("mailto:apps@studio.example?subject=" + subject + "&body=" + body);
    }

    public void WebClicked()
    {
        Application.OpenURL("http://www.studio.example");
    }

    public void PrivacyClicked()
    {
        Application.OpenURL("http://studio.example/privacy/privacy_policy_kronespill.html");
    }
}
