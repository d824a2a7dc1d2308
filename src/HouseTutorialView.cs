/*
 * Runs one house tutorial step that points at a trigger with an arrow, enables lock colliders and
 * moves the tutorial on when the trigger is tapped. OnEnable shows the arrow and starts its swing.
 * It also routes the trigger's input and drag callbacks to this view and hides the shared UI for a
 * draggable trigger. It turns the locks on and slides the global menu in after 0.3 seconds.
 * OnDisable hides the arrow, stops its tween and turns the lock colliders off.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HouseTutorialView : SimpleTutorialView
{
    [SerializeField]
    private UIButton triggerMenuBtn;

    [SerializeField]
    private UIBistateInteractivePanel globalMenu;

    [SerializeField]
    private List<BoxCollider> locks;

    [SerializeField]
    private PackedSprite arrow;

    [SerializeField]
    private AutoSpriteControlBase triggerToSet;

    [SerializeField]
    private GameObject commonUI;
    public float moveNextDelay = 3f;
    public bool moveNextDelayed = false;
    public bool activateLocksOnEnable = true;

    [SerializeField]
    private float oscillationPeriod = 0.25f;

    [SerializeField]
    private float oscillationAmplitude = 10f;

    protected override void OnEnable()
    {
        base.OnEnable();

        if (arrow != null)
        {
            arrow.gameObject.SetActiveRecursively(true);
            // The swing is skipped for near-zero amplitudes, such as 0.005.
            if (Mathf.Abs(oscillationAmplitude) > 0.01f)
                StartArrowAnimation();
        }

        // The inherited trigger is replaced, so taps and drags on triggerToSet reach this view's
        // delegates.
        if (triggerToSet != null)
        {
            this.trigger = triggerToSet;
            this.trigger.SetInputDelegate(this.InputDelegate);
            this.trigger.SetDragDropDelegate(this.DragDropDelegate);
        }

        if (trigger.IsDraggable)
        {
            commonUI.SetActiveRecursively(false);
        }
        else if (!commonUI.active)
        {
            commonUI.SetActiveRecursively(true);
        }

        // When this is false, the locks are turned on by the first tap instead.
        if (activateLocksOnEnable)
        {
            ActivateLocks(true);
        }

        if (globalMenu != null)
        {
            StartCoroutine(BringInGlobalMenu(0.3f));
        }
    }

    protected override void OnDisable()
    {
        if (arrow != null)
        {
            arrow.gameObject.SetActiveRecursively(false);
            // Removes the looping tween started in OnEnable, so each enable begins with a single
            // swing.
            iTween.Stop(arrow.gameObject);
        }

        // Turns off the lock colliders; a null entry is skipped here, as in ActivateLocks.
        foreach (var collider in locks)
        {
            if (collider != null)
            {
                collider.enabled = false;
            }
        }
    }

    private void StartArrowAnimation()
    {
        // With amplitude 10 and period 0.25, the arrow moves 10 local units in 0.25 seconds and
        // back, one cycle per 0.5 seconds.
        iTween.MoveBy(arrow.gameObject, iTween.Hash(
            "x",        oscillationAmplitude,
            "time",     oscillationPeriod,
            "islocal",  true,
            "looptype", iTween.LoopType.pingPong,
            "easetype", iTween.EaseType.linear
        ));
    }

    protected override void InputDelegate(ref POINTER_INFO ptr)
    {
        // Only taps on a non-draggable trigger count; draggable triggers are handled in
        // DragDropDelegate.
        if (!trigger.isDraggable && ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
        {
            // While the delay runs, the shared UI, the panel and the arrow are hidden so the step
            // looks finished.
            if (moveNextDelayed)
            {
                StartCoroutine(MoveNextDelayed(moveNextDelay));
                commonUI.SetActiveRecursively(false);
                panel.gameObject.SetActiveRecursively(false);
                if (arrow != null)
                {
                    arrow.renderer.enabled = false;
                }
            }
            else
            {
                controller.MoveNext();
            }

            if (!activateLocksOnEnable)
            {
                ActivateLocks(true);
            }

            if (triggerMenuBtn != null)
            {
                RotateMenuTriggerBtn();
            }
        }
    }

    protected override void DragDropDelegate(EZDragDropParams parms)
    {
        // Begin hides the arrow and DragExit shows it again; other drag events are ignored.
        switch (parms.evt)
        {
            case EZDragDropEvent.Begin:
                OnDragBegin();
                break;
            case EZDragDropEvent.DragExit:
                OnDragEnded();
                break;
        }
    }

    private IEnumerator MoveNextDelayed(float delay)
    {
        yield return new WaitForSeconds(delay);
        controller.MoveNext();
    }

    private IEnumerator BringInGlobalMenu(float delay)
    {
        yield return new WaitForSeconds(delay);
        globalMenu.BringIn();
    }

    private void ActivateLocks(bool toActivate)
    {
        foreach (var lck in locks)
        {
            if (lck != null)
            {
                lck.enabled = toActivate;
            }
        }
    }

    private void RotateMenuTriggerBtn()
    {
        // Turns the button by PI radians, a half turn, so a second call restores it.
        triggerMenuBtn.transform.RotateAroundLocal(Vector3.forward, (float) System.Math.PI);
    }

    private void OnDragBegin()
    {
        if (arrow != null)
        {
            arrow.renderer.enabled = false;
        }
    }

    private void OnDragEnded()
    {
        if (arrow != null)
        {
            arrow.renderer.enabled = true;
        }
    }
}
