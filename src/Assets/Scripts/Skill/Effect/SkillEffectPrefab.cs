/*
 * Shared base for skill effect objects. It stores the damage factor, duration, range and caster
 * side, plus bubbleCount, which subclasses use as a 1-based level to index data tables.
 */
using UnityEngine;

public class SkillEffectPrefab : MonoBehaviour
{
  public float damageFactor;
  [HideInInspector]
  public float destroyTime;
  public float range;
  protected bool isCastedAI;
  [HideInInspector]
  public int bubbleCount = 1;

  public virtual void Initialize(bool isCastedAI = false) => this.isCastedAI = isCastedAI;

  public void SetDamageFactor(float factor) => this.damageFactor = factor;

  public void SetBubbleCount(int count) => this.bubbleCount = count;
}
