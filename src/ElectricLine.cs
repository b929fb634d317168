/*
 * An electrified line segment that, once activated, turns on its trigger collider and cycles
 * through its active sprites every 0.1 seconds by calling itself again. Deactivation restores the
 * sprite captured in Awake, turns the collider off and cancels that loop. While the line is
 * active, a player who enters the trigger and is neither already electrified nor dead is
 * electrified and sent a 1000-damage hit. Init sets the starting frame and leaves the line
 * inactive.
 */
using UnityEngine;

public class ElectricLine : BaseObject
{
    private static readonly Color m_ElecColor = new Color(0.956f, 0.925f, 0.647f);
    private const float k_AnimationTime = 0.1f;

    public Sprite[] activeSpriteArray;
    public Transform bodyTransform;
    
    private Collider2D m_Collider;
    private SpriteRenderer m_SpriteRenderer;
    private Sprite m_NormalSprite;
    private bool m_IsActive;
    private int m_SpriteIndex;

    protected override void Awake()
    {
        m_SpriteRenderer = bodyTransform.GetComponent<SpriteRenderer>();
        m_Collider = GetComponent<Collider2D>();

        m_NormalSprite = m_SpriteRenderer.sprite;

        ChangeSortingOrder();

        invincible = true;
    }

    public void Init(int startSpriteIndexOffset)
    {
        base.Init();

        // The offset wraps into the sprite array, so lines given consecutive offsets start on
        // different frames; for example, offset 5 with 3 sprites starts at frame 2.
        m_SpriteIndex = startSpriteIndexOffset % activeSpriteArray.Length;
        SetDeactiveElectricity();
    }

    public void SetActiveElectricity()
    {
        m_IsActive = true;
        m_Collider.enabled = true;
        m_SpriteRenderer.sprite = activeSpriteArray[m_SpriteIndex];
        // Each call schedules the next one, so the frames keep cycling until
        // SetDeactiveElectricity cancels the invoke.
        Invoke("SetActiveElectricity", k_AnimationTime);
        ++m_SpriteIndex;
        if (m_SpriteIndex >= activeSpriteArray.Length)
        {
            m_SpriteIndex = 0;
        }
    }

    public void SetDeactiveElectricity()
    {
        m_IsActive = false;
        m_Collider.enabled = false;
        m_SpriteRenderer.sprite = m_NormalSprite;
        CancelInvoke("SetActiveElectricity");
    }

    private void ChangeSortingOrder()
    {
        // Objects lower on screen draw on top: y 1.5 gives order -150, and y -2 gives 200.
        m_SpriteRenderer.sortingOrder = (int)(transform.position.y * -100f);
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (m_IsActive && other.CompareTag("Player"))
        {
            Player player = other.GetComponentInParent<Player>();
            if (player.isElec || player.IsDead())
            {
                return;
            }

            player.StartElec(1f, m_ElecColor);

            HitInfo info = new HitInfo(1000, transform.position, Vector3.zero, 0f);
            player.OnHit(info);
        }
    }
}
