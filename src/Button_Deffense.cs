/*
 * Turns pointer events on the defense button into the player's guard state and the button's
 * cooldown. A press while the button is interactable starts guarding, sets the Guard animation
 * bool, calls Click_Deffense and lets the tutorial advance. Release clears both flags and starts a
 * 2 second cooldown. Entering the button with the mouse held guards again, but does not set the
 * animator bool.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class Button_Deffense : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler, IPointerEnterHandler {
    /// <summary>
    /// Set when a press lands while the button is not interactable, so that the matching release
    /// does not start a cooldown.
    /// </summary>
    public bool isClickInCooltime = false;

    public void OnPointerEnter(PointerEventData eventData) {
        if (UIManager.instance.button_Deffense.interactable && Input.GetMouseButton(0)) {
            GameManager.instance.playerController.isGaurd = true;
        }
    }

    public void OnPointerExit(PointerEventData eventData) {
        // Leaving the button drops guard, but the Guard animator bool stays until release.
        GameManager.instance.playerController.isGaurd = false;
    }

    public void OnPointerDown(PointerEventData eventData) {
        if (UIManager.instance.button_Deffense.interactable) {
            GameManager.instance.playerController.isGaurd = true;
            GameManager.instance.playerController.animator.SetBool("Guard", true);
            GameManager.instance.playerController.Click_Deffense();

            isClickInCooltime = false;
            UIManager.instance.isNextTutorial = true;
        } else {
            isClickInCooltime = true;
        }
    }

    public void OnPointerUp(PointerEventData eventData) {
        GameManager.instance.playerController.isGaurd = false;
        GameManager.instance.playerController.animator.SetBool("Guard", false);

        if (isClickInCooltime) {
            return;
        }

        // The cooldown starts on release, not on press. The null coroutine check keeps a running
        // cooldown from being restarted.
        if (UIManager.instance.iEnumeratorDeffenseCooltime == null && UIManager.instance.button_Deffense.interactable) {
            UIManager.instance.SetCooltimeDeffenseButton(2f);
        }
    }
}
