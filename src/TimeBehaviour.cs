/*
 * Runs a refillable countdown bar on wall-clock time. StartTimer grants 5 seconds, AddTime pushes
 * the end time out, and Update shrinks the Foreground bar in proportion, 320 units wide for 10
 * seconds or more. When time runs out, the timer stops, adds to the elapsed time and raises
 * TimeFinished. Reset restores the half-width bar for the next round.
 */
using System;
using UnityEngine;

public class TimeBehaviour : MonoBehaviour
{
    public GameObject Foreground;
    public GameObject ForegroundDisabled;

    public event EventHandler TimeFinished;

    private double MaxTime = 10d;
    private float Width = 320f;
    private float Height = 40f;

    private bool _isTimeRunning;
    private bool _isFinished;

    /// <summary>
    /// DateTime values, so the countdown is not slowed by Time.timeScale.
    /// </summary>
    private DateTime _endTime { get; set; }
    private DateTime _startTime { get; set; }
    private RectTransform _rect;
    private TimeSpan? _elapsed;

    // Use this for initialization
    void Start()
    {
        _rect = Foreground.GetComponent<RectTransform>();
    }

    // Update is called once per frame
    void Update()
    {
        if (_isTimeRunning)
        {
            var ts = _endTime - DateTime.Now;
            UpdateTimeBar(ts);

            // More than MaxTime + 20, i.e. 30 seconds, remaining also sets IsFinished.
            if (ts.TotalSeconds > MaxTime + 20d)
            {
                _isFinished = true;
            }
            else if (ts.TotalSeconds <= 0d)
            {
                _isFinished = true;
                _isTimeRunning = false;
                CalculateElapsed();
                if (TimeFinished != null)
                {
                    TimeFinished(this, new System.EventArgs());
                }
            }
        }

    }

    public void Stop()
    {
        _isTimeRunning = false;
    }

    public void SetDisabled()
    {
        ForegroundDisabled.SetActive(true);
    }

    public void Reset()
    {
        Stop();
        // Half width matches the 5 seconds that StartTimer grants.
        _rect.sizeDelta = new Vector2(Width / 2, Height);
        _isTimeRunning = false;
        _isFinished = false;
        _elapsed = null;
    }

    public bool IsTimeRunning
    {
        get { return _isTimeRunning; }
    }

    public bool IsFinished
    {
        get { return _isFinished; }
    }

    public void StartTimer()
    {
        if (_isTimeRunning)
            return;

        _endTime = DateTime.Now + TimeSpan.FromSeconds(MaxTime / 2d);
        _startTime = DateTime.Now;
        _isTimeRunning = true;
    }

    public void AddTime(int milliseconds)
    {
        if (_isTimeRunning)
        {
            var ts1 = _endTime - DateTime.Now;
            // Ignored once more than 10 s remain; below that, a large addition can still push the
            // remaining time past 10 s.
            if (ts1.TotalMilliseconds > 1000d * MaxTime)
                return;

            _endTime = _endTime + TimeSpan.FromMilliseconds(milliseconds);
            var ts = _endTime - DateTime.Now;
            UpdateTimeBar(ts);
        }
    }

    private void UpdateTimeBar(TimeSpan remaining)
    {
        if (remaining.TotalSeconds < 0d)
        {
            _rect.sizeDelta = new Vector2(0f, Height);
            return;
        }

        if (remaining.TotalSeconds > MaxTime)
        {
            _rect.sizeDelta = new Vector2(Width, Height);
            return;
        }

        // Worked example: 2.5 s left gives 320 x 2500 / 10000 = 80 units.
        var newWidth = (float)((double)Width * (remaining.TotalMilliseconds / (1000d * MaxTime)));
        _rect.sizeDelta = new Vector2(newWidth, Height);
    }

    private void CalculateElapsed()
    {
        if (_elapsed == null)
        {
            // Elapsed time adds up across runs until Reset clears it.
            _elapsed = DateTime.Now - _startTime;
        }
        else
        {
            _elapsed = _elapsed + (DateTime.Now - _startTime);
        }
    }
}
