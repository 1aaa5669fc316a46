using UnityEngine;

/// <summary>
/// Where a piece rests in its tile (just in front of the tile and its layers), and where a new
/// piece appears: one tile (0.48) higher.
/// </summary>
public class GameConfig
{
	public static readonly Vector3 RootPrimaryPropertyPosition = new Vector3(0f, 0f, -0.05f);
	public static readonly Vector3 RootSpawnPrimaryPropertyPosition = new Vector3(0f, 0.48f, -0.05f);
}
