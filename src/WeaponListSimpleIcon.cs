/*
 * A clickable weapon icon that shows its sprite, marks itself when its id is the selected one, and
 * reports its id and type to the callback given in Init.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using UnityEngine.Events;

public class WeaponListSimpleIcon : MonoBehaviour {
    public Image weaponIconImage;
    public Image selectedImage;

    Button m_SelectButton;

    Action<string, string> OnClickEvent;

    public string weaponId { get; private set; }

    public string weaponType { get; private set; }

    void Awake() {
        m_SelectButton = GetComponent<Button>();
    }

    public void Init(string weaponId, Sprite weaponIcon, Action<string, string> clickEvent) {
        OnClickEvent = clickEvent;

        this.weaponId = weaponId;

        weaponIconImage.sprite = weaponIcon;

        weaponIconImage.GetComponent<AtlasPivotToPositionOnce>().Init();

        // Adds a listener on every call, and m_SelectButton comes from Awake, so Awake must run
        // first.
        m_SelectButton.onClick.AddListener(() => OnSelectButtonClicked());

        // Read from game data, so the caller only passes the id.
        weaponType = GameData.Instance.weapons[weaponId].weaponType;
    }

	public void SelectWeapon(string selectedWeaponId) {
        selectedImage.enabled = (selectedWeaponId == weaponId);
	}

    void OnSelectButtonClicked() {
        OnClickEvent(weaponId, weaponType);
    }
}
