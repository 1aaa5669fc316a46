/*
 * Keeps the sound and music button sprites matched to AudioController's two states. Start
 * subscribes to its OnSoundClick and OnMusicClick events before passing the current states back to
 * it, so any event those calls raise already reaches the handlers. The click methods flip a state,
 * and the handlers pick the on or off sprite id for the UI manager's audio buttons. OnDestroy
 * removes the handlers from the static events again.
 */
using UnityEngine;

public class SettingButton : MonoBehaviour {

	public int SoundOnSprite;
	public int SoundOffSprite;
	public int MusicOnSprite;
	public int MusicOffSprite;

	void Start(){
		AudioController.OnSoundClick += SetSoundSprite;
		AudioController.OnMusicClick += SetMusicSprite;
		AudioController.Sound (AudioController.isSoundOn ());
		AudioController.Music (AudioController.isMusicOn ());
	}

	void OnDestroy(){
		AudioController.OnSoundClick -= SetSoundSprite;
		AudioController.OnMusicClick -= SetMusicSprite;
	}

	public void SoundClick(){
		AudioController.Sound (!AudioController.isSoundOn ());
	}

	public void MusicClick(){
		AudioController.Music (!AudioController.isMusicOn ());
	}

	// EpisodeAudioButtons: 0 the sound button, 1 the music button.
	void SetSoundSprite(bool on){
		UIManager.instance.EpisodeAudioButtons [0].SetSprite (on ? SoundOnSprite : SoundOffSprite);
	}

	void SetMusicSprite(bool on){
		UIManager.instance.EpisodeAudioButtons [1].SetSprite (on ? MusicOnSprite : MusicOffSprite);
	}
}
