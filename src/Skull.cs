/*
 * Turns a defeated monster into a pooled skull pickup that flies to the on-screen skull counter
 * and credits the count when it lands. Start caches the sprite and subscribes Initialize to game
 * start, so the sprite shows again on each new run. SetSkull runs the coroutine, which takes these
 * steps. It works out the count and adds it to the result total at once. After a random delay, it
 * spawns a pooled Skull here and lets it fall under gravity for 0.3 s. It then makes the skull
 * kinematic and homes it toward the screen position for 0.5 s, returns it to the pool, and adds
 * the count to the game and quest slot 0.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Skull : MonoBehaviour {
    public Monster monster;

    public Rigidbody2D rb;
    public Collider2D col;
    public SpriteRenderer sr;
    public Sprite sprite_Skull;
    Sprite sprite_origin;

    void Start() {
        sprite_origin = sr.sprite;
        GameManager.instance.event_GameStart += Initialize;
    }

    public void Initialize() {
        sr.enabled = true;
        sr.sprite = sprite_origin;
    }

    public void SetSkull() {
        StartCoroutine(SkullCoroutine());
    }

    IEnumerator SkullCoroutine() {
        int skullCount = monster.skullCount;
        
        // Random.value is in [0,1], so a talent value of 0.25 gives a 25% chance of doubling, for
        // example from 3 to 6.
        if (Random.value < TalentManager.instance.GetValue(TALENT.GET_SKULL_UP)) {
            skullCount *= 2;
        }
        
        // The result total is credited before the flight, while the game and quest counts are only
        // credited after it.
        UIManager.instance.resultSkullCount += skullCount;

        yield return new WaitForSeconds(Random.Range(0.0f, 0.4f));
        SoundManager.instance.Play("ui_looting_start");
        
        Transform skull = PoolManager.instance.ActivateObject("Skull", null);
        skull.position = transform.position;
        skull.localRotation = transform.localRotation;
        
        Rigidbody2D rbSkull = skull.GetComponent<Rigidbody2D>();
        rbSkull.bodyType = RigidbodyType2D.Dynamic;
        rbSkull.gravityScale = 1f;
        
        // The monster's own skull sprite is hidden so that only the pooled copy is seen.
        sr.enabled = false;

        yield return new WaitForSeconds(0.3f);
        rbSkull.velocity = Vector2.zero;
        rbSkull.angularVelocity = 0f;
        // With velocity cleared and the body kinematic, gravity and collisions no longer move it,
        // so only the lerp below controls its position.
        rbSkull.bodyType = RigidbodyType2D.Kinematic;
        rbSkull.gravityScale = 0f;

        Vector3 targetPos = Camera.main.ScreenToWorldPoint(UIManager.instance.skullScreenPos);

        float t = 0f;

        while (t < 0.5f) {
            // Each frame closes deltaTime*8 of the remaining gap, about 13% at 60 fps, so the
            // skull eases in and is not guaranteed to reach the target exactly.
            rbSkull.position = Vector3.Lerp(rbSkull.position, targetPos, Time.deltaTime * 8f);
            // t*4 reaches 1 at t = 0.25, so from then on the rotation is fully upright.
            skull.localRotation = Quaternion.Lerp(skull.localRotation, Quaternion.identity, t * 4f);
            t += Time.deltaTime;
            yield return null;
            // The target is recomputed each frame so the skull keeps following the UI position if
            // the camera moves.
            targetPos = Camera.main.ScreenToWorldPoint(UIManager.instance.skullScreenPos);
        }

        SoundManager.instance.Play("ui_looting_laning");
        PoolManager.instance.DeactivateObject("Skull", skull.gameObject.name);
        
        GameManager.instance.skullCount += skullCount;
        QuestManager.instance.arrCurrentCount[0] += skullCount;
    }
}
