/*
 * Forwards the boss pattern switch to every elevator background under this object. On a random
 * timer, it also turns on one randomly chosen effect animator at a random playback speed.
 */
using UnityEngine;

public class ElevatorBgManager : MonoBehaviour
{
    private ElevatorBgController[] m_ElevatorBgControllerArray;
    public float effectAppearanceMinTime;
    public float effectAppearanceMaxTime = 3;
    public Animator[] effectAnimatorArray;
    public float effectAnimatiorMinSpeed = 1;
    public float effectAnimatiorMaxSpeed = 2;

    float m_ElapsedTime;
    float m_EffectAppearanceTime;

    void Awake()
    {
        m_ElevatorBgControllerArray = GetComponentsInChildren<ElevatorBgController>();

        SetEffectAppearanceTime();
    }

    void SetEffectAppearanceTime()
    {
        m_ElapsedTime = 0;
        m_EffectAppearanceTime = Random.Range(effectAppearanceMinTime, effectAppearanceMaxTime);
    }

    public void SetPattern(bool isBossAppear)
    {
        for (int i = 0; i < m_ElevatorBgControllerArray.Length; i++)
        {
            m_ElevatorBgControllerArray[i].SetPattern(isBossAppear);
        }
    }

	void Update ()
    {
        // With no effect animators the timer never advances.
        if (effectAnimatorArray.Length == 0)
            return;

        m_ElapsedTime += Time.deltaTime;
        if (m_EffectAppearanceTime <= m_ElapsedTime)
        {
            SetEffectAppearanceTime();

            ActiveEffect();
        }
    }

    void ActiveEffect()
    {
        // The integer overload of Random.Range excludes the upper bound, so any index is valid;
        // the float overloads used for the timer and speed include both ends.
        var animator = effectAnimatorArray[Random.Range(0, effectAnimatorArray.Length)];
        animator.gameObject.SetActive(true);
        animator.speed = Random.Range(effectAnimatiorMinSpeed, effectAnimatiorMaxSpeed);
    }
}
