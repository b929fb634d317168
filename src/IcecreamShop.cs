using UnityEngine;

/// <summary>
/// Ice-cream shop bonus round: a guest walks in and orders a cone of scoops, shown bottom to top;
/// the buttons (one per flavour, in icecreamSpriteArray order) stack the scoops. A finished cone
/// scores and the guest leaves, and the next guest walks in (IcecreamShopGuest chains its
/// animations and calls StartNextLevel once it stands at the counter). A wrong flavour spills the
/// cone, which is started again; a guest kept waiting past timeLimitPerOrder leaves unserved. In
/// infinity mode either mistake ends the round.
/// </summary>
public class IcecreamShop : BonusStage
{
    private const float k_ResultDelay = 3f;

    [Header("Game")]
    public int scorePerScoop = 10;
    /// <summary>
    /// Orders grow by one scoop after this many served guests, up to orderIcecreamArray's length.
    /// </summary>
    public int ordersPerScoopUp = 3;
    public float timeLimitPerOrder = 5f;

    public Sprite[] icecreamSpriteArray;
    public OrderIcecream[] orderIcecreamArray;
    public OrderIcecream[] madeIcecreamArray;
    public IcecreamShopGuest guest;

    public ImageAutoDeactive mentImageViewer;
    public Sprite successMentImage;
    public Sprite missImage;
    public Sprite timeOverImage;

    [Header("Audios")]
    public AudioClip scoopClip;
    public AudioClip missClip;
    public AudioClip orderSuccessClip;

    enum GameState
    {
        WaitGuest = 0,
        WaitInput,
        TimeOver
    }

    GameState m_CurrentGameState;
    int m_OrderScoopCount;
    int m_CurrentIndex;
    int m_ServedCount;
    float m_ElapseTimePerOrder;

    protected override void StartGame()
    {
        base.StartGame();

        m_ServedCount = 0;
        SetScoopsActive(orderIcecreamArray, 0);
        SetScoopsActive(madeIcecreamArray, 0);

        m_CurrentGameState = GameState.WaitGuest;
        guest.Enter();
    }

    /// <summary>
    /// Called by the guest once it stands at the counter: a new random order, an empty cone and a
    /// fresh waiting time.
    /// </summary>
    public void StartNextLevel()
    {
        if (m_IsGameTimeOver)
            return;

        m_OrderScoopCount = Mathf.Min(1 + m_ServedCount / Mathf.Max(1, ordersPerScoopUp), orderIcecreamArray.Length);

        for (int i = 0; i < m_OrderScoopCount; i++)
        {
            int flavour = Random.Range(0, icecreamSpriteArray.Length);
            orderIcecreamArray[i].SetIcecream(icecreamSpriteArray[flavour], flavour);
        }
        SetScoopsActive(orderIcecreamArray, m_OrderScoopCount);
        SetScoopsActive(madeIcecreamArray, 0);

        m_CurrentIndex = 0;
        m_ElapseTimePerOrder = 0f;
        m_CurrentGameState = GameState.WaitInput;
    }

    protected override void UpdateGame()
    {
        if (m_IsGameTimeOver || m_CurrentGameState != GameState.WaitInput)
            return;

        m_ElapseTimePerOrder += Time.deltaTime;
        if (m_ElapseTimePerOrder >= timeLimitPerOrder)
        {
            // The guest gives up and leaves without paying.
            SoundManager.Instance.PlayEffect(missClip);
            if (inInfinityMode)
            {
                StartGameTimeOver();
            }
            else
            {
                mentImageViewer.SetImage(missImage, 0.5f, null);
                SendGuestAway();
            }
        }
    }

    /// <summary>
    /// Button indices are flavour indices, so the buttons must be ordered like icecreamSpriteArray.
    /// </summary>
    protected override void OnGameButtonClick(int buttonIndex)
    {
        if (m_CurrentGameState != GameState.WaitInput)
            return;

        if (orderIcecreamArray[m_CurrentIndex].index != buttonIndex)
        {
            StartFail();
            return;
        }

        madeIcecreamArray[m_CurrentIndex].SetIcecream(icecreamSpriteArray[buttonIndex], buttonIndex);
        m_CurrentIndex++;
        SetScoopsActive(madeIcecreamArray, m_CurrentIndex);
        SoundManager.Instance.PlayEffect(scoopClip);

        if (m_CurrentIndex >= m_OrderScoopCount)
        {
            // Bigger cones are worth more: 3 scoops at the default 10 give 30.
            score += scorePerScoop * m_OrderScoopCount;
            m_ServedCount++;

            mentImageViewer.SetImage(successMentImage, 0.5f, null);
            SoundManager.Instance.PlayEffect(orderSuccessClip);
            SendGuestAway();
        }
    }

    protected override void StartGameTimeOver()
    {
        base.StartGameTimeOver();

        m_CurrentGameState = GameState.TimeOver;
        if (inInfinityMode)
        {
            mentImageViewer.SetImage(missImage, k_ResultDelay, GotoResult);
        }
        else
        {
            mentImageViewer.SetImage(timeOverImage, k_ResultDelay, GotoResult);
        }
    }

    /// <summary>
    /// A wrong flavour spills the cone: outside infinity mode the same order is made again from the
    /// bottom scoop.
    /// </summary>
    void StartFail()
    {
        SoundManager.Instance.PlayEffect(missClip);

        if (inInfinityMode)
        {
            StartGameTimeOver();
            return;
        }

        mentImageViewer.SetImage(missImage, 0.5f, null);
        m_CurrentIndex = 0;
        SetScoopsActive(madeIcecreamArray, 0);
    }

    /// <summary>
    /// The guest's exit animation brings in the next guest, whose arrival starts the next order.
    /// </summary>
    void SendGuestAway()
    {
        m_CurrentGameState = GameState.WaitGuest;
        guest.Exit();
    }

    void SetScoopsActive(OrderIcecream[] scoopArray, int activeCount)
    {
        for (int i = 0; i < scoopArray.Length; i++)
        {
            scoopArray[i].gameObject.SetActive(i < activeCount);
        }
    }
}
