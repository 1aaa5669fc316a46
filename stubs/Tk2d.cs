// Stand-in for 2D Toolkit (the sprite renderer and sprite animator): the members the game's scripts use.
// Sprites keep their collection, sprite id and colour; a played animation clip raises its event and
// then completes after ClipTime seconds of game time.
using System;
using UnityEngine;

public class tk2dSpriteCollectionData : MonoBehaviour {
}

public class tk2dSprite : MonoBehaviour {
	public tk2dSpriteCollectionData Collection;
	public int spriteId;
	public Color color = new Color(1f, 1f, 1f, 1f);

	public void SetSprite(int newSpriteId){ spriteId = newSpriteId; }

	public void SetSprite(tk2dSpriteCollectionData newCollection, int newSpriteId){
		Collection = newCollection;
		spriteId = newSpriteId;
	}
}

public class tk2dTextMesh : MonoBehaviour {
	public string text = "";
}

public class tk2dSpriteAnimationClip {
	public string name;
}

public class tk2dSpriteAnimator : MonoBehaviour {
	public static float ClipTime = 0.5f;
	public Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip> AnimationCompleted;
	public Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip, int> AnimationEventTriggered;
	tk2dSpriteAnimationClip playing;
	float clipTime;
	int eventFrame;
	bool evented;

	public void PlayFromFrame(string name, int frame){
		playing = new tk2dSpriteAnimationClip { name = name };
		clipTime = 0f;
		eventFrame = frame;
		evented = false;
	}

	void Update(){
		var clip = playing;
		if (clip == null) return;
		clipTime += Time.deltaTime;
		if (!evented && clipTime >= ClipTime / 2f) {
			evented = true;
			if (AnimationEventTriggered != null) AnimationEventTriggered(this, clip, eventFrame);
		}
		if (clipTime >= ClipTime && playing == clip) {
			playing = null;
			if (AnimationCompleted != null) AnimationCompleted(this, clip);
		}
	}
}
