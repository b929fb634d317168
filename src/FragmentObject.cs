/*
 * Each time it is enabled, a fragment picks a random sprite, a random position inside the stage's
 * player attack bounds and a random animation speed, and flips horizontally half the time.
 */
using System;
using UnityEngine;

public class FragmentObject : MonoBehaviour {
  public Sprite[] spriteArray;
  public SpriteRenderer spriterenderer;

  public Animator animator;

  public float animationMinSpeed = 1f;
  public float animationMaxSpeed = 1f;

  public void OnEnable() {
    OnReset();
  }

  public void OnReset() {
    spriterenderer.sprite = spriteArray[UnityEngine.Random.Range(0, spriteArray.Length)];
    transform.position = new Vector3(UnityEngine.Random.Range(SceneSingleton<StageManager>.Instance.playerAttackBounds.min.x, SceneSingleton<StageManager>.Instance.playerAttackBounds.max.x), UnityEngine.Random.Range(SceneSingleton<StageManager>.Instance.playerAttackBounds.min.y, SceneSingleton<StageManager>.Instance.playerAttackBounds.max.y), 0f);
    animator.speed = UnityEngine.Random.Range(animationMinSpeed, animationMaxSpeed);
    if( UnityEngine.Random.value < 0.5f ) {
      // The flip negates the current scale, so repeated resets keep toggling from whatever sign
      // the last one left.
      transform.localScale = new Vector3(-transform.localScale.x, transform.localScale.y, transform.localScale.z);
    }
  }
}
