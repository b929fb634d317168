/*
 * Lets the player switch between the normal and the evil (stored as "Hard") difficulty. Init
 * unlocks the evil button only when "Hard" is an available difficulty, then enlarges the current
 * difficulty's button and greys out the other. Each select handler just cancels the popup when its
 * difficulty is already active. Otherwise it sets and saves the new difficulty, reinitialises the
 * helmet effects and returns to the main menu with a door transition.
 */
using UnityEngine;
using UnityEngine.UI;

public class DifficultyPopupPanel : BasePopup
{
    public RectTransform       normalButtonParent;
    public RectTransform       evilButtonParent;
    public Button              evilButton;
    public Sprite              evilButtonEnabledImage;
    public Sprite              evilButtonDisableImage;
    public Image               evilButtonImage;
    public Image               normalButtonImage;
    public Text                evilButtonText;
    public Text                normalButtonText;
    public GameObject          lockedImage;

    /// <summary>
    /// Grey tint at 70% of each channel, applied to the image and label of the difficulty that is
    /// not active.
    /// </summary>
    private Color              m_DisableColor = new Color( 0.7f , 0.7f , 0.7f );

    public override void Init( OnConfirmCallbackEvent confirmCallbackFunction = null , OnCancelCallbackEvent cancelCallbackFunction = null , params string[] values )
    {
        base.Init( confirmCallbackFunction , cancelCallbackFunction , values );

        // Evil Mode 버튼
        if ( Global.Instance.ContainDifficulty( "Hard" ) )
        {
            evilButton.interactable  = true;
            evilButtonImage.sprite   = evilButtonEnabledImage;
            lockedImage.SetActive( false );
        }
        else
        {
            evilButton.interactable  = false;
            evilButtonImage.sprite   = evilButtonDisableImage;
            lockedImage.SetActive( true );
        }

        // 난이도에 따른 버튼 색 설정
        if ( Global.Instance.IsNormalDifficulty() == true )
        {
            // The active difficulty's button is drawn 10% larger in X and Y and in full white,
            // while the other stays at scale 1 with the grey tint. The tint is applied even when
            // the evil button is locked.
            normalButtonParent.localScale = new Vector3( 1.1f , 1.1f , 1f );
            evilButtonParent.localScale   = new Vector3( 1f , 1f , 1f );

            normalButtonImage.color       = Color.white;
            evilButtonImage.color         = m_DisableColor;

            normalButtonText.color        = Color.white;
            evilButtonText.color          = m_DisableColor;
        }
        else
        {
            normalButtonParent.localScale = new Vector3( 1f , 1f , 1f );
            evilButtonParent.localScale   = new Vector3( 1.1f , 1.1f , 1f );

            normalButtonImage.color       = m_DisableColor;
            evilButtonImage.color         = Color.white;

            normalButtonText.color        = m_DisableColor;
            evilButtonText.color          = Color.white;
        }
    }

    public void OnSelectNormalDifficulty()
    {
        // Picking the difficulty already in use changes nothing and only cancels the popup.
        if ( Global.Instance.IsNormalDifficulty() == true )
        {
            OnCancelEvent();
            return;
        }

        // The new difficulty is saved before the scene changes, so it is already stored when the
        // main menu loads.
        Global.Instance.SetDifficulty( "Normal" );
        Global.Instance.SaveOptions();
        // 난이도 갱신 이펙트
        HelmetEffectManager.Instance.Init();

        // 메인 화면으로 이동
        GlobalUi.Instance.sceneLoader.GotoMainMenu( SceneLoader.TransitionType.Door );
    }

    public void OnSelectEvilDifficulty()
    {
        // 이미 이블 모드일 경우 닫기만 한다.
        if ( Global.Instance.IsNormalDifficulty() == false )
        {
            OnCancelEvent();
            return;
        }
        // 이블 모드 적용
        Global.Instance.SetDifficulty( "Hard" );
        Global.Instance.SaveOptions();
        // 난이도 갱신 이펙트
        HelmetEffectManager.Instance.Init();

        // 메인 화면으로 이동.
        GlobalUi.Instance.sceneLoader.GotoMainMenu( SceneLoader.TransitionType.Door );
    }
}
