/*
 * Asset storing a weapon's name, type, sword skill, and min/max damage and critical values.
 */
using UnityEngine;

[CreateAssetMenu]
public class WeaponData : ScriptableObject
{
    public string name;
    public WEAPON_TYPE type;
    public SWORD_SKILL swordSkill;
    public float minDamage;
    public float maxDamage;
    public float minCritical;
    public float maxCritical;
}
