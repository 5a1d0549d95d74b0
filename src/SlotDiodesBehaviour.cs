using UnityEngine;

/// <summary>
/// The bonus diodes over one slot: three white diodes lit one hit at a time, a green diode that
/// marks the bonus slot, and the green-hit diodes shown for about a second after a bonus hit.
/// </summary>
public class SlotDiodesBehaviour : MonoBehaviour
{
    private const float GreenHitTime = 1f;

    public SlotType SlotType;
    public GameObject[] WhiteDiodes;
    public GameObject GreenDiode;
    public GameObject GreenHitDiodes;

    private int _whiteCount;
    private bool _isGreen;
    private float _greenHitTime;

    void Update()
    {
        if (_greenHitTime > 0)
        {
            _greenHitTime -= Time.deltaTime;
            if (_greenHitTime <= 0)
            {
                GreenHitDiodes.SetActive(false);
            }
        }
    }

    public void AddWhite()
    {
        WhiteDiodes[_whiteCount].SetActive(true);
        _whiteCount++;
    }

    public int GetWhiteCount()
    {
        return _whiteCount;
    }

    public void SetGreen()
    {
        GreenDiode.SetActive(true);
        _isGreen = true;
    }

    public bool GetIsGreen()
    {
        return _isGreen;
    }

    /// <summary>
    /// Shows every diode green; Update puts them out again, so a Reset right after leaves them lit.
    /// </summary>
    public void SetGreenHit()
    {
        GreenHitDiodes.SetActive(true);
        _greenHitTime = GreenHitTime;
    }

    /// <summary>
    /// Puts out the white and the green diodes.
    /// </summary>
    public void Reset()
    {
        foreach (var diode in WhiteDiodes)
        {
            diode.SetActive(false);
        }
        GreenDiode.SetActive(false);
        _whiteCount = 0;
        _isGreen = false;
    }
}
