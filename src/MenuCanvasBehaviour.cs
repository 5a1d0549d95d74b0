/*
 * On start, shows the banner of the ad object that MainMenuCanvas keeps alive, if it exists;
 * Escape loads the scene named in PreviousScene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MenuCanvasBehaviour : MonoBehaviour
{

    public string PreviousScene;

    void Start()
    {
        GameObject adGameObject = GameObject.Find("adGameObject");
        if (adGameObject != null)
        {
            AdBehaviour adBehaviour = adGameObject.GetComponent<AdBehaviour>();
            adBehaviour.ShowBanner();
        }
    }
    
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            SceneManager.LoadScene(PreviousScene);
        }
    }
}
