/*
 * Base for popups that slide in and out on a per-frame timer. Show or Hide(false) arms the timer
 * through SetupMoveAnimation and drives the shared popup veil. Each Update then runs
 * MoveAnimation, which passes subclass EnterAnim or ExitAnim a 0-to-1 progress, calls Gone once
 * during an exit, and deactivates the object when the exit ends.
 */
using UnityEngine;

public class PopUp : MonoBehaviour
{
    [HideInInspector] public bool showing;

    protected float timeTransition;
    protected float maxTimeTransition = 2f;
    protected float maxTimeTransitionExit = 0.8f;
    protected float goneTime;
    bool doneGone;

    public virtual void SetupMoveAnimation(bool _show)
    {
        showing = _show;

        if (_show)
            gameObject.SetActive(true);

        doneGone = false;

        timeTransition = showing ? maxTimeTransition : maxTimeTransitionExit;

        // The veil fades over a quarter of the enter time when showing and a third of it when
        // hiding. Both use maxTimeTransition, so with the defaults that is 0.5 s and about 0.67 s.
        Interface.instance.popupVeil.SetForPopup(_show, this, showing ? maxTimeTransition/4f : maxTimeTransition/3f);

        MelvovexAudio.WEvent(_show ? "popup_enter" : "popup_exit", 0f, 1f, 1f);
    }

    public virtual void ClickedVeil()
    {}

    public virtual void Update()
    {
        MoveAnimation();
    }

    public virtual void Show()
    {
        SetupMoveAnimation(true);
    }

    public virtual void Gone()
    {
    }

    public virtual void EnterAnim (float _prog)
    {

    }
    public virtual void ExitAnim(float _prog)
    {

    }

    public virtual void Hide(bool _instant = false)
    {
        if(!_instant)
            SetupMoveAnimation(false);
        else
        {
            // An instant hide skips the timer and turns off the veil directly.
            Interface.instance.popupVeil.gameObject.SetActive(false);
            gameObject.SetActive(false);
            showing = false;
            
        }
    }

    public virtual void MoveAnimation()
    {
        if (timeTransition > 0)
        {
            timeTransition = Mathf.Clamp(timeTransition - Time.deltaTime, 0, float.MaxValue);

            if (showing)
            {
                EnterAnim(1 - (timeTransition / maxTimeTransition));
            }
            else
            {
                // Progress counts up from 0 to 1. For example, 0.2 s into a 0.8 s exit,
                // timeTransition is 0.6 and ExitAnim gets 0.25.
                ExitAnim(1 - (timeTransition / maxTimeTransitionExit));
            }
            if (!doneGone)
            {
                // doneGone, reset on every setup, limits Gone to one call per exit. With goneTime
                // left at 0, it fires on the final frame.
                if (timeTransition <= goneTime && !showing)
                {
                    doneGone = true;
                    Gone();
                }
            }

            if (timeTransition <= 0)
            {
                if (!showing)
                {
                    gameObject.SetActive(false);

                }

            }
        }
    }
}
