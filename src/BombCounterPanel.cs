/*
 * Drives a row of bomb icons. Init hides the slots at or beyond maxBombCount and then lights every
 * slot. SetActiveBombs lights the first bombCount slots and greys the rest through
 * BombInstallation.
 */
using UnityEngine;

public class BombCounterPanel : MonoBehaviour
{
    public BombInstallation[] bombImageArray;

    void Awake()
    {
    }

    public void Init(int maxBombCount)
    {
        for (int i = 0 ; i < bombImageArray.Length ; ++i)
        {
            bombImageArray[i].gameObject.SetActive(i < maxBombCount);
        }
        Reset();
    }

    public void Reset()
    {
        SetActiveBombs(bombImageArray.Length);
    }

    public void SetActiveBombs(int bombCount)
    {
        for (int i = 0 ; i < bombImageArray.Length ; ++i)
        {
            bombImageArray[i].ChangeCondition(i < bombCount);
        }
    }

    public void Show(bool value)
    {
    }
}
