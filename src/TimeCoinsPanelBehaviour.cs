/*
 * Counts down as many seconds as there are coins. StartTimer sets the clock to the count, and
 * Update lowers the shown count each time the clock falls below count minus one; at zero it stops
 * and raises TimeFinished. UseCoin spends a coin and reports whether any remain.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class TimeCoinsPanelBehaviour : MonoBehaviour {

    public event EventHandler TimeFinished;
    public Text DisplayText;

    private int _currentCount;
    private bool _timeRunning;
    private float _currentTime;
    private bool _hasUsedCoins;

    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	    if (_timeRunning)
        {
            _currentTime -= Time.deltaTime;

            // E.g. with a count of 5 the clock starts at 5.0, and once it drops below 4.0 the
            // count becomes 4.
            if (_currentTime < _currentCount - 1)
            {
                _currentCount--;
                UpdateUI();
            }

            if (_currentTime <= 0f)
            {
                _currentCount = 0;
                UpdateUI();
                _timeRunning = false;
                if (TimeFinished != null)
                {
                    TimeFinished(this, new System.EventArgs());
                }
            }
        }
	}

    public bool IsTimeRunning()
    {
        return _timeRunning;
    }

    public bool HasUsedCoins()
    {
        return _hasUsedCoins;
    }

    public void StartTimer()
    {
        _timeRunning = true;
        _currentTime = _currentCount;
    }

    public void SetCount(int count)
    {
        _hasUsedCoins = false;
        _timeRunning = false;
        _currentCount = count;
        UpdateUI();
    }

    public void AddCoins(int count)
    {
        _currentCount += count;
        UpdateUI();
    }

    public bool UseCoin()
    {
        _hasUsedCoins = true;
        _currentCount--;
        // Spending the last coin stops the countdown; the clock itself is not adjusted.
        _timeRunning = _timeRunning && _currentCount > 0;
        UpdateUI();
        return _currentCount > 0;
    }

    public bool IsFinished()
    {
        return _currentCount == 0;
    }

    private void UpdateUI()
    {
        // Two-digit display, e.g. 7 shows as 07.
        DisplayText.text = _currentCount.ToString("00");
    }
}
