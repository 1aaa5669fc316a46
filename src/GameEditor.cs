/*
 * Editor helper that places special pieces by clicking. A first click selects a PrimaryProperty
 * collider tagged "property", and a later click on a collider tagged "tile" runs that tile's
 * current property. It then spawns a special piece of the tile's former color, whose kind follows
 * the selected property's effect. The selection is the only state kept between clicks. Key A logs
 * the result of isNomoremove, and key D restarts the level.
 */
using UnityEngine;

public class GameEditor : MonoBehaviour, IInput{

	[SerializeField]
	PrimaryProperty property;

	public Tile[] tiles;

	public int x;
	public int y;

	void Update(){

		if(Input.GetKeyDown(KeyCode.A)){
			Tile tile = TileController.GetTileAt (x,y);
			Debug.Log (GameplayController.isNomoremove ());
		}

		if(Input.GetKeyDown(KeyCode.D)){
			GameplayController.Instance.Restart ();
		}

	}

	public void BackPress(){

	}

	public void OnMouse(Vector3 mouseposition,Vector2 delta){

	}
	public void OnMouseDown(Vector3 mouseposition){
		// With nothing selected, the click only tries to pick a property, and a click on empty
		// space leaves the selection null.
		if(property == null){
			property = getProperty (mouseposition);
		}
		else if(property != null){
			PrimaryProperty _property = getProperty (mouseposition);

			// Clicking the already selected property deselects it.
			if (property == _property) {
				property = null;
				return;
			} else {
			
				// Another property becomes the new selection. Both lookups test the single
				// collider found at the point, so a click on a property finds no tile and stops
				// here.
				if (_property != null) {
					property = _property;
				}
			
				Tile tile = getTile (mouseposition);
				// A tile with no primary property is skipped, and the selection is kept for the
				// next click.
				if (tile != null && !tile.isNullPrimaryProperty ()) {
					// The color is read before ExecuteProperty, so the spawned special piece keeps
					// the tile's original color.
					PropertyColor color = tile.GetPrimaryColor ();
					tile.ExecuteProperty (true,true);

					switch (property.effect) {
					case PrimaryPropertyEffect.ROW:
						GameplayController.Instance.tilecontroller.SpawnSpecialPrimaryProperty (tile, color, MatchResult.MATCH4ROW);
						break;
					case PrimaryPropertyEffect.COLUMN:
						GameplayController.Instance.tilecontroller.SpawnSpecialPrimaryProperty (tile, color, MatchResult.MATCH4COLLUM);
						break;
					case PrimaryPropertyEffect.BOOM:
						GameplayController.Instance.tilecontroller.SpawnSpecialPrimaryProperty (tile, color, MatchResult.MATCH5OTHER);
						break;
					case PrimaryPropertyEffect.MAGIC:
						GameplayController.Instance.tilecontroller.SpawnSpecialPrimaryProperty (tile, color, MatchResult.MATCH5SAME);
						break;
					case PrimaryPropertyEffect.MAGICCOLOR:
						GameplayController.Instance.tilecontroller.SpawnSpecialPrimaryProperty (tile, color, MatchResult.MATCHMORE);
						break;
					}
					// The selection is cleared only after a piece has been spawned.
					property = null;
				}
			}


		}
	}

	public void OnMouseUp(Vector3 mouseposition,MouseState mousestate){
		Tile tile = getTile (mouseposition);
		if (tile != null) {
			Debug.Log (tile.primaryproperty);
		}
	}
		
	private PrimaryProperty getProperty(Vector3 mouseposition){
		PrimaryProperty ret = null;
		Collider2D collider = Physics2D.OverlapPoint (mouseposition);

		if(collider != null && collider.CompareTag("property")){
			ret = collider.GetComponent<PrimaryProperty> (); 
		}
		return ret;
	}

	private Tile getTile(Vector3 mouseposition){
		Tile ret = null;
		Collider2D collider = Physics2D.OverlapPoint (mouseposition);
		if(collider != null && collider.CompareTag("tile")){
			ret = collider.GetComponent<Tile> (); 
		}
		return ret;
	}
}
