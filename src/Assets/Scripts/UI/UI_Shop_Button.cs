/*
 * A press-and-release button that invokes OnPressUp. The press must start over the object while
 * the Button on the same GameObject is interactable. The release must also happen over the object
 * and stay less than 10 pixels from the press on each axis. Pointer enter and exit events track
 * whether the pointer is over the object; the down event saves the position and the up event
 * compares against it. A press that moves further, such as a drag, fires nothing.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UI_Shop_Button : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
{
    /// <summary>
    /// Invoked at most once per press, because isClicked is cleared just before the call.
    /// </summary>
    public UnityEngine.Events.UnityEvent OnPressUp;

    /// <summary>
    /// Set only by a valid press; cleared when OnPressUp fires and at the start of each new press.
    /// </summary>
    bool isClicked;
    bool isPointerEntered;
    Vector2 touchPos;
    /// <summary>
    /// Resets isClicked on every press, so an earlier unfinished press cannot fire. Needs a Button
    /// component on this GameObject for the interactable check.
    /// </summary>
    public void OnPointerDown(PointerEventData eventData)
    {
        isClicked = false;
        if (isPointerEntered && GetComponent<Button>().interactable)
        {
            isClicked = true;
            // Uses Input.mousePosition in screen pixels rather than the event data position;
            // OnPointerUp compares against the same source.
            touchPos = Input.mousePosition;
        }
    }
    public void OnPointerUp(PointerEventData eventData)
    {
        if (isPointerEntered)
        {
            if (isClicked)
            {
                // The inequalities are strict. For a press at (100, 200), x must be greater than
                // 90 and less than 110, and y greater than 190 and less than 210. A release at x =
                // 110 does nothing.
                if (Input.mousePosition.x > touchPos.x - 10)
                {
                    if (Input.mousePosition.x < touchPos.x + 10)
                    {
                        if (Input.mousePosition.y > touchPos.y - 10)
                        {
                            if (Input.mousePosition.y < touchPos.y + 10)
                            {
                                isClicked = false;
                                OnPressUp.Invoke();
                            }
                        }
                    }
                }
            }
        }
    }
    public void OnPointerEnter(PointerEventData eventData)
    {
        isPointerEntered = true;
    }
    /// <summary>
    /// Leaving before release cancels the press, because OnPointerUp requires isPointerEntered to
    /// be true.
    /// </summary>
    public void OnPointerExit(PointerEventData eventData)
    {
        isPointerEntered = false;
    }
}
