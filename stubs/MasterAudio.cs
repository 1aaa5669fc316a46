// Stand-in for DarkTonic's MasterAudio (the sound device): no sound is made; it keeps the bus
// volumes it was given and the names of the sounds it was asked to play.
using System.Collections.Generic;

namespace DarkTonic.MasterAudio {
	public static class MasterAudio {
		public static readonly Dictionary<string, float> BusVolumes = new Dictionary<string, float>();
		public static readonly List<string> Played = new List<string>();

		public static void SetBusVolumeByName(string busName, float volume){ BusVolumes[busName] = volume; }

		// Nothing is really playing, so there is nothing to stop.
		public static void StopBus(string busName){ }

		public static void PlaySound(string soundName){ Played.Add(soundName); }
	}
}
