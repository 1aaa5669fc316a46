/*
 * Moves a boat one step along a ConveyorBelts loop, carrying the tile's primary piece and every
 * second property above index 0 to the next belt tile. Moving lifts these items off the current
 * tile. It then either slides them over (MovingBoat) or shrinks and regrows them at the target
 * (TeleBoat), chosen by the exit direction of the tile being left. Both paths take 0.13 s, after
 * which MovingComplete places the items on the new tile and makes that tile _TileParent.
 * BoatMovingCount goes up when each move starts and down when it ends, so it counts moves still in
 * flight.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Object2ndBoat : SecondProperty
{
	public Tile _TileParent;

	public int conveyorbeltIndex;

	public ConveyorBelts conveyorbelts;

    /// <summary>
    /// A scratch list reused by every move. It holds the lifted second properties until
    /// MovingComplete adds them back.
    /// </summary>
    private List<ISecondProperty> list2nd = new List<ISecondProperty>();

	public void Moving()
	{
        IPrimaryProperty primaryproperty = this._TileParent.primaryproperty;
        this.list2nd.Clear();
        int previousIndex = this.conveyorbeltIndex;
        // The index wraps around: on a belt of 6 tiles, index 5 advances to 0.
        this.conveyorbeltIndex = this.conveyorbeltIndex + 1;
        if (this.conveyorbeltIndex >= this.conveyorbelts.beltTiles.Count)
        {
            this.conveyorbeltIndex = 0;
        }
        // Index 1 is removed repeatedly, so the first second property stays. With 3 entries, for
        // example, entries 1 and 2 are lifted in that order.
        while (this._TileParent.SecondPropertyCount > 1)
        {
            this.list2nd.Add(this._TileParent.getSecondPropertyAt(1));
            this._TileParent.RemoveSecondProperty(1);
        }
        // The source tile is emptied and hidden right away, before any animation. The target only
        // becomes visible again in MovingComplete.
        this._TileParent.primaryproperty = null;
        this._TileParent.isInvisible = true;
        // The exit direction is read at the tile being left. A value above 0 teleports instead of
        // sliding.
        if (this.conveyorbelts.exitDir[previousIndex] <= 0)
        {
            this.MovingBoat(this.conveyorbelts.beltTiles[this.conveyorbeltIndex], primaryproperty);
        }
        else
        {
            this.TeleBoat(this.conveyorbelts.beltTiles[this.conveyorbeltIndex], primaryproperty);
        }
    }

	private void MovingBoat(Tile _targetTile, IPrimaryProperty primary)
	{
        this.Moving2nd(_targetTile);
        if (primary != null)
        {
            primary.isDrop = true;
        }
        GameplayController.getTileController.BoatMovingCount++;
        this.StopCoroutine("MovingPrimary");
        this.StartCoroutine(this.MovingPrimary(primary, _targetTile));
    }

	private void Moving2nd(Tile _targetTile)
	{
        for (int i = 0; i < this.list2nd.Count; i++)
        {
            this.list2nd[i].gameobject.transform.SetParent(_targetTile.transform);
            // Each item slides to the tile centre in 0.13 s and keeps its own z layer.
            LeanTween.moveLocal(this.list2nd[i].gameobject, new Vector3(0f, 0f, this.list2nd[i].gameobject.transform.localPosition.z), 0.13f);
        }
    }

	private IEnumerator MovingPrimary(IPrimaryProperty obj, Tile _targetTile)
	{
        if (obj != null)
        {
            obj.getGameObject().transform.SetParent(_targetTile.transform);
            obj.isDrop = true;
            LeanTween.moveLocal(obj.getGameObject(), GameConfig.RootPrimaryPropertyPosition, 0.13f);
        }
        yield return new WaitForSeconds(0.13f);
        // MovingComplete waits the same 0.13 s the tweens use, so the items land before they are
        // added back.
        this.MovingComplete(obj, _targetTile);
    }

	private void MovingComplete(IPrimaryProperty obj, Tile _targetTile)
	{
        _targetTile.isInvisible = false;
        // Items are added back in the order they were lifted, which keeps their stacking order.
        _targetTile.primaryproperty = obj;
        for (int i = 0; i < this.list2nd.Count; i++)
        {
            _targetTile.AddSecondProperyty(this.list2nd[i]);
        }
        this._TileParent = _targetTile;
        if (obj != null)
        {
            obj.isDrop = false;
        }
        GameplayController.getTileController.BoatMovingCount--;
    }

	private void TeleBoat(Tile _targetTile, IPrimaryProperty primary)
	{
        this.Tele2nd(_targetTile);
        if (primary != null)
        {
            primary.isDrop = true;
        }
        GameplayController.getTileController.BoatMovingCount++;
        this.StopCoroutine("TelePrimary");
        this.StartCoroutine(this.TelePrimary(primary, _targetTile));
    }

	private void Tele2nd(Tile _targetTile)
	{
        for (int i = 0; i < this.list2nd.Count; i++)
        {
            this.list2nd[i].gameobject.transform.SetParent(_targetTile.transform);
            GameObject gameobject = this.list2nd[i].gameobject;
            // The scale reaches zero after 0.065 s and ping-pongs back over the next 0.065 s, so
            // the position jump happens at the invisible midpoint. Each loop iteration captures
            // its own gameobject local, so each delayed call moves the right item.
            LeanTween.delayedCall(0.065f, () =>
            {
                gameobject.transform.localPosition = new Vector3(0f, 0f, gameobject.transform.localPosition.z);
            }
           );
            LeanTween.scale(gameobject, Vector3.zero, 0.065f).setLoopPingPong(1);
        }
    }

	private IEnumerator TelePrimary(IPrimaryProperty obj, Tile _targetTile)
	{
        // With no primary the coroutine still waits the full 0.13 s, so both cases take the same
        // time.
        if (obj == null)
        {
            yield return new WaitForSeconds(0.13f);
        }
        else
        {
            obj.getGameObject().transform.SetParent(_targetTile.transform);
            LeanTween.scale(obj.getGameObject(), Vector3.zero, 0.065f).setLoopPingPong(1);
            yield return new WaitForSeconds(0.065f);
            obj.getGameObject().transform.localPosition = GameConfig.RootPrimaryPropertyPosition;
            yield return new WaitForSeconds(0.065f);
        }
        this.MovingComplete(obj, _targetTile);
    }

	public override void GC()
	{
        UnityEngine.Object.Destroy(this.gameobject);
    }
}
