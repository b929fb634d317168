/*
 * Mirrors Global's total gold in a NumberUiAnimation counter and polls it every frame. After the
 * first sync, each change is shown as an amount in a popup object, with a minus object for losses.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(NumberUiAnimation))]
public class GoldViewer : MonoBehaviour
{
    public GameObject goldUpObject;
    public Text goldUpText;
    public GameObject minusText;

    private NumberUiAnimation numberAnimation;
    private bool m_Started = false;
    private int m_OldGold;

    void Awake()
    {
        numberAnimation = GetComponent<NumberUiAnimation>();
    }

    void Update()
    {
        if (!Global.Instance.isInitialized)
        {
            return;
        }

        if ((int)Global.Instance.totalGold != m_OldGold)
        {
            int GoldChange = (int)Global.Instance.totalGold - m_OldGold;
            // The first change, from the initial 0, only sets the counter and shows no popup.
            if (m_Started)
            {
                if (GoldChange > 0)
                {
                    // "#,##0" adds group separators, so 1234 shows as "1,234".
                    goldUpText.text = GoldChange.ToString("#,##0");
                    minusText.SetActive(false);
                    goldUpObject.SetActive(true);   
                }
                else if (GoldChange < 0)
                {
                    // A loss of 500 shows "500" with the minus object switched on.
                    goldUpText.text = Math.Abs(GoldChange).ToString("#,##0");
                    minusText.SetActive(true);
                    goldUpObject.SetActive(true);   
                }
            }

            m_OldGold = (int)Global.Instance.totalGold;
            this.numberAnimation.SetValue (m_OldGold);
            m_Started = true;
        }
    }
}
