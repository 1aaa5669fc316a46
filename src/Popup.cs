/*
 * Animates a popup between a hidden pose and a shown pose, each made of a local position and a
 * scale, over 0.5 s.
 */
using System;
using UnityEngine;

public class Popup : MonoBehaviour
{
	public Vector3 HidePosition;

	public Vector3 HidetScale;

	public Vector3 ShowPosition;

	public Vector3 ShowScale;

	public Action _OnStart;

	public Action _OnShowComplete;

	public Action _OnHideComplete;

	public void Hide()
	{
        // Hide always starts from the shown pose, whatever the current state. easeInBack pulls
        // back slightly before moving away, and _OnHideComplete is set as the move tween's
        // completion callback.
        base.transform.localPosition = this.ShowPosition;
        base.transform.localScale = this.ShowScale;
        LeanTween.scale(base.gameObject, this.HidetScale, 0.5f);
        LeanTween.moveLocal(base.gameObject, this.HidePosition, 0.5f).setEase(LeanTweenType.easeInBack).setOnComplete(this._OnHideComplete);
    }

	public void Show()
	{
        // The optional _OnStart runs before any transform change.
        if (this._OnStart != null)
        {
            this._OnStart();
        }
        base.transform.localPosition = this.HidePosition;
        base.transform.localScale = this.HidetScale;
        LeanTween.scale(base.gameObject, this.ShowScale, 0.5f);
        // easeOutBack overshoots the shown position and settles. _OnShowComplete is attached to
        // the move tween, not the scale tween; both last 0.5 s.
        LeanTween.moveLocal(base.gameObject, this.ShowPosition, 0.5f).setEase(LeanTweenType.easeOutBack).setOnComplete(this._OnShowComplete);
    }
}
