/*
 * Applies a fixed-damage hit, set up by Init, to the BaseObject that owns any matching 2D collider
 * entering this trigger.
 */
using UnityEngine;

public class ExplosionHitTrigger : MonoBehaviour {
  private int m_Damage;
  private int m_BombId;
  private string m_WeaponId;

  public string[] targetTagArray;

  public void Init(int damage, int bombId, string weaponId, string[] targetTagArray) {
    m_Damage = damage;
    m_BombId = bombId;
    m_WeaponId = weaponId;
    this.targetTagArray = targetTagArray;
  }

  private void OnTriggerEnter2D(Collider2D other) {
    // A null or empty tag array matches every collider; otherwise one matching tag is enough.
    var isMatch = (targetTagArray == null || targetTagArray.Length == 0);
    if( !isMatch ) {
      for( int i = 0; i < targetTagArray.Length; i++ ) {
        if( other.CompareTag(targetTagArray[i]) ) {
          isMatch = true;
          break;
        }
      }
    }
    if( isMatch && other.isActiveAndEnabled ) {
      var target = other.GetComponentInParent<BaseObject>();
      // Each entering collider sends its own hit, so whether repeat hits on one target count
      // depends on the receiver's checks.
      if( target != null ) {
        target.OnHit(new HitInfo(m_Damage, transform.position, Vector3.zero, 0f, m_BombId, m_WeaponId, false, false));
      }
    }
  }
}
