/*
 * A destructible tree that blocks the path until it is killed. Hits the base class accepts add an
 * explosion and a camera shake. Dying plays the destroy animation and turns off the removable
 * collider and physics, and OnFinishDie hands off to the tutorial's after-destroy dialogue.
 */
using UnityEngine;

public class TreeObstacle : BaseObject
{
    public GameObject removableColliderObject;

    private Animator m_Animator;
    private Rigidbody2D m_Rigidbody;

    protected override void Awake()
    {
        base.Awake();

        m_Animator = GetComponent<Animator>();
        m_Rigidbody = GetComponent<Rigidbody2D>();
    }

    protected override void Start()
    {
        base.Start();

        // Start calls Init so the tree is standing when the scene begins.
        Init();
    }

    public override void Init()
    {
        base.Init();

        m_Animator.SetTrigger(MetaData.k_Hash_Idle);
        removableColliderObject.SetActive(true);
        m_Rigidbody.simulated = true;
    }

    public override bool OnHit(HitInfo info)
    {
        var result = base.OnHit(info);

        if (result)
        {
            SceneSingleton<ExplosionManager>.Instance.StartHitExplosion(info.position);
            SceneSingleton<CameraManager>.Instance.Shake(0.4f, 0.8f, 0.017f);
        }

        return result;
    }

    protected override void StartDie()
    {
        m_Animator.SetTrigger(MetaData.k_Hash_Destroy);
        removableColliderObject.SetActive(false);
        m_Rigidbody.simulated = false;
    }

    public void SetToDied()
    {
        // Shows the destroyed pose directly and turns off blocking, without any hit effects.
        m_Animator.SetTrigger(MetaData.k_Hash_Destroyed);
        removableColliderObject.SetActive(false);
        m_Rigidbody.simulated = false;
    }

    public void OnFinishDie()
    {
        SceneSingleton<TutorialManager>.Instance.AfterDestroyDialogue();
    }
}
