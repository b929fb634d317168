// Inventory — equip primary and secondary weapons and helmets, item info, new marks.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class InventoryTests : GameTest
{
    /// <summary>
    /// Every inventory test starts from GameTest's fresh engine and save folder, so the two added
    /// items below are the only changes to a first save.
    /// </summary>
    [Fact]
    public void SelectingAnOwnedWeaponEquipsItAndClearsItsNewMark()
    {
        LoadGameDataAndSave();
        TdMenu.Open();
        Global g = Global.Instance;
        string equipped = g.primaryWeaponId;
        // Molotov joins the equipped primary in the list and C4, added as an item, appears there
        // as a schematic in the Closed state; the count of three later rests on both.
        g.AddWeapon("Molotov");
        g.AddItem("C4", 1);
        Assert.True(NewMarkManager.Instance.IsNew(NewMarkManager.NewIconMarkType.PrimaryWeapon, "Molotov"));

        // The inventory tab: the equipped icons, then the primary weapon list.
        InventoryMenuPanel inventory = TdMenu.Menu.inventoryMenuPanel;
        inventory.gameObject.SetActive(true);
        Assert.Equal(equipped, inventory.primaryWeaponIconImage.sprite.name);
        WeaponPanel panel = TdMenu.Menu.primaryWeaponPanel;
        panel.gameObject.SetActive(true);
        WeaponListIconPanel[] icons = panel.weaponListTransform.GetComponentsInChildren<WeaponListIconPanel>();
        // Its own type only: the two primaries and the C4 schematic.
        Assert.Equal(3, icons.Length);
        Assert.False(panel.ContainsWeaponId(g.secondaryWeaponId));
        Assert.Equal(GameData.Instance.text["PrimaryWeapon"], panel.subTitleName.text);
        WeaponListIconPanel molotov = icons.Single(i => i.weaponSaveData == g.GetWeapon("Molotov"));
        Assert.True(molotov.newMarkObject.activeSelf);

        // A schematic only: shown locked, not equipped.
        WeaponListIconPanel c4 = icons.Single(i => i.weaponSaveData.state == Global.WeaponState.Closed);
        // Tapping a schematic only selects it for viewing: the locked overlay shows, the info
        // button reads the develop text and the equipped primary stays as it was.
        c4.GetComponent<Button>().onClick.Invoke();
        Assert.True(c4.lockedObject.activeSelf);
        Assert.Equal(equipped, g.primaryWeaponId);
        Assert.Equal(GameData.Instance.text["MainUI_DevelopButton"], panel.weaponInfoPanel.buttonText.text);

        molotov.GetComponent<Button>().onClick.Invoke();
        Assert.Equal("Molotov", g.primaryWeaponId);
        Assert.True(molotov.selectedImage.enabled);
        Assert.Equal(GameData.Instance.text["WeaponName_Molotov"], panel.weaponInfoPanel.nameText.text);
        // Exactly one ChangeWeapon entry proves the schematic tap above logged nothing and only
        // the Molotov tap counted.
        Assert.Equal(1, g.GetLogCount("ChangeWeapon"));

        // Leaving the list clears its new marks; the choice is saved.
        panel.gameObject.SetActive(false);
        Assert.False(NewMarkManager.Instance.IsNew(NewMarkManager.NewIconMarkType.PrimaryWeapon, "Molotov"));
        // Switching the inventory off and on again makes it rebuild its icons, so the sprite name
        // shows the new choice rather than the one drawn at the start.
        inventory.gameObject.SetActive(false);
        inventory.gameObject.SetActive(true);
        Assert.Equal("Molotov", inventory.primaryWeaponIconImage.sprite.name);
        // Dropping the Global singleton and loading again reads the choice back from the save
        // file, so the check covers what was written and not the object in memory.
        StandInEngine.Reset();
        ResetStatic(typeof(Global), "m_Instance");
        Global.Instance.Init();
        Global.Instance.LoadOrSaveFirst();
        Assert.Equal("Molotov", Global.Instance.primaryWeaponId);
    }

    [Fact]
    public void HelmetIsChosenThroughItsPopup()
    {
        LoadGameDataAndSave();
        TdMenu.Open();
        Global g = Global.Instance;
        g.AddHelmet("Goggles");
        HelmetPanel panel = TdMenu.Menu.helmetPanel;
        panel.gameObject.SetActive(true);
        // Only the two owned helmets carry a HelmetInfoPanel, while the list is filled out to
        // totalSlotCount children.
        HelmetInfoPanel[] slots = panel.helmetListTransform.GetComponentsInChildren<HelmetInfoPanel>();
        Assert.Equal(2, slots.Length);
        Assert.Equal(panel.totalSlotCount, panel.helmetListTransform.childCount);
        HelmetInfoPanel goggles = slots.Single(s => s.nameText.text == GameData.Instance.text["HelmetName_Goggles"]);
        Assert.True(goggles.newMarkObject.activeSelf);

        goggles.GetComponent<Button>().onClick.Invoke();
        HelmetChangePopupPanel popup = TdMenu.Popups.helmetChangePopupPanel;
        TdMenu.WaitFor(popup);
        Assert.Equal(GameData.Instance.text["HelmetName_Goggles"], popup.nameText.text);
        Assert.Equal(Utils.GetHelmetEffectString(GameData.Instance.helmets["Goggles"]), popup.descriptionText.text);
        Assert.True(popup.confirmButton.gameObject.activeSelf);
        // Confirming the popup is what equips the helmet; the tap on the slot only opened the
        // popup.
        TdMenu.Confirm(popup);

        Assert.Equal("Goggles", g.helmetId);
        Assert.True(goggles.selectedObject.activeSelf);
        Assert.Equal(1, g.GetLogCount("ChangeHelmet"));

        // A helmet not owned: its popup only shows it, with no select button.
        TdMenu.Popups.ShowHelmetChangePopup("PaperBag", null);
        TdMenu.WaitFor(popup);
        Assert.Equal(GameData.Instance.text["Popup_NoHaveHelmetEffect"], popup.descriptionText.text);
        Assert.False(popup.confirmButton.gameObject.activeSelf);
    }
}
