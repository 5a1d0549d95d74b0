using UnityEngine;
using UnityEngine.UI;

public class HighscoreBehaviour : MonoBehaviour {

    public Text HighscoreText;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// Shows the string as given, with no formatting applied here.
    /// </summary>
    public void SetFormattedHighscore(string highscore)
    {
        HighscoreText.text = highscore;
    }
}
