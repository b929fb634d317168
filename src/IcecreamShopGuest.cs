/*
 * Cycles random guest sprites for the ice cream shop. Enter picks a new guest and triggers Idle,
 * and Exit triggers Active. OnExitFinish calls Enter again, so each guest that leaves is replaced.
 * OnEnterFinish asks the IcecreamShop to start its next level.
 */
using UnityEngine;

public class IcecreamShopGuest : MonoBehaviour
{
    public Sprite[] guestSpriteArray;
    public IcecreamShop main;

    SpriteRenderer m_SpriteRenderer;
    Animator m_Aniamtor;
    /// <summary>
    /// Starts at -1 so the first roll can land on any index.
    /// </summary>
    int m_LastGuestIndex = -1;

    void Awake()
    {
        m_SpriteRenderer = GetComponent<SpriteRenderer>();
        m_Aniamtor = GetComponent<Animator>();   
    }

    public void Enter()
    {
        int randomGuestIndex = 0;
        // The reroll loop only runs with two or more sprites, so a new guest never repeats the
        // last one. With a single sprite the index stays 0 and m_LastGuestIndex is left unchanged.
        if (guestSpriteArray.Length > 1)
        {
            do
            {
                randomGuestIndex = Random.Range(0, guestSpriteArray.Length);

            } while (randomGuestIndex == m_LastGuestIndex);

            m_LastGuestIndex = randomGuestIndex;
        }

        m_SpriteRenderer.sprite = guestSpriteArray[randomGuestIndex];

        m_Aniamtor.SetTrigger(MetaData.k_Hash_Idle);
    }

    public void Exit()
    {
        m_Aniamtor.SetTrigger(MetaData.k_Hash_Active);
    }

    public void OnEnterFinish()
    {
        main.StartNextLevel();
    }

    public void OnExitFinish()
    {
        Enter();
    }
    
}
