/*
 * Moves the map pointer to a given point, keeping the pointer's own depth.
 */
using UnityEngine;

public class EpisodeController : MonoBehaviour {

	public Transform pointer;

	public void MapPointerPosition(Vector3 position){
		pointer.position = new Vector3 (position.x, position.y, pointer.position.z);
	}
}
