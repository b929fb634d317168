/*
 * Edits the joystick options: left- or right-hand layout, fixed position, hidden D-pad,
 * sensitivity and the joystick and weapon button positions. SetButtons copies the saved values
 * into the controls. Each handler writes a change back to Global or PlayerPrefs and saves it. When
 * the GamePlay scene is loaded and a StageManager exists, the handler also passes the change to
 * the floating joystick at once.
 */
using UnityEngine;
using UnityEngine.UI;

public class JoystickSettingPopupPanel : BasePopup
{
    public JoystickSettingJoystickButton                    joystickButton;
    public JoystickSettingWeaponButton                      weaponButton;

    public AudioClip                                        clickClip;

    public Toggle                                           joystickToggle_Left;
    public Toggle                                           joystickToggle_Right;
    public Toggle                                           joystickFixedPosition;
    public Toggle                                           joystickHideDPad;
    public DividedSlideBar                                  sensitivityBar;
    public Image                                            fixedRangeImage;

    /// <summary>
    /// True only inside SetButtons; the sensitivity and toggle handlers return at once while it is
    /// set, so filling the controls is not taken as user input.
    /// </summary>
    private bool                                            m_IsInit        = false;

    public override void Init( OnConfirmCallbackEvent confirmCallbackFunction = null , OnCancelCallbackEvent cancelCallbackFunction = null ,
                               params string[] values )
    {
        base.Init( confirmCallbackFunction , cancelCallbackFunction , values );

        SetButtons( true );

        // The fixed-position range marker is a square of 756 / 2 = 378 units per side.
        float joystickFixedRange    = 756f / 2f;
        fixedRangeImage.rectTransform.sizeDelta     = new Vector2( joystickFixedRange , joystickFixedRange );
    }

    private void SetButtons( bool withLeftHand )
    {
        m_IsInit    = true;

        // isOn is assigned only when it differs from the saved value, so unchanged toggles are
        // left alone.
        if ( joystickFixedPosition.isOn != Global.Instance.joystickFixedPosition )
            joystickFixedPosition.isOn      = Global.Instance.joystickFixedPosition;
        fixedRangeImage.gameObject.SetActive( Global.Instance.joystickFixedPosition );

        if ( joystickHideDPad.isOn != Global.Instance.joystickHideDPad )
            joystickHideDPad.isOn           = Global.Instance.joystickHideDPad;
        joystickButton.gameObject.SetActive( !Global.Instance.joystickHideDPad );


        // Passing false for withLeftHand skips the hand toggles, which OnDefaultClick uses to keep
        // the current hand setting. When the toggles are set, the right toggle gets the opposite
        // of the left.
        if ( withLeftHand == true && joystickToggle_Left.isOn != Global.Instance.isLeftControl )
        {
            joystickToggle_Left.isOn            = Global.Instance.isLeftControl;
            joystickToggle_Right.isOn           = !joystickToggle_Left.isOn;
        }

        // 민감도 설정.

        int savedValue      = PlayerPrefs.HasKey( "JoystickSensitivity" ) ? PlayerPrefs.GetInt( "JoystickSensitivity" ) : 2;
        sensitivityBar.Init( savedValue , OnSensitivityValueChange );

        // buttons init
        joystickButton.Init( JoystickPositionChanged );
        weaponButton.Init( JoystickPositionChanged );

        m_IsInit            = false;
    }

    private void JoystickPositionChanged()
    {
        // 게임 플레이 중에 변경 될 수도 있다.
        if ( GlobalUi.Instance.sceneLoader.currentSceneName  ==  "GamePlay" && SceneSingleton<StageManager>.hasInstance == true )
        {
            SceneSingleton<StageManager>.Instance.floatingJoystick.ChangeJoystickPosition();
        }
    }

    // 기본값
    public void OnDefaultClick()
    {
        // Fixed position, hidden D-pad and sensitivity go back to off, off and 2, and each button
        // resets its own saved position through SaveAsDefaultValue.
        Global.Instance.joystickFixedPosition       = false;
        Global.Instance.joystickHideDPad            = false;
        Global.Instance.SaveOptions();

        PlayerPrefs.SetInt( "JoystickSensitivity" , 2 );

        // 조이스틱 좌우 setting, 무기 왼손 설정.
        joystickButton.SaveAsDefaultValue();
        weaponButton.SaveAsDefaultValue();

        // 설정 값 UI에 반영.
        SetButtons( false );
        // The hand preference itself is not reset. With isLeftControl false, both reset buttons
        // are mirrored on X and the live joystick is repositioned.
        if ( Global.Instance.isLeftControl == false )
        {
            joystickButton.InversPositionX();
            weaponButton.InversPositionX();
            JoystickPositionChanged();
        }
        weaponButton.ChangeHandPosition();

        // apply to scene manager
        if ( GlobalUi.Instance.sceneLoader.currentSceneName  ==  "GamePlay" && SceneSingleton<StageManager>.hasInstance == true )
        {
            SceneSingleton<StageManager>.Instance.floatingJoystick.ChangeJoystickPosition();
            SceneSingleton<StageManager>.Instance.floatingJoystick.ChangeSensitivity();
            SceneSingleton<StageManager>.Instance.floatingJoystick.ChangeHideDPad();
            SceneSingleton<StageManager>.Instance.floatingJoystick.ChangeHandControl();
            SceneSingleton<StageManager>.Instance.floatingJoystick.ChangeFixedPosition();
        }
    }

    // 민감도 조절.
    private void OnSensitivityValueChange( int value )
    {
        // Ignored while SetButtons is filling the bar.
        if ( m_IsInit == true )
            return;

        SoundManager.Instance.PlaySteadyEffect( clickClip );

        PlayerPrefs.SetInt( "JoystickSensitivity" , value );
        if ( GlobalUi.Instance.sceneLoader.currentSceneName  ==  "GamePlay" && SceneSingleton<StageManager>.hasInstance == true )
        {
            SceneSingleton<StageManager>.Instance.floatingJoystick.ChangeSensitivity();
        }
    }

    // 조이스틱 보일지 말지 선택.
    public void OnToggleHideDPad()
    {
        if ( m_IsInit == true )
            return;
        // Does nothing when the toggle already matches the saved value, so a repeated event
        // neither plays the click nor saves again.
        if ( Global.Instance.joystickHideDPad == joystickHideDPad.isOn )
            return;

        SoundManager.Instance.PlaySteadyEffect( clickClip );

        Global.Instance.joystickHideDPad        = joystickHideDPad.isOn;
        Global.Instance.SaveOptions();
        if ( GlobalUi.Instance.sceneLoader.currentSceneName  ==  "GamePlay" && SceneSingleton<StageManager>.hasInstance == true )
        {
            SceneSingleton<StageManager>.Instance.floatingJoystick.ChangeHideDPad();
        }

        joystickButton.gameObject.SetActive( !Global.Instance.joystickHideDPad );
    }

    // 조이스틱 위치 고정 유/무 선택.
    public void OnToggleFixedPosition()
    {
        if ( m_IsInit == true )
            return;
        if ( Global.Instance.joystickFixedPosition == joystickFixedPosition.isOn )
            return;

        SoundManager.Instance.PlaySteadyEffect( clickClip );

        Global.Instance.joystickFixedPosition       = joystickFixedPosition.isOn;
        Global.Instance.SaveOptions();
        if ( GlobalUi.Instance.sceneLoader.currentSceneName  ==  "GamePlay" && SceneSingleton<StageManager>.hasInstance == true )
        {
            SceneSingleton<StageManager>.Instance.floatingJoystick.ChangeFixedPosition();
        }

        fixedRangeImage.gameObject.SetActive( Global.Instance.joystickFixedPosition );
    }

    // 조이스틱 왼손 모드 설정.
    public void OnToggleJoystick()
    {
        if ( m_IsInit == true )
            return;

        // Returns when the hand setting has not changed, so the hand change and the X mirroring
        // below run once for each real switch.
        if ( Global.Instance.isLeftControl == joystickToggle_Left.isOn )
            return;

        SoundManager.Instance.PlaySteadyEffect( clickClip );

        {
            Global.Instance.isLeftControl = joystickToggle_Left.isOn;
            Global.Instance.SaveOptions();

            // apply to scene manager
            if ( GlobalUi.Instance.sceneLoader.currentSceneName  ==  "GamePlay" && SceneSingleton<StageManager>.hasInstance == true )
            {
                SceneSingleton<StageManager>.Instance.floatingJoystick.ChangeHandControl();
            }
        }

        // After the switch the weapon hand is changed, both buttons are mirrored on X, and the
        // live joystick is repositioned if one exists.
        weaponButton.ChangeHandPosition();
        weaponButton.InversPositionX();
        joystickButton.InversPositionX();
        JoystickPositionChanged();
    }
}
