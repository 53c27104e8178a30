/*
 * Keeps hit-effect Animators positioned around a character and forwards simple calls to that
 * character's controller, the camera, the sound manager and the scene loader. Start records where
 * each effect sits relative to the character, and each effect method later fires that effect's
 * "Attack" trigger and moves it to the character's current position plus the stored offset. The
 * effect calls depend on Start having run first. If controller is null, or is neither a
 * PlayerController nor an AIController, the offsets stay at Vector3.zero and the effect methods do
 * nothing.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PlayerAnimationController : MonoBehaviour
{
    /// <summary>
    /// Its runtime type selects the branch in Start, the effect methods and LongAttack. When it is
    /// null, every method that forwards to it does nothing.
    /// </summary>
    public CharacterController controller;
    /// <summary>
    /// Used by CameraShake2 to CameraShake5. CameraShake uses the GameManager's camera instead.
    /// </summary>
    public CameraController camController;

    // Attack Effect
    private Vector3 swordAttack1Pos; // Player
    /// <summary>
    /// Offsets from the character to its effects, measured once in Start. Slot 1 belongs to the
    /// stab effect, slot 2 to the up effect and slot 3 to the down effect.
    /// </summary>
    private Vector3 swordAttack2Pos; // Player
    private Vector3 swordAttack3Pos; // Player

    /// <summary>
    /// Offsets for the two spear effects, measured the same way.
    /// </summary>
    private Vector3 spearAttack1Pos; // Player
    private Vector3 spearAttack2Pos; // Player

    /// <summary>
    /// Offset for the claw effect.
    /// </summary>
    private Vector3 clawAttackPos;

    private void Start()
    {
        // Attack Effect Pos
        if (controller != null)
        {
            if (controller is PlayerController)
            {
                // The offset is taken against GameManager.instance.playerController rather than
                // controller. The two should be the same object, or the effect will be placed
                // around the wrong character. Example: effect at (2,1,0) and player at (0,0,0)
                // gives an offset of (2,1,0).
                swordAttack1Pos = ((PlayerController)controller).ani_StabEffect.transform.position - GameManager.instance.playerController.transform.position;
                swordAttack2Pos = ((PlayerController)controller).ani_AttackEffectUp.transform.position - GameManager.instance.playerController.transform.position;
                swordAttack3Pos = ((PlayerController)controller).ani_AttackEffectDown.transform.position - GameManager.instance.playerController.transform.position;

                spearAttack1Pos = ((PlayerController)controller).ani_SpearAttack1.transform.position - GameManager.instance.playerController.transform.position;
                spearAttack2Pos = ((PlayerController)controller).ani_SpearAttack2.transform.position - GameManager.instance.playerController.transform.position;

                clawAttackPos = ((PlayerController)controller).ani_ClawAttack.transform.position - GameManager.instance.playerController.transform.position;
            }
            else if (controller is AIController)
            {
                // Same as the player branch, but measured against
                // GameManager.instance.aiController.
                swordAttack1Pos = ((AIController)controller).ani_StabEffect.transform.position - GameManager.instance.aiController.transform.position;
                swordAttack2Pos = ((AIController)controller).ani_AttackEffectUp.transform.position - GameManager.instance.aiController.transform.position;
                swordAttack3Pos = ((AIController)controller).ani_AttackEffectDown.transform.position - GameManager.instance.aiController.transform.position;

                spearAttack1Pos = ((AIController)controller).ani_SpearAttack1.transform.position - GameManager.instance.aiController.transform.position;
                spearAttack2Pos = ((AIController)controller).ani_SpearAttack2.transform.position - GameManager.instance.aiController.transform.position;

                clawAttackPos = ((AIController)controller).ani_ClawAttack.transform.position - GameManager.instance.aiController.transform.position;
            }

        }

    }

    public void Attack()
    {
        if(controller != null)
        {
            // Delegates entirely to the controller's own Attack.
            controller.Attack();
        }
    }

    public void CameraShake()
    {
        // Shakes the shared GameManager camera, so it works even when camController is unset.
        GameManager.instance.cameraController.Shake(0.3f, 0.5f);
    }

    public void CameraShake2()
    {
        // Uses the same arguments as CameraShake but targets the assigned camController.
        camController.Shake(0.3f, 0.5f);
    }

    public void CameraShake3()
    {
        camController.Shake(0.2f, 1.5f);
    }

    public void CameraShake4()
    {
        // CameraShake4 and CameraShake5 pass the same first argument and differ only in the
        // second.
        camController.Shake(0.003f, 4.0f);
    }

    public void CameraShake5()
    {
        camController.Shake(0.003f, 7.0f);
    }

    public void LongAttack()
    {
        if (controller != null)
        {
            // Only Boss_T4 and Boss_T5 respond. Any other controller type ignores this call.
            if (controller is Boss_T4)
            {
                ((Boss_T4)controller).LongAttack();
            }

            else if (controller is Boss_T5)
            {
                ((Boss_T5)controller).LongAttack();
            }
        }
    }

    public void T4_Boss_LeftDustExplosion()
    {
        // Casts without a type check, so controller must be a Boss_T4. Otherwise the cast throws
        // InvalidCastException.
        if(controller != null)
        {
            ((Boss_T4)controller).LeftDustExplosion();
        }
    }

    public void T4_Boss_RightDustExplosion()
    {
        // Same precondition as T4_Boss_LeftDustExplosion: controller must be a Boss_T4.
        if (controller != null)
        {
            ((Boss_T4)controller).RightDustExplosion();
        }
    }

    // Right Click - Stab Effect Call
    public void StabEffect()
    {
        if (controller != null)
        {
            // The trigger fires, then the effect is moved to the character's current position plus
            // swordAttack1Pos. Example: with offset (2,1,0) and the player now at (5,0,3), the
            // effect lands at (7,1,3).
            if(controller is PlayerController)
            {
                ((PlayerController)controller).ani_StabEffect.SetTrigger("Attack");
                ((PlayerController)controller).ani_StabEffect.transform.position = GameManager.instance.playerController.transform.position + swordAttack1Pos;
            }

            else if(controller is AIController)
            {
                ((AIController)controller).ani_StabEffect.SetTrigger("Attack");
                ((AIController)controller).ani_StabEffect.transform.position = GameManager.instance.aiController.transform.position + swordAttack1Pos;
            }
        }
    }

    // Right Click - AttackEffect_Down Call
    public void AttackEffect_Down()
    {
        if (controller != null)
        {
            // Pairs the down effect with swordAttack3Pos, which Start measured from that same
            // effect.
            if (controller is PlayerController)
            {
                ((PlayerController)controller).ani_AttackEffectDown.SetTrigger("Attack");
                ((PlayerController)controller).ani_AttackEffectDown.transform.position = GameManager.instance.playerController.transform.position + swordAttack3Pos;
            }

            else if (controller is AIController)
            {
                ((AIController)controller).ani_AttackEffectDown.SetTrigger("Attack");
                ((AIController)controller).ani_AttackEffectDown.transform.position = GameManager.instance.aiController.transform.position + swordAttack3Pos;
            }
        }
    }

    // Right Click - AttackEffect_Up Call
    public void AttackEffect_Up()
    {
        if (controller != null)
        {
            // Pairs the up effect with swordAttack2Pos.
            if (controller is PlayerController)
            {
                ((PlayerController)controller).ani_AttackEffectUp.SetTrigger("Attack");
                ((PlayerController)controller).ani_AttackEffectUp.transform.position = GameManager.instance.playerController.transform.position + swordAttack2Pos;
            }

            else if (controller is AIController)
            {
                ((AIController)controller).ani_AttackEffectUp.SetTrigger("Attack");
                ((AIController)controller).ani_AttackEffectUp.transform.position = GameManager.instance.aiController.transform.position + swordAttack2Pos;
            }
        }
    }

    // Spear - Attack Call
    public void SpearAttack1()
    {
        if (controller != null)
        {
            // Same trigger-then-reposition pattern, using the first spear effect and
            // spearAttack1Pos.
            if (controller is PlayerController)
            {
                ((PlayerController)controller).ani_SpearAttack1.SetTrigger("Attack");
                ((PlayerController)controller).ani_SpearAttack1.transform.position = GameManager.instance.playerController.transform.position + spearAttack1Pos;
            }

            else if (controller is AIController)
            {
                ((AIController)controller).ani_SpearAttack1.SetTrigger("Attack");
                ((AIController)controller).ani_SpearAttack1.transform.position = GameManager.instance.aiController.transform.position + spearAttack1Pos;
            }
        }
    }

    public void SpearAttack2()
    {
        if (controller != null)
        {
            // Same pattern, using the second spear effect and spearAttack2Pos.
            if (controller is PlayerController)
            {
                ((PlayerController)controller).ani_SpearAttack2.SetTrigger("Attack");
                ((PlayerController)controller).ani_SpearAttack2.transform.position = GameManager.instance.playerController.transform.position + spearAttack2Pos;
            }

            else if (controller is AIController)
            {
                ((AIController)controller).ani_SpearAttack2.SetTrigger("Attack");
                ((AIController)controller).ani_SpearAttack2.transform.position = GameManager.instance.aiController.transform.position + spearAttack2Pos;
            }
        }
    }

    // Claw - Attack Call
    public void ClawAttack()
    {
        if (controller != null)
        {
            // Same pattern, using the claw effect and clawAttackPos.
            if (controller is PlayerController)
            {
                ((PlayerController)controller).ani_ClawAttack.SetTrigger("Attack");
                ((PlayerController)controller).ani_ClawAttack.transform.position = GameManager.instance.playerController.transform.position + clawAttackPos;
            }

            else if (controller is AIController)
            {
                ((AIController)controller).ani_ClawAttack.SetTrigger("Attack");
                ((AIController)controller).ani_ClawAttack.transform.position = GameManager.instance.aiController.transform.position + clawAttackPos;
            }
        }
    }

    // Move Animation - Set Speed
    public void SetMoveSpeed(float speed)
    {
        if(controller != null)
        {
            // Needs an Animator on this same GameObject, fetched on every call. The speed is
            // written only while the Animator's "Move" bool is true, so calls made while not
            // moving leave moveSpeed unchanged.
            if (GetComponent<Animator>().GetBool("Move") == true)
            {
                controller.moveSpeed = speed;
            }
        }
    }

    public void PlaySoundGiantFootSetp()
    {
        // All sound methods below pass a fixed key to SoundManager.instance. What is played is
        // decided by that manager.
        SoundManager.instance.Play("named_giant_footstep");
    }

    public void PlaySoundBossSwing()
    {
        SoundManager.instance.Play("boss_common_swing");
    }

    public void PlaySoundT3BossSwing()
    {
        SoundManager.instance.Play("boss_T3_swing");
    }

    public void PlaySoundT3BossSteb()
    {
        SoundManager.instance.Play("boss_T3_steb");
    }

    public void PlaySoundClawSkill2_Normal()
    {
        SoundManager.instance.Play("skill_claw_wildbeating");
    }

    public void PlaySoundClawSkill2_Scratch()
    {
        SoundManager.instance.Play("skill_claw_wildbeating_l");
    }

    public void PlaySoundCommonExplosion()
    {
        SoundManager.instance.Play("boss_common_explosion");
    }

    public void PlaySoundT1BossRattling()
    {
        // Uses PlayRandom rather than Play, passing false as its second argument.
        SoundManager.instance.PlayRandom("boss_T1_rattling", false);
    }

    public void PlaySoundT2BossRattling()
    {
        // Same PlayRandom call as PlaySoundT1BossRattling, with the T2 key.
        SoundManager.instance.PlayRandom("boss_T2_rattling", false);
    }

    public void PlaySoundT1BossSteb()
    {
        SoundManager.instance.Play("boss_T2_swing");
    }

    public void PlaySoundT4BossLong()
    {
        // The T4 long and short rattling methods differ only in the key they pass.
        SoundManager.instance.Play("boss_T4_rattling_long");
    }

    public void PlaySoundT4BossShort()
    {
        SoundManager.instance.Play("boss_T4_rattling_short");
    }

    public void PlaySoundT1BossRattling1()
    {
        // Plays the single "boss_T1_rattling_1" key directly through Play, unlike
        // PlaySoundT1BossRattling.
        SoundManager.instance.Play("boss_T1_rattling_1");
    }

    public void PlaySoundNamedCommonDead()
    {
        SoundManager.instance.Play("named_common_dead");
    }

    public void PlaySound(string name)
    {
        // Plays any key the caller supplies, for sounds that have no dedicated method.
        SoundManager.instance.Play(name);
    }

    public void PlayBGM(string name)
    {
        // Routes to the manager's separate background-music path.
        SoundManager.instance.PlayBGM(name);
    }

    public void LoadScene(string name)
    {
        // SceneManager.LoadScene with only a name loads in Single mode, which unloads the current
        // scenes, including this object unless it is kept across loads.
        SceneManager.LoadScene(name);
    }
}
