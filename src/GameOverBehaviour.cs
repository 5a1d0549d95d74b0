/*
 * Shows the end-of-round panel. ShowGameOver fills in the mode, best score and current score,
 * hands the score to HighscoreManager, and shows an image for a new high score. When a post
 * succeeds, its callback sets the animation flags, and Update slides ScorePostedPanel up from y 70
 * to 160, holds it about a second, then slides it back down. Closing is refused for 30 frames
 * after showing; after that, Escape or a button calling CloseGameOver closes the panel and raises
 * GameOverClosed. SignInClicked authenticates and, once signed in, posts the stored score and mode
 * again.
 */
using GooglePlayGames;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameOverBehaviour : MonoBehaviour
{
    const float ScorePostPanelTop = 160f;
    const float ScorePostPanelBottom = 70f;

    public Text ScoreText;
    public Text HighText;
    public Text ModeText;
    public Text FailedText;
    public Image HighscoreImage;
    public GameObject ScorePanel;
    public GameObject HighPanel;
    public GameObject ScorePostedPanel;
    public GameObject SignInPanel;

    private Text _signInText;

    private bool _isOpen;
    /// <summary>
    /// Frames left during which CloseGameOver returns without closing; Update lowers it by one per
    /// frame.
    /// </summary>
    private int _closeDisabledCounter;

    private bool _isAnimatingScorePosted;
    private bool _isAnimatingScorePostedUp;
    /// <summary>
    /// Frames to hold the panel at the top; while this is above zero the slide is paused.
    /// </summary>
    private float _animateScorePostedWaitCounter;

    private int _score;
    private ModeType _modeType;

    public event EventHandler GameOverClosed;

    public bool IsOpen
    {
        get { return _isOpen; }
    }

    void Start()
    {
        _signInText = SignInPanel.GetComponentInChildren<Text>();
    }

    void Update()
    {
        if (_closeDisabledCounter > 0)
            _closeDisabledCounter--;

        if (_isOpen && Input.GetKeyDown(KeyCode.Escape))
            CloseGameOver();

        if (_animateScorePostedWaitCounter > 0)
        {
            _animateScorePostedWaitCounter--;
        }
        else if (_isAnimatingScorePosted)
        {
            // The panel moves 50 units per second at any frame rate, so the 90-unit climb from 70
            // to 160 takes about 1.8 s.
            float speed = Time.deltaTime * 50f;
            if (_isAnimatingScorePostedUp)
            {
                ScorePostedPanel.transform.localPosition += new Vector3(0, speed, 0);

                if (ScorePostedPanel.transform.localPosition.y >= ScorePostPanelTop)
                {
                    _isAnimatingScorePostedUp = false;
                    // The counter drops by one per frame, so 1/deltaTime frames is about one
                    // second, e.g. 60 frames at a deltaTime of 0.0167.
                    _animateScorePostedWaitCounter = 1f / Time.deltaTime;
                }
            }
            else
            {
                ScorePostedPanel.transform.localPosition -= new Vector3(0, speed, 0);

                if (ScorePostedPanel.transform.localPosition.y <= ScorePostPanelBottom)
                {
                    _isAnimatingScorePosted = false;
                }
            }
        }
    }

    public void ShowGameOver(int score, ModeType modeType)
    {
        // The sign-in prompt appears only for a player who is not signed in and has score posting
        // turned on.
        SignInPanel.gameObject.SetActive(!Social.localUser.authenticated && AppSettings.PostScores);

        _isOpen = true;
        // Blocks CloseGameOver for the next 30 frames, so an Escape press arriving right after the
        // panel opens does nothing.
        _closeDisabledCounter = 30;
        _animateScorePostedWaitCounter = 0;
        _isAnimatingScorePosted = false;
        // Puts the banner back at its bottom resting place and cancels any slide left over from an
        // earlier showing.
        ScorePostedPanel.transform.localPosition = new Vector3(0, ScorePostPanelBottom, 0);
        var isHighscore = false;
        _score = score;
        _modeType = modeType;

        // The return value marks a new high score; the callback may run later and starts the slide
        // only when posting succeeded.
        isHighscore = HighscoreManager.HandleScore(score, modeType, success =>
        {
            if (success)
            {
                _isAnimatingScorePostedUp = true;
                _isAnimatingScorePosted = true;
            }
        });

        gameObject.SetActive(true);

        ModeText.text = modeType.ToString();
        HighText.text = HighscoreManager.GetFormattedHighScore(modeType);
        ScoreText.text = score.ToString();

        ScorePanel.SetActive(true);
        HighPanel.SetActive(true);
        HighscoreImage.gameObject.SetActive(isHighscore);
    }

    public void SignInClicked()
    {
        if (!Social.localUser.authenticated)
        {
            _signInText.text = "Signing in...";
            PlayGamesPlatform.Activate();
            Action<bool> authCallback = (success) =>
            {
                SignInPanel.gameObject.SetActive(!Social.localUser.authenticated);
                _signInText.text = "Sign in to post scores";
                if (Social.localUser.authenticated)
                {
                    // Uses the score and mode saved by ShowGameOver; a score of zero is not posted
                    // again.
                    if (_score > 0)
                    {
                        HighscoreManager.HandleScore(_score, _modeType, scoreSuccess =>
                        {
                            if (scoreSuccess)
                            {
                                _isAnimatingScorePostedUp = true;
                                _isAnimatingScorePosted = true;
                            }
                        });
                    }
                }
            };
            Social.localUser.Authenticate(authCallback);
        }
    }

    public void CloseGameOver()
    {
        if (_closeDisabledCounter > 0)
            return;

        _isOpen = false;
        gameObject.SetActive(false);
        if (GameOverClosed != null)
            GameOverClosed(this, new System.EventArgs());
    }

    public void MainMenuClicked()
    {
        SceneManager.LoadScene("MainMenu");
    }
}
