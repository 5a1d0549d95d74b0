/*
 * Runs a round of the coin board. Start sizes the camera, places the score panels and hooks up
 * events from the panels, slots, pins, sensors and the force button. Releasing the force button
 * shoots the waiting coin, takes one coin off the balance and schedules a new coin 0.5 s later.
 * Slot hits either release coins from the fourteen columns and add score, or send a coin back
 * along a return lane. When the balance or the time runs out, _isFinishing waits 3 s and then
 * shows game over; restart or closing the dialog calls Reset. Bonus mode adds slot diodes that
 * award extra coins and score.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameBehaviour : MonoBehaviour, ISoundPlayer {
    private ModeType ModeType;

    public GameObject CoinGameBack;
    public GameObject CoinPrefab;
    public GameObject[] Slots;
    public GameObject[] BonusSlots;
    public GameObject[] Pins;
    public GameObject[] CoinColumns;
    public GameObject CoinColumnReturnLeft;
    public GameObject CoinColumnReturnRight;
    public GameObject BottomSensor;
    public GameObject Force;
    public GameObject Front;
    public GameObject FrontBonus;
    public GameObject[] MissSensors;

    public GameObject ButtonPanel;
    public GameObject ScorePanel;
    public GameObject TimeCoinsPanel;
    public GameObject GameOverDialog;

    public GameObject Tutorial;

    public AudioClip BonusSound;
    public AudioClip ClickSound;
    public AudioClip CoinSound;
    public AudioClip CoinDelayedSound;
    public AudioClip FinishedSound;
    public AudioClip TapSound;
    public AudioClip PlingSound;

    private AdBehaviour _adBehaviour;
    private AudioSource _audioSource;

    private float _nextNewTimer;
    private CoinBehaviour _currentCoin;
    private ForceBehaviour _force;
    private BottomSensorBehaviour _bottomSensor;
    private CoinColumnBehaviour[] _coinColumns;
    private CoinColumnReturnBehaviour _coinColumnReturnLeft;
    private CoinColumnReturnBehaviour _coinColumnReturnRight;
    private SlotDiodesBehaviour[] _slotDiodes;

    private ScorePanelBehaviour _scorePanel;
    private TimeCoinsPanelBehaviour _timeCoinsPanel;
    private GameOverBehaviour _gameOver;

    private bool _isFinishing;
    private float _currentFinishingTime;
    /// <summary>
    /// This marks the time of the last restart; slot hits within 1200 ms of it are ignored.
    /// </summary>
    private DateTime _restartTime;

    // Use this for initialization
    void Start () {
        Application.targetFrameRate = 60;
        _restartTime = DateTime.Now;

        ModeType = GameHelper.SelectedModeType;

        // The board is kept 4.8 world units wide: the height is width divided by aspect, and
        // orthographic size is half the height. At 1080×1920 (aspect 0.5625), the size comes to
        // about 4.27. A wider 0.75 screen would give 3.2, which is raised to 4.
        float targetHeight = 4.8f;
        float aspect = (float)Screen.width / Screen.height;
        float camH = targetHeight / aspect;
        float camSize = camH / 2;

        if (camSize < 4) {
            camSize = 4;
        }
        gameObject.GetComponent<Camera>().orthographicSize = camSize;

        // Check if bonus
        if (ModeType == ModeType.Bonus) {
            // Disable normal front
            Front.SetActive(false);
            FrontBonus.SetActive(true);
        }
        else {
            Front.SetActive(true);
            FrontBonus.SetActive(false);
        }

        // The ad object is optional; without it, every ad call in this class is skipped.
        var ob = GameObject.Find("adGameObject");
        if (ob != null) {
            _adBehaviour = ob.GetComponent<AdBehaviour>();
            _adBehaviour.HideBanner();
        }

        // Init panels
        // Just to handle narrow aspect ratios....
        float panelLeftDelta = 0f;
        float panelRightDelta = 0f;

        // On screens wider than 0.7 aspect, the two panels are moved slightly toward the centre.
        if (aspect > 0.7f) {
            panelLeftDelta = 0.03f;
            panelRightDelta = 0.01f;
        }
        var panel = ScorePanel.GetComponent<RectTransform>();
        // The panels are anchored to world points above the board and converted to screen pixels
        // for the UI.
        var position = new Vector2(CoinGameBack.transform.position.x - 1.84f + panelLeftDelta, CoinGameBack.transform.position.y + 2.4f);
        var screenP = RectTransformUtility.WorldToScreenPoint(Camera.main, position);
        panel.position = new Vector3(screenP.x, screenP.y, 0);

        panel = TimeCoinsPanel.GetComponent<RectTransform>();
        position = new Vector2(CoinGameBack.transform.position.x + 1.91f - panelRightDelta, CoinGameBack.transform.position.y + 2.4f); 
        screenP = RectTransformUtility.WorldToScreenPoint(Camera.main, position);
        panel.position = new Vector3(screenP.x, screenP.y, 0);

        _scorePanel = ScorePanel.GetComponent<ScorePanelBehaviour>();
        _timeCoinsPanel = TimeCoinsPanel.GetComponent<TimeCoinsPanelBehaviour>();
        _gameOver = GameOverDialog.GetComponent<GameOverBehaviour>();
        _timeCoinsPanel.TimeFinished += _timeCoinsPanel_TimeFinished;

        ButtonPanel.GetComponent<ButtonPanelBehaviour>().RestartClicked += ButtonPanel_RestartClicked;
        ButtonPanel.GetComponent<ButtonPanelBehaviour>().BackClicked += ButtonPanel_BackClicked;
        ButtonPanel.GetComponent<ButtonPanelBehaviour>().MenuClicked += ButtonPanel_MenuClicked;



        NewCoin();

        // Hook up slots
        foreach (var slot in Slots) {
            slot.GetComponent<SlotSensorBehaviour>().SlotHit += SlotSensorBehaviour_SlotHit;
        }

        // Init pins
        foreach (var pin in Pins) {
            pin.GetComponent<PinBehaviour>().Initialize(this);
        }

        // Init columns
        int c = 0;
        // There are fourteen slots: indices 0–6 are the left group and 7–13 the right group, as
        // GetNextLeft/RightCoinColumnToRelease expect.
        _coinColumns = new CoinColumnBehaviour[14];
        foreach (var cc in CoinColumns) {
            _coinColumns[c] = cc.GetComponent<CoinColumnBehaviour>();
            c++;
        }
        _coinColumnReturnLeft = CoinColumnReturnLeft.GetComponent<CoinColumnReturnBehaviour>();
        _coinColumnReturnRight = CoinColumnReturnRight.GetComponent<CoinColumnReturnBehaviour>();

        // Init Bonus slot Diodes
        c = 0;
        // There are five diodes. ResetOtherDiodes and the random pick in
        // SlotSensorBehaviour_SlotHit both assume all five are filled.
        _slotDiodes = new SlotDiodesBehaviour[5];
        foreach (var cc in BonusSlots) {
            _slotDiodes[c] = cc.GetComponent<SlotDiodesBehaviour>();
            c++;
        }

        // Init miss sensors
        foreach (var cc in MissSensors) {
            cc.GetComponent<MissSensorBehaviour>().CoinMissed += GameBehaviour_CoinMissed;
        }

        BottomSensor.GetComponent<BottomSensorBehaviour>().Initialize(this);

        _audioSource = GetComponent<AudioSource>();
        _audioSource.mute = !AppSettings.Sound;

        _force = Force.GetComponent<ForceBehaviour>();
        _force.UseTheForce += _force_UseTheForce;

        _gameOver.GameOverClosed += _gameOver_GameOverClosed;

        ResetCoinTime();

        // Just run tutorial at first launch
        if (AppSettings.ShowTutorial) {
            Tutorial.GetComponent<TutorialBehaviour>().Open(false);
            AppSettings.ShowTutorial = false;
        }
        else if (AppSettings.ShowBonusTutorial && ModeType == global::ModeType.Bonus) {
            Tutorial.GetComponent<TutorialBehaviour>().Open(true);
            AppSettings.ShowBonusTutorial = false;
        }
    }
    /// <summary>
    /// In bonus mode, any miss clears the white and green progress on every diode.
    /// </summary>
    private void GameBehaviour_CoinMissed(object sender, EventArgs e) {
        if (ModeType == ModeType.Bonus) {
            foreach (var diode in _slotDiodes) {
                diode.Reset();
            }
        }
    }
    private void _timeCoinsPanel_TimeFinished(object sender, EventArgs e) {
        _isFinishing = true;
        _force.SetDisabled(true);
    }
    private void ResetCoinTime() {
        // The enum's default value and Bonus start with 50 coins; every other mode gets 60.
        if (ModeType == default(ModeType) || ModeType == ModeType.Bonus) {
            _timeCoinsPanel.SetCount(50);
        }
        else {
            // Extra coins for the gun
            _timeCoinsPanel.SetCount(60);
        }
    }
    private void _force_UseTheForce(object sender, ForceEventArgs e) {
        // The press is ignored while no coin is waiting or the balance is finished.
        if (_currentCoin != null && !_timeCoinsPanel.IsFinished()) {
            var fired = _currentCoin.ShootCoin(e.Force);
            if (fired) {
                // In Time mode, the timer starts with the first coin that is actually fired.
                if (ModeType == ModeType.Time && !_timeCoinsPanel.IsTimeRunning()) {
                    _timeCoinsPanel.StartTimer();
                }

                // Remove a coing from balance
                var finished = _timeCoinsPanel.UseCoin();
                // A false result from UseCoin starts the finishing wait and disables the button.
                if (!finished) {
                    _isFinishing = true;
                    _force.SetDisabled(true);
                }

                _audioSource.PlayOneShot(TapSound, 0.9f);

                // Update counts this down and spawns the next coin at zero.
                _nextNewTimer = 0.5f;
            }
        }
    }

    /// <summary>
    /// A positive Value is a scoring slot; zero or less is a return lane.
    /// </summary>
    private void SlotSensorBehaviour_SlotHit(object sender, SlotHitEventArgs e) {
        // Check if "is returning"
        if (e.Value > 0) {
            // Check "restart delta" to avoid bug when tapping ok in dialog or pressing esc
            if ((DateTime.Now - _restartTime).TotalMilliseconds < 1200) {
                return;
            }

            // Handle double multiplier
            if (e.Value == 7) {
                // Each lookup reads public counts, which ReleaseCoin lowers at once, so repeated
                // calls spread out. For example, if all left columns hold 12, the first call takes
                // column 7 and the second takes column 6, since 7 now reports 11. A Value of 7
                // releases four coins, two per side.
                _coinColumns[GetNextLeftCoinColumnToRelease() - 1].ReleaseCoin();
                _coinColumns[GetNextLeftCoinColumnToRelease() - 1].ReleaseCoin();
                _coinColumns[GetNextRightCoinColumnToRelease() - 1].ReleaseCoin();
                _coinColumns[GetNextRightCoinColumnToRelease() - 1].ReleaseCoin();
            }

            // Handle tripple multiplier
            if (e.Value == 3) {
                // Skip the return and get coins!
                _coinColumns[GetNextLeftCoinColumnToRelease() - 1].ReleaseCoin();
                // A Value of 3 releases one coin per side plus one more on a randomly chosen side.
                _coinColumns[GetNextRightCoinColumnToRelease() - 1].ReleaseCoin();
                var r = UnityEngine.Random.value;
                if(r > 0.5) {
                    _coinColumns[GetNextLeftCoinColumnToRelease() - 1].ReleaseCoin();
                }
                else {
                    _coinColumns[GetNextRightCoinColumnToRelease() - 1].ReleaseCoin();
                }
            }

            // A Value of 2 releases one coin per side. The slot's Value is also added to the score
            // at the end of this branch, whatever the multiplier.
            if (e.Value == 2) {
                // Skip the return and get coins!
                _coinColumns[GetNextLeftCoinColumnToRelease() - 1].ReleaseCoin();
                _coinColumns[GetNextRightCoinColumnToRelease() - 1].ReleaseCoin();
            }



            // Bonus handling: the hit slot gains a white light, up to three, while every other
            // diode is cleared.
            if (ModeType == ModeType.Bonus) {
                int slotDiodeIndex = 0;
                var diode = GetSlotDiodesForType(e.SlotType, out slotDiodeIndex);

                // reset all other diodes
                ResetOtherDiodes(slotDiodeIndex);

                // add white
                if (diode.GetWhiteCount() < 3) {
                    diode.AddWhite();
                }

                // The third white pays 3 extra coins and cancels a running finishing wait, so the
                // round goes on.
                if (diode.GetWhiteCount() == 3) {
                    // add 3 coins!
                    _timeCoinsPanel.AddCoins(3);

                    PlayBonus();

                    // Un-finish if needed
                    if (_isFinishing) {
                        _isFinishing = false;
                        _currentFinishingTime = 0;
                        _force.SetDisabled(false);
                    }

                    // Turn on green bonus in another slot
                    bool foundNew = false;
                    int rndIndex = 0;
                    // Random.Range with integers excludes 5, so this redraws until it gets an
                    // index from 0 to 4 that is not the hit slot.
                    while (!foundNew) {
                        // The loop ends once it draws an index other than the hit slot.
                        rndIndex = UnityEngine.Random.Range(0, 5);
                        if (rndIndex != slotDiodeIndex) {
                            foundNew = true;
                        }
                    }
                    _slotDiodes[rndIndex].SetGreen();
                }

                // Check if green, then all white is green!
                if (diode.GetIsGreen()) {
                    _scorePanel.AddScore(10);

                    PlayBonus();

                    diode.SetGreenHit();
                    diode.Reset();
                }
            }

            // Handle score
            _scorePanel.AddScore(e.Value);
        }
        else {
            // Return lanes respawn a coin at x = ±2.4, just below the top of the board.
            if (e.IsLeftReturn) {
                var ob = Instantiate(CoinPrefab, new Vector2(-2.4f, CoinGameBack.transform.position.y - 0.52f), Quaternion.identity);
            }
            else if (e.IsRightReturn) {
                var ob = Instantiate(CoinPrefab, new Vector2(2.4f, CoinGameBack.transform.position.y - 0.52f), Quaternion.identity);
            }
            // A full return lane pays 4 and starts emptying that side's return column.
            if(e.IsLeftReturnFull) {
                _scorePanel.AddScore(4);
                _coinColumnReturnLeft.ReleaseCoins();
            }
            else if (e.IsRightReturnFull) {
                _scorePanel.AddScore(4);
                _coinColumnReturnRight.ReleaseCoins();
            }

        }
    }

    private void ResetOtherDiodes(int notThisIndex) {
        for (int i = 0; i <= 4; i++) {
            if (i != notThisIndex) {
                _slotDiodes[i].Reset();
            }
        }
    }

    /// <summary>
    /// This scans columns 7 down to 1 with a strict comparison, so on a tie the higher-numbered
    /// column wins. If every column reports zero, the default of 7 is returned.
    /// </summary>
    private int GetNextLeftCoinColumnToRelease() {
        int foundIndex = 7;
        int highestCount = 0;
        for (int i = 7; i > 0; i--) {
            var cc = _coinColumns[i - 1];            
            var count = cc.GetCurrentCount();
            if (count > highestCount) {
                foundIndex = i;
                highestCount = count;
            }
        }
        return foundIndex;
    }
    private int GetNextRightCoinColumnToRelease() {
        int foundIndex = 8;
        int highestCount = 0;
        // This scans columns 8 to 14, so on a tie the lowest-numbered column wins. If every column
        // reports zero, the default of 8 is returned.
        for (int i = 8; i < 15; i++) {
            var cc = _coinColumns[i - 1];
            var count = cc.GetCurrentCount();
            if (count > highestCount) {
                foundIndex = i;
                highestCount = count;
            }
        }
        return foundIndex;
    }

    /// <summary>
    /// index is the position of the matching diode in _slotDiodes. With no match, it ends at the
    /// array length and null is returned.
    /// </summary>
    private SlotDiodesBehaviour GetSlotDiodesForType(SlotType slotType, out int index) {
        index = 0;
        foreach (var dd in _slotDiodes) {
            if (dd.SlotType == slotType) {
                return dd;
            }
            index++;
        }
        return null;
    }

    private void NewCoin() {
        // The waiting coin always spawns at the same point, relative to the board.
        var ob = Instantiate(CoinPrefab, new Vector2(2.225f, CoinGameBack.transform.position.y + 1.977f), Quaternion.identity);
        _currentCoin = ob.GetComponent<CoinBehaviour>();
    }
    
    private void Update() {
        // Handle finishing
        if (_isFinishing) {
            // Waiting for all coins to leave the scene
            _currentFinishingTime += Time.deltaTime;
            // After 3 s of finishing, game over is shown. The return skips the coin timer and the
            // Escape check while finishing.
            if (_currentFinishingTime > 3) {
                // Show gameover!
                _isFinishing = false;
                _currentFinishingTime = 0;

                ShowGameOver();
            }
            return;
        }


        if (_nextNewTimer > 0) {
            _nextNewTimer -= Time.deltaTime;
            if (_nextNewTimer <= 0) {
                NewCoin();
                _nextNewTimer = 0;
            }
        }

        // Escape leaves for mode select only while the game-over dialog is closed.
        if (!_gameOver.IsOpen && Input.GetKeyDown(KeyCode.Escape)) {
            SceneManager.LoadScene("SelectMode");
            return;
        }
    }


    private void _gameOver_GameOverClosed(object sender, EventArgs e)
    {
        Reset();
        if (_adBehaviour != null) {
            _adBehaviour.HideBanner();
        }
    }
    private void ButtonPanel_RestartClicked(object sender, EventArgs e) {
        // The restart time is stamped before resetting so that coins already on the board don't
        // score during the next 1200 ms.
        _restartTime = DateTime.Now;
        Reset();
    }
    /// <summary>
    /// The score, coin count, finishing state, all columns and diodes are reset. Coins already on
    /// the board are left as they are.
    /// </summary>
    private void Reset() {
        _scorePanel.Reset();
        ResetCoinTime();
        ResetAllCoinColumns();
        _coinColumnReturnLeft.Reset();
        _coinColumnReturnRight.Reset();
        foreach (var d in _slotDiodes) {
            d.Reset();
        }
        _force.SetDisabled(false);
        _isFinishing = false;
        _currentFinishingTime = 0;
    }
    private void ResetAllCoinColumns() {
        foreach (var coinColumn in _coinColumns) {
            coinColumn.Reset();
        }
    }

    private void ButtonPanel_BackClicked(object sender, EventArgs e) {
        SceneManager.LoadScene("SelectMode");
    }

    private void ButtonPanel_MenuClicked(object sender, EventArgs e) {
        SceneManager.LoadScene("MainMenu");
    }

    /// <summary>
    /// The dialog gets the final score and mode, and an ad is shown if the ad object exists.
    /// </summary>
    private void ShowGameOver() {
        PlayPling();
        _gameOver.ShowGameOver(_scorePanel.GetScore(), ModeType);
        if (_adBehaviour != null) {
            _adBehaviour.ShowWithReload();
        }
    }

    /// <summary>
    /// These ISoundPlayer methods serve the pins and the bottom sensor, which receive this object
    /// through Initialize.
    /// </summary>
    public void PlayClick() {
        _audioSource.PlayOneShot(ClickSound, 0.6f);
    }
    public void PlayCoins() {
        _audioSource.PlayOneShot(CoinSound, 0.6f);
    }
    public void PlayCoinsDelayed() {
        _audioSource.PlayOneShot(CoinDelayedSound, 0.6f);
    }
    public void PlayBonus() {
        _audioSource.PlayOneShot(BonusSound, 0.6f);
    }
    public void PlayPling() {
        _audioSource.PlayOneShot(PlingSound, 0.6f);
    }
}
