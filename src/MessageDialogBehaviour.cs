/*
 * Message dialog whose open state mirrors its active flag: Open and Close set both, and Escape or
 * OK closes it. MainMenuCanvas reads IsOpen so that Escape does not quit while the dialog is
 * shown.
 */
using UnityEngine;

public class MessageDialogBehaviour : MonoBehaviour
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

    public void OkClicked()
    {
        Close();
    }
}
