/*
 * A goal counter icon: UpdateInfo shows the number left, or swaps it for a tick when the value is
 * negative; Bounce gives it a short pulse.
 */
using UnityEngine;

public class TargetObj : MonoBehaviour
{
	public tk2dSprite icon;

	public tk2dTextMesh num;

	public GameObject tick;

	public void UpdateInfo(int value)
	{
		if (value < 0)
		{
			tick.SetActive(value: true);
			num.gameObject.SetActive(value: false);
		}
		else
		{
			num.text = value.ToString();
		}
	}

	public void Bounce()
	{
		base.transform.localScale = Vector3.one;
		LeanTween.scale(base.gameObject, Vector3.one * 1.1f, 0.1f).setLoopPingPong(1);
	}
}
