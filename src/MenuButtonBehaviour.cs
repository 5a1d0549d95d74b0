using UnityEngine;
using UnityEngine.SceneManagement;

public class MenuButtonBehaviour : MonoBehaviour {

    public string TargetScene;
    public ModeType ModeType;

    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// The mode has to be stored before the scene load, because the next scene reads
    /// GameHelper.SelectedModeType.
    /// </summary>
    public void ButtonClicked()
    {
        GameHelper.SelectedModeType = ModeType;
        SceneManager.LoadScene(TargetScene);
    }
}
