// Stand-in for PigeonCoopToolkit's Trails (a trail renderer): draws nothing, keeps its trail lifetime.
using System;
using UnityEngine;

namespace PigeonCoopToolkit.Effects.Trails {
	public class Trail : MonoBehaviour {
		public TrailData TrailData = new TrailData();
	}

	[Serializable]
	public class TrailData {
		public float Lifetime = 1f;
	}
}
