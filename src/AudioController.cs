/*
 * Keeps the music and sound-effect on/off settings in PlayerPrefs and applies them to the
 * MasterAudio BGM and SFX buses by setting bus volume to 1 or 0. Each toggle is then announced
 * through a static callback. The playback helpers pass clips to MasterAudio by name.
 */
using UnityEngine;
using System;

public class AudioController : MonoBehaviour {

	public const string KEY_MUSIC = "music";
	public const string KEY_SOUND = "sound";

	const string BGM = "BGM";
	const string SFX = "SFX";


	public static Action<bool> OnSoundClick;
	public static Action<bool> OnMusicClick;

	/// <summary>
	/// A stored 1 means off, while 0 or a missing key reads as on, so music and sound both default
	/// to on.
	/// </summary>
	public static bool isMusicOn(){
		if(PlayerPrefs.GetInt (KEY_MUSIC,0) == 1){
			return false;
		}else{
			return true;
		}
	}

	public static bool isSoundOn(){
		if(PlayerPrefs.GetInt (KEY_SOUND,0) == 1){
			return false;
		}else{
			return true;
		}
	}

	/// <summary>
	/// Same inverted encoding as isSoundOn: turning sound on stores 0 and turning it off stores 1.
	/// </summary>
	public static void Sound(bool state){
		if(state){
			PlayerPrefs.SetInt (KEY_SOUND, 0);
			DarkTonic.MasterAudio.MasterAudio.SetBusVolumeByName(SFX,1);
		}
		else{
			PlayerPrefs.SetInt (KEY_SOUND, 1);
			DarkTonic.MasterAudio.MasterAudio.SetBusVolumeByName(SFX,0);
		}
		OnSoundClick (state);
	}

	public static void Music(bool state){
		if (state) {
			PlayerPrefs.SetInt(KEY_MUSIC,0);
			DarkTonic.MasterAudio.MasterAudio.SetBusVolumeByName(BGM,1);
		} else {
			PlayerPrefs.SetInt(KEY_MUSIC,1);
			DarkTonic.MasterAudio.MasterAudio.SetBusVolumeByName(BGM,0);
		
		}
		OnMusicClick (state);
	}


	public static void PlayBGM(string name){
		// Stops everything on the BGM bus before starting the named clip.
		DarkTonic.MasterAudio.MasterAudio.StopBus(BGM);
		DarkTonic.MasterAudio.MasterAudio.PlaySound(name);
	}

	public static void PlaySFX(string name){
		DarkTonic.MasterAudio.MasterAudio.PlaySound(name);
	}
}
