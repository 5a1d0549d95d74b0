/*
 * Drives the main menu. Start shows either the sign-in button or the online button, depending on
 * sign-in state, replaces the persistent ad object, and may open the one-time message and the rate
 * prompt. While none of the about, rate or message dialogs reports open, Escape quits the app.
 * Button handlers load the mode selection scene, authenticate through PlayGamesPlatform before
 * showing the leaderboard, and open store, share and mail links built from Application.identifier.
 */
using GooglePlayGames;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MainMenuCanvas : MonoBehaviour
{
    public GameObject AboutDialog;
    public GameObject MessageDialog;
    public GameObject RateNagDialog;
    public Image StarburstImage;
    public Text DebugText;
    public GameObject SignInButton;
    public GameObject OnlineButton;
    public GameObject ShootingStarLeft;
    public GameObject ShootingStarRight;

    private AboutDialogBehaviour _aboutDialog;
    private MessageDialogBehaviour _messageDialog;
    private RateNagDialogBehaviour _rateNagDialog;
    private MenuShootingStarBehaviour _shootingStartLeft;
    private MenuShootingStarBehaviour _shootingStartRight;
    private AdBehaviour _adManager;

    void Start()
    {
        _aboutDialog = AboutDialog.GetComponent<AboutDialogBehaviour>();
        _rateNagDialog = RateNagDialog.GetComponent<RateNagDialogBehaviour>();
        _messageDialog = MessageDialog.GetComponent<MessageDialogBehaviour>();
        _shootingStartLeft = ShootingStarLeft.GetComponent<MenuShootingStarBehaviour>();

        DebugText.text = string.Empty;
        SignInButton.gameObject.SetActive(!Social.localUser.authenticated);
        OnlineButton.gameObject.SetActive(Social.localUser.authenticated);

        // The ad object is looked up by the name adGameObject, which MenuCanvasBehaviour also uses
        // to show the banner. An existing one has its banner removed and is destroyed before a
        // fresh one is made. Destroy takes effect at the end of the frame, so both objects briefly
        // share the name.
        var adMail = GameObject.Find("adGameObject");
        if (adMail == null)
        {
            adMail = new GameObject("adGameObject");
            adMail.AddComponent<AdBehaviour>();
            // DontDestroyOnLoad keeps the new object alive when other scenes load.
            DontDestroyOnLoad(adMail);
        }
        else
        {
            var adBehaviour = adMail.GetComponent<AdBehaviour>();
            adBehaviour.DestroyBanner();
            Destroy(adMail);
            adMail = new GameObject("adGameObject");
            adMail.AddComponent<AdBehaviour>();
            DontDestroyOnLoad(adMail);
        }

        MessageNag();
        RateNag();
    }

    private void MessageNag()
    {
        if (AppSettings.ShowMessage12)
        {
            // The flag is cleared before opening, so the message shows on a single menu start.
            AppSettings.ShowMessage12 = false;
            _messageDialog.Open();
        }
    }

    private void RateNag()
    {
        if (AppSettings.HasRated)
            return;

        // Counts main menu starts until the player rates; the new count is stored before it is
        // checked.
        var rateNagCounter = AppSettings.RateNagCounter;      
        rateNagCounter++;

        AppSettings.RateNagCounter = rateNagCounter;

        // The prompt opens only on the 14th, 28th, 56th and 112th start, e.g. a stored 13 becomes
        // 14 and opens it, while 15 does not.
        if (rateNagCounter == 14 || rateNagCounter == 28 || rateNagCounter == 56 || rateNagCounter == 112)
        {
            _rateNagDialog.Open();
        }
    }

    private bool IsDialogOpen()
    {
        return _aboutDialog.IsOpen || _rateNagDialog.IsOpen || _messageDialog.IsOpen;
    }

    void Update()
    {
        // While a dialog is open, Escape is left to that dialog, which closes itself, instead of
        // quitting the app.
        if (!IsDialogOpen() && Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();
        }
    }

    public void PlayClicked()
    {
        SceneManager.LoadScene("SelectMode");
    }

    public void ScoresClicked()
    {
        if (!Social.localUser.authenticated)
        {
            PlayGamesPlatform.Activate();
            Action<bool> authCallback = (success) =>
            {
                // The leaderboard is requested whatever the sign-in result, and the buttons then
                // follow the actual sign-in state.
                Social.ShowLeaderboardUI();
                SignInButton.gameObject.SetActive(!Social.localUser.authenticated);
                OnlineButton.gameObject.SetActive(Social.localUser.authenticated);
            };
            Social.localUser.Authenticate(authCallback);
        }
        else
        {
            Social.ShowLeaderboardUI();
        }
    }

    public void SignInClicked()
    {
        try
        {
            if (!Social.localUser.authenticated)
            {
                PlayGamesPlatform.Activate();
                Action<bool> authCallback = (success) =>
                {
                    // Here the callback's success flag decides which button is visible.
                    SignInButton.gameObject.SetActive(!success);
                    OnlineButton.gameObject.SetActive(success);
                };
                Social.localUser.Authenticate(authCallback);
            }
        }
        catch (Exception ex)
        {
            // An exception from activation or authentication is shown in DebugText instead of
            // propagating.
            DebugText.text = ex.Message;
        }
    }

    public void AboutClicked()
    {
        _aboutDialog.Open();
    }

    public void WebClicked()
    {
        Application.OpenURL("http://www.coingames.example");
    }

    public void RateClicked()
    {
        // Marks the player as having rated, which stops RateNag from counting and prompting.
        AppSettings.HasRated = true;
        Application.OpenURL("http://play.google.com/store/apps/details?id=" + Application.identifier);
    }

    public void ShareFacebookClicked()
    {
        // The store link is percent-encoded inside the share URL, with the app identifier appended
        // as is.
        Application.OpenURL("http://www.facebook.com/sharer.php?u=https%3A%2F%2Fplay.google.com%2Fstore%2Fapps%2Fdetails%3Fid%3D" + Application.identifier);
    }

    public void ShareTwitterClicked()
    {
        Application.OpenURL("https://twitter.com/intent/tweet?url=https%3A%2F%2Fplay.google.com%2Fstore%2Fapps%2Fdetails%3Fid%3D" + Application.identifier);
    }

    public void ShareMailClicked()
    {
        // Subject and body are escaped with GameHelper.MyEscapeURL before they are placed in the
        // mailto query.
        var emailSubject = GameHelper.MyEscapeURL("Kronespill for Android");
        var emailBody = GameHelper.MyEscapeURL("https://play.google.com/store/apps/details?id=" + Application.identifier);
        Application.OpenURL("mailto:?subject=" + emailSubject + "&body=" + emailBody);
    }
}
