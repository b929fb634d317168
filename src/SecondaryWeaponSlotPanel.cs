/*
 * Draws a secondary weapon's ammo as a column of bullet icons, sizing a background to the icon
 * count and lighting icons from the bottom of the list up to the current gage.
 */
using UnityEngine;
using UnityEngine.UI;


public class SecondaryWeaponSlotPanel : MonoBehaviour, ISecondaryWeaponGagePanel {
    private const int k_MinHeight = 36;

    public GameObject bulletIconObject;
    public RectTransform backRectTransform;
    public GridLayoutGroup gridGroup;

    SecondaryWeaponBulletIcon[] icons = null;
    int m_MaxGage = 10;
	int m_Gage = 10;

	/// <summary>
	/// Both properties take floats but keep whole numbers, dropping the fraction: 3.9 becomes 3.
	/// </summary>
	public float maxGage{
		set{
			m_MaxGage = (int)(value);
		}
		get{
			return m_MaxGage;
		}
	}
	
	public float gage{
		set{
			m_Gage = (int)(value);
		}
		get{
			return m_Gage;
		}
	}
		
	public void Show(bool show)	{
		// Dims to half opacity instead of hiding; it needs a CanvasGroup on this object.
		this.GetComponent<CanvasGroup>().alpha = show? 1f:0.5f;
	}

    public void Init() {
        m_Gage = m_MaxGage;
		// Icons are rebuilt only when the maximum changed; otherwise the existing ones are reset.
		if (icons != null && m_MaxGage != icons.Length) {
			for (int i = 0; i < icons.Length; ++i) {
				Destroy(icons[i].gameObject);
			}
			icons = null;
		}
        if (icons == null) {
            Vector2 sizeDelta = backRectTransform.sizeDelta;
            // With cell height 20, spacing 4 and a maximum of 10, the height becomes 36 + 24*10 =
            // 276.
            sizeDelta.y = k_MinHeight + (gridGroup.cellSize.y + gridGroup.spacing.y) * m_MaxGage;
            backRectTransform.sizeDelta = sizeDelta;
            icons = new SecondaryWeaponBulletIcon[m_MaxGage];
            for (int i = 0; i < m_MaxGage; ++i) {
                icons[i] = MakeIcon();
                icons[i].Init();
            }
        }
		else {
            for (int i = 0; i < m_MaxGage; ++i) {
                icons[i].Init();
            }
        }
        gameObject.SetActive(true);
    }

	/// <summary>
	/// Needs Init first, since it reads icons. Icon i lights when max - i &lt;= gage: max 10 with
	/// gage 3 lights indices 7, 8 and 9, the last three.
	/// </summary>
	public void SetGageBar(){
		for (int i = 0; i < m_MaxGage; ++i) {
            icons[i].SetEnabled((m_MaxGage - i) <= gage);
        }
    }
    
	SecondaryWeaponBulletIcon MakeIcon() {
        GameObject bulletIcon = GameObject.Instantiate(bulletIconObject) as GameObject;
        bulletIcon.transform.SetParent(gridGroup.transform, false);
        SecondaryWeaponBulletIcon bulletIconScript = bulletIcon.GetComponent<SecondaryWeaponBulletIcon>();
        return bulletIconScript;
    }
}
