/*
 * An effect played at a point in a colour and driven by tk2d animation callbacks.
 */
using UnityEngine;

public interface IEffect
{
	void EventTriggered(tk2dSpriteAnimator ani, tk2dSpriteAnimationClip clip, int f);
	void GC();
	void OnComplete(tk2dSpriteAnimator ani, tk2dSpriteAnimationClip clip);
	void Play(Vector2 position, PropertyColor color);
}
