/*
 * Gives an enemy soldier a shield that absorbs hits until its own hit points run out, after which
 * hits go to the inherited soldier logic. Init refills the shield, restores the shield sprite and
 * sets the move speed to shieldMoveSpeed. OnHit drains the shield; when it breaks, OnHit hides the
 * sprite, scatters the fragment group and switches the move speed to the inherited speed value.
 * The color overrides tint the shield sprite while it holds and defer to the base class after it
 * breaks.
 */
using UnityEngine;

public class ElectricShieldSoldier : ElectricSoldier {
	public SpriteRenderer shieldRenderer;
	public ShieldFragmentGroup shieldFragmentGroups;
	[Header("Electric Shield Soldier")]
	public int shieldHp = 1000;
	public float shieldMoveSpeed = 1;

	int m_ShieldHp;

	public override void Init ()
	{
		base.Init ();
		
		m_ItemDropHeight = 1f;
		m_ItemDropSpeed = 6f;
	
		m_ShieldHp = shieldHp;

		shieldRenderer.color = Color.white;
		shieldRenderer.sharedMaterial = m_DefaultMaterial;
		shieldRenderer.transform.rotation = Quaternion.AngleAxis (0, Vector3.forward);

		m_Speed = shieldMoveSpeed;
		m_FollowMove.ChangeSpeed(m_Speed);

		shieldRenderer.gameObject.SetActive (true);
	}
	
	public override bool OnHit(HitInfo info) {
		if (m_ShieldHp > 0) {
			if (IsHit(info)) {
				// Example: with shieldHp 1000, two hits of 600 leave 400 and then -200, so the
				// second hit breaks the shield and later hits reach base.OnHit.
				m_ShieldHp -= info.damage;

				if (m_ShieldHp > 0) {
					if (info.isContinuous)
						StartCoroutine (BlinkContinousHitColor ());
					else
						StartCoroutine (BlinkHitColor ());
				} else {
					Vector3 direction = info.direction;
					shieldRenderer.gameObject.SetActive(false);
					// A zero hit direction falls back to the line from the hit point to this
					// soldier, so the fragments fly away from the impact.
					if(direction == Vector3.zero) {
						direction = (transform.position - info.position).normalized;
					}
					shieldFragmentGroups.Init(transform.position, direction, speed);

					m_Speed = speed;
					m_FollowMove.ChangeSpeed(m_Speed);
				}
			}

			// Returns false whenever the shield was up at the start of the hit, including the hit
			// that breaks it, so base hit handling only begins with the next hit.
			return false;

		} else {
			return base.OnHit (info);
		}
	}

	protected override void SetNormalColor()
	{
		if (m_ShieldHp > 0) {
			shieldRenderer.color = Color.white;
			shieldRenderer.sharedMaterial = m_DefaultMaterial;
		} else {
			base.SetNormalColor ();
		}
	}
	
	protected override void SetHitColor() {
		if (m_ShieldHp > 0) {
			shieldRenderer.sharedMaterial = m_HitMaterial;
			
			shieldRenderer.sharedMaterial.SetFloat("_Alpha", 0f);
			shieldRenderer.sharedMaterial.SetFloat("_ColorR", 1f);
			shieldRenderer.sharedMaterial.SetFloat("_ColorG", 1f);
			shieldRenderer.sharedMaterial.SetFloat("_ColorB", 1f);
		} else {
			base.SetHitColor ();
		}
	}
	
	protected override void SetContinousHitColor()
	{
		if (m_ShieldHp > 0) {
			shieldRenderer.color = Color.red;
		} else {
			base.SetContinousHitColor ();
		}
	}
}
