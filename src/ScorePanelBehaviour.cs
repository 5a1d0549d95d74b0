/*
 * Adds up points from AddScore and shows them zero-padded to three digits, e.g. 7 as 007, while
 * 1234 keeps all four digits.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScorePanelBehaviour : MonoBehaviour {

    public Text ScoreText;

    private int _currentScore;

    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void AddScore(int score)
    {
        _currentScore += score;
        UpdateUI();
    }


    public void Reset()
    {
        _currentScore = 0;
        UpdateUI();
    }

    private void UpdateUI()
    {
        ScoreText.text = _currentScore.ToString("000");
    }

    public int GetScore()
    {
        return _currentScore;
    }

}
