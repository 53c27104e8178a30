/*
 * Base skill asset, with casting split between the player and the AI.
 */
using UnityEngine;

[System.Serializable]
public abstract class SkillData : ScriptableObject
{
    public string name;

    public abstract void Initialize();
    public abstract void Cast(int bubbleCount);
    public abstract void CastByAI(int bubbleCount);
}
