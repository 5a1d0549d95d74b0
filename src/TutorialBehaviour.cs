/*
 * Shows a tutorial panel with either the normal or the bonus image visible, then reveals the
 * panel; Close hides the whole panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialBehaviour : MonoBehaviour
{
    public GameObject Image;
    public GameObject BonusImage;
    bool _isBonus = false;

    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void Open(bool isBonus = false)
    {
        _isBonus = isBonus;

        // Both images are set on every call, so reopening in the other mode never leaves both
        // visible.
        if (isBonus)
        {
            Image.SetActive(false);
            BonusImage.SetActive(true);
        }
        else
        {
            Image.SetActive(true);
            BonusImage.SetActive(false);
        }

        gameObject.SetActive(true);
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }
}
