/*
 * Sets up a tutorial popup after the base popup init. It mirrors the weapon icon and the movie on
 * y when left control is set. It then uses values[0] to choose the move or attack animation and
 * its title and description texts.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialMoviePanel : BasePopup
{
    public TutorialMovie tutorialMovie;
    public Text titleText;
    public Text descriptionText;
    public Transform primaryWeaponIconTransform;

    public override void Init(OnConfirmCallbackEvent confirmCallbackFunction = null, OnCancelCallbackEvent cancelCallbackFunction = null, params string[] values)
    {
        base.Init(confirmCallbackFunction, cancelCallbackFunction, values);

        // A 180-degree y rotation mirrors them. The else branch resets the angles so a mirroring
        // from an earlier call does not remain.
        if (Global.Instance.isLeftControl)
        {
            primaryWeaponIconTransform.localEulerAngles = new Vector3(0, 180, 0);
            tutorialMovie.transform.localEulerAngles = new Vector3(0, 180, 0);
        }
        else
        {
            primaryWeaponIconTransform.localEulerAngles = new Vector3(0, 0, 0);
            tutorialMovie.transform.localEulerAngles = new Vector3(0, 0, 0);
        }

        // An empty values array throws here. Any word other than Move or Attack leaves the
        // animation and texts unchanged.
        switch (values[0])
        {
            case "Move":
                tutorialMovie.PlayMoveAnimation();
                titleText.text = GameData.Instance.text["Popup_Tutorial_MoveTitle"];
                descriptionText.text = GameData.Instance.text["Popup_Tutorial_MoveDesc"];
                break;
            case "Attack":
                tutorialMovie.PlayAttackAnimation();
                titleText.text = GameData.Instance.text["Popup_Tutorial_AttackTitle"];
                // When force touch is supported, the attack description uses the 3D Touch text.
                if (Utils.ForceTouchSupported())
                {
                    descriptionText.text = GameData.Instance.text["Popup_Tutorial_AttackDesc_3DTouch"];
                }
                else
                {
                    descriptionText.text = GameData.Instance.text["Popup_Tutorial_AttackDesc"];
                }
                break;
        }
    }
}
