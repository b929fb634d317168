/// <summary>
/// The panel that shows how much of the secondary weapon is left: a bar or a row of bullet icons.
/// </summary>
public interface ISecondaryWeaponGagePanel
{
    float maxGage { set; }

    float gage { set; }

    /// <summary>
    /// Fills the gage to maxGage and shows the panel.
    /// </summary>
    void Init();

    /// <summary>
    /// Redraws the panel from gage and maxGage.
    /// </summary>
    void SetGageBar();

    void Show(bool show);
}
