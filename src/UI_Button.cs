/*
 * Wraps a Button so it fires OnPressDown on press and, when isAutoEnable is set, repeatedly while
 * held. Repeats come faster while GameManager's auto mode is on. Press and release also switch the
 * first pet's Action animation on and off. The repeat delays are only computed by GameStart, on
 * normal or PvP game start, so before that both are 0.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class UI_Button : MonoBehaviour, IPointerDownHandler, IPointerUpHandler {
    public bool isAutoEnable;
    [HideInInspector] public bool isPressed = false;
    public UnityEvent OnPressDown;
    public UnityEvent OnPressUp;
    
    private float clickedTime = 0f;
    private Button button;
    public float autoClickDelay = 0.01f;

    private float maxDelay;
    private float minDelay;
    private float clickDelay;

    void Start() {
        button = GetComponent<Button>();
        GameManager.instance.event_GameStart += GameStart;
        GameManager.instance.event_PvPGameStart += GameStart;
    }

    public void GameStart() {
        // With the default 0.01, minDelay is 0.0055 s and maxDelay is 0.018 s.
        minDelay = autoClickDelay - (autoClickDelay * 0.45f);
        maxDelay = autoClickDelay + (autoClickDelay * 0.8f);
    }

    void Update() {
        if (GameManager.instance.isAuto) {
            clickDelay = minDelay;
        } else {
            clickDelay = maxDelay;
        }

        // At 60 fps, deltaTime is about 0.0167. In auto mode a repeat fires every frame; otherwise
        // clickedTime must pass 0.018, which takes about two frames.
        if (isAutoEnable && button.interactable && isPressed && clickDelay < clickedTime) {
            OnPressDown.Invoke();
            clickedTime = 0f;
        }

        // The timer keeps running while the button is not pressed, so after a pause the first
        // repeat can fire on the first held frame.
        clickedTime += Time.deltaTime;
    }

    public void OnPointerDown(PointerEventData eventData) {
        if (button.interactable) {
            isPressed = true;
            OnPressDown.Invoke();

            // The pet's Action animation is tied only to auto-repeat buttons, and slot 0 may be
            // empty.
            if (isAutoEnable && GameManager.instance.playerController.arrPet[0] != null) {
                GameManager.instance.playerController.arrPet[0].animator.SetBool("Action", true);
            }
        }
    }

    public void OnPointerUp(PointerEventData eventData) {
        isPressed = false;
        OnPressUp.Invoke();

        if (isAutoEnable && GameManager.instance.playerController.arrPet[0] != null) {
            GameManager.instance.playerController.arrPet[0].animator.SetBool("Action", false);
        }
    }
}
