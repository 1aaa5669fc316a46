/*
 * Hands out reusable game pieces and takes them back, so they can be used again instead of created
 * each time. Each kind of piece has its own list and its own prefab. A getter removes the front
 * entry of its list, or clones the prefab when that list is empty. GC adds a given piece to the
 * end of the list picked by a PoolType and moves it under this object's transform. Several getters
 * always clone and never read a list. Border objects have a separate list and getter that also
 * sets the border's sprite.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Picks which list GC adds a piece to; each handled value maps to one list in GC's switch, and a
/// value with no case there leaves the piece unstored.
/// </summary>
public enum PoolType {
	NORMALPRIMARYPROPERTY,
	ROWPRIMARYPROPERTY,
	COLUMNPRIMARYPROPERTY,
	BOOMPRIMARYPROPERTY,
	MAGICPRIMARYPROPERTY,
	MAGICCOLORPRIMARYPROPERTY,
	OBJ12,
	OBJ17,
	OBJ18,
	OBJ50,
	OBJ77,
	OBJ89,
	OBJ97,
	OBJ106,
	OBJ107,
	OBJ117,
	OBJ120,
	OBJ121,
	OBJBG,
	OBJBA,
	OBJCAB3,
	OBJCQ,
	OBJGQ
}

public class Pool : MonoBehaviour {

	/// <summary>
	/// Set in Awake, so other scripts can reach the pool only after this component has woken; if
	/// several Pool components exist, the last one to wake is the one stored.
	/// </summary>
	public static Pool Instance;

	/// <summary>
	/// The lists are used first-in, first-out: getters take index 0 and GC appends, so the piece
	/// returned earliest is handed out first. A typed getter casts with `as`, so an entry of
	/// another subclass comes back as null.
	/// </summary>
	public List<PrimaryProperty> primaryPropertystack;
	public List<PrimaryProperty> rowprimarypropertystack;
	public List<PrimaryProperty> columnprimarypropertystack;
	public List<PrimaryProperty> boomprimarypropertystack;
	public List<PrimaryProperty> magicprimarypropertystack;
	public List<PrimaryProperty> magiccolorprimarypropertystack;
	public List<PrimaryProperty> Object17PrimaryPropertystack;
	public List<PrimaryProperty> Object18PrimaryPropertystack;
	public List<PrimaryProperty> Object50PrimaryPropertystack;
	public List<PrimaryProperty> Object77PrimaryPropertystack;
	public List<PrimaryProperty> Object89PrimaryPropertystack;
	public List<PrimaryProperty> Object97PrimaryPropertystack;
	public List<PrimaryProperty> ObjectGumBallPrimaryPropertystack;
	public List<PrimaryProperty> ObjectGumResultPrimaryPropertystack;
	public List<PrimaryProperty> Object12PrimaryPropertystack;
	public List<PrimaryProperty> Object117PrimaryPropertystack;
	public List<PrimaryProperty> Object107PrimaryPropertystack;
	public List<PrimaryProperty> Object121PrimaryPropertystack;
	public List<PrimaryProperty> Object120PrimaryPropertystack;
	public List<SecondProperty> Honeypanel2ndPropertystack;
	public List<SecondProperty> Object2ndBAstack;
	public List<SecondProperty> Object2ndGQstack;
	public List<SecondProperty> Object2ndCQstack;
	public List<SecondProperty> Object2ndCAB3stack;

	/// <summary>
	/// Cloned only when the matching list is empty. Each prefab needs a component implementing the
	/// interface its getter looks up, and for typed getters a component of the exact class, or the
	/// getter returns null.
	/// </summary>
	public GameObject PrimaryPropertyPrefab;
	public GameObject RowPrimaryPropertyPrefab;
	public GameObject ColumnPrimaryPropertyPrefab;
	public GameObject BoomPrimaryPropertyPrefab;
	public GameObject MagicPrimaryPropertyPrefab;
	public GameObject MagicColorPrimaryPropertyPrefab;
	public GameObject HoneyPanel2ndPropertyPrefab;
	public GameObject Object17PrimaryPropertyPrefab;
	public GameObject Object18PrimaryPropertyPrefab;
	public GameObject Object50PrimaryPropertyPrefab;
	public GameObject Object89PrimaryPropertyPrefab;
	public GameObject Object97PrimaryPropertyPrefab;
	public GameObject ObjectGumBallPrimaryPropertyPrefab;
	public GameObject ObjectGumResultPrimaryPropertyPrefab;
	public GameObject Object12PrimaryPropertyPrefab;
	public GameObject Object77PrimaryPropertyPrefab;
	public GameObject Object117PrimaryPropertyPrefab;
	public GameObject Object107PrimaryPropertyPrefab;
	public GameObject Object120PrimaryPropertyPrefab;
	public GameObject Object121PrimaryPropertyPrefab;
	public GameObject BQPanelPrefab;
	public GameObject Object2ndid7type1Prefab;
	public GameObject Object2ndidBAPrefab;
	public GameObject Object2ndidGQPrefab;
	public GameObject Object2ndidCQPrefab;
	public GameObject ObjectLine2ndPrefab;
	public GameObject Object2ndMovingPrefab;
	public GameObject Object2ndCAB3Prefab;
	public GameObject border;
	/// <summary>
	/// GetBorder takes borders from the front of this list.
	/// </summary>
	public List<GameObject> borderstack;
	/// <summary>
	/// Only publishes this component; no list is filled or prefab cloned ahead of time.
	/// </summary>
	void Awake () { 
		Instance = this;
	}
	public PrimaryProperty GetNormalPrimaryProperty()
	{
		// Each typed getter routes its own list and prefab through GetPrimaryProperty and narrows
		// the result with `as`; a component of a different class yields null, not an exception.
		return GetPrimaryProperty(primaryPropertystack,PrimaryPropertyPrefab) as PrimaryProperty;
	}
	public RowPrimaryProperty GetRowPrimaryProperty()
	{
		return GetPrimaryProperty(rowprimarypropertystack,RowPrimaryPropertyPrefab) as RowPrimaryProperty;
	}
	public ColumnPrimaryProperty GetColumnPrimaryProperty()
	{
		return GetPrimaryProperty(columnprimarypropertystack,ColumnPrimaryPropertyPrefab) as ColumnPrimaryProperty;
	}
	public BoomPrimaryProperty GetBoomPrimaryProperty()
	{
		return GetPrimaryProperty(boomprimarypropertystack,BoomPrimaryPropertyPrefab) as BoomPrimaryProperty;
	}
	public MagicPrimaryProperty GetMagicPrimaryProperty()
	{
		return GetPrimaryProperty(magicprimarypropertystack,MagicPrimaryPropertyPrefab) as MagicPrimaryProperty;
	}
	public MagicColorPrimaryProperty GetMagicColorPrimaryProperty()
	{
		return GetPrimaryProperty(magiccolorprimarypropertystack,MagicColorPrimaryPropertyPrefab) as MagicColorPrimaryProperty;
	}
	public Object17PrimaryProperty GetObject17PrimaryProperty()
	{
		return GetPrimaryProperty(Object17PrimaryPropertystack,Object17PrimaryPropertyPrefab) as Object17PrimaryProperty;
	}
	public Object18PrimaryProperty GetObject18PrimaryProperty()
	{
		return GetPrimaryProperty(Object18PrimaryPropertystack,Object18PrimaryPropertyPrefab) as Object18PrimaryProperty;
	}
	public Object50PrimaryProperty GetObject50PrimaryProperty()
	{
		return GetPrimaryProperty(Object50PrimaryPropertystack,Object50PrimaryPropertyPrefab) as Object50PrimaryProperty;
	}
	public Object77PrimaryProperty GetObject77PrimaryProperty()
	{
		return GetPrimaryProperty(Object77PrimaryPropertystack,Object77PrimaryPropertyPrefab) as Object77PrimaryProperty;
	}
	public Object89PrimaryProperty GetObject89PrimaryProperty()
	{
		return GetPrimaryProperty(Object89PrimaryPropertystack,Object89PrimaryPropertyPrefab) as Object89PrimaryProperty;
	}
	public Object97PrimaryProperty GetObject97PrimaryProperty()
	{
		return GetPrimaryProperty(Object97PrimaryPropertystack,Object97PrimaryPropertyPrefab) as Object97PrimaryProperty;
	}
	public ObjectGumBallPrimaryProperty GetObjectGumBallPrimaryProperty()
	{
		return GetPrimaryProperty(ObjectGumBallPrimaryPropertystack,ObjectGumBallPrimaryPropertyPrefab) as ObjectGumBallPrimaryProperty;
	}
	public ObjectGumResultPrimaryProperty GetObjectGumResultPrimaryProperty()
	{
		return GetPrimaryProperty(ObjectGumResultPrimaryPropertystack,ObjectGumResultPrimaryPropertyPrefab) as ObjectGumResultPrimaryProperty;
	}
	public Object12PrimaryProperty GetObject12PrimaryProperty()
	{
		return GetPrimaryProperty(Object12PrimaryPropertystack, Object12PrimaryPropertyPrefab) as Object12PrimaryProperty;
	}
	public Object117PrimaryProperty GetObject117PrimaryProperty()
	{
		return GetPrimaryProperty (Object117PrimaryPropertystack, Object117PrimaryPropertyPrefab) as Object117PrimaryProperty;
	}
	public Object107PrimaryProperty GetObject107PrimaryProperty()
	{
		return GetPrimaryProperty (Object107PrimaryPropertystack, Object107PrimaryPropertyPrefab) as Object107PrimaryProperty;
	}
	public Object120PrimaryProperty GetObject120PrimaryProperty()
	{
		return GetPrimaryProperty (Object120PrimaryPropertystack, Object120PrimaryPropertyPrefab) as Object120PrimaryProperty;
	}
	public Object121PrimaryProperty GetObject121PrimaryProperty()
	{
		return GetPrimaryProperty (Object121PrimaryPropertystack, Object121PrimaryPropertyPrefab) as Object121PrimaryProperty;
	}
	/// <summary>
	/// Returns a pooled piece if one is waiting, or a freshly cloned one, without resetting,
	/// activating or reparenting it. A reused piece still sits under the pool's transform with the
	/// state it had when given to GC. The caller must place it.
	/// </summary>
	private IPrimaryProperty GetPrimaryProperty(List<PrimaryProperty> PrimaryPropertystack, GameObject prefab)
	{
		IPrimaryProperty result = null;

		// An empty list falls through to cloning, so a getter still returns a piece the first time
		// it is called, before anything was handed back.
		if (PrimaryPropertystack.Count > 0)
		{
			result = PrimaryPropertystack [0];
			// Removing the entry means a piece is never held by the list and a caller at the same
			// time, unless it is given to GC twice.
			PrimaryPropertystack.RemoveAt (0);
			return result;
		}
		else
		{
			// The clone is created at the root of the scene, with no parent, and GetComponent
			// returns the first component on its root that implements IPrimaryProperty.
			GameObject go = Instantiate(prefab);
			return go.GetComponent<IPrimaryProperty>();
		}

	}
	public ISecondProperty getHoneypanel()
	{
		return getISecondProperty (Honeypanel2ndPropertystack, HoneyPanel2ndPropertyPrefab);
	}
	public ISecondProperty getObject2ndBA()
	{
		return getISecondProperty (Object2ndBAstack, Object2ndidBAPrefab);
	}
	public ISecondProperty getObject2ndCQ()
	{
		return getISecondProperty (Object2ndCQstack, Object2ndidCQPrefab);
	}
	public ISecondProperty getObject2ndGQ()
	{
		return getISecondProperty (Object2ndGQstack, Object2ndidGQPrefab);
	}
	/// <summary>
	/// Same reuse-or-clone rule as GetPrimaryProperty for second properties, but public and
	/// returning the interface without a cast.
	/// </summary>
	public ISecondProperty getISecondProperty(List<SecondProperty> list, GameObject prefab)
	{
		ISecondProperty result = null;
		if (list.Count > 0) 
		{
			result = list [0];
			list.RemoveAt (0);
		} 
		else 
		{
			result = Instantiate(prefab).GetComponent<ISecondProperty> ();
		}
		return result;
	}
	/// <summary>
	/// This getter and the next three always clone their prefab; GC has no case that stores these
	/// pieces, so every call makes a new object.
	/// </summary>
	public ISecondProperty GetObject2ndId7Type1()
	{
		return Instantiate(Object2ndid7type1Prefab).GetComponent<ISecondProperty> ();
	}
	public ISecondProperty getBQpanel()
	{
		return Instantiate(BQPanelPrefab).GetComponent<ISecondProperty>();
	}
	public ISecondProperty GetLine2ndObject()
	{
		return Instantiate(ObjectLine2ndPrefab).GetComponent<ISecondProperty>();
	}
	public ISecondProperty Get2ndBoat()
	{
		return Instantiate(Object2ndMovingPrefab).GetComponent<ISecondProperty>();
	}
	public ISecondProperty Get2ndCAB3()
	{
		return getISecondProperty (Object2ndCAB3stack, Object2ndCAB3Prefab);
	}
	/// <summary>
	/// Takes a piece back for reuse. The piece is cast to PrimaryProperty or SecondProperty to
	/// match the target list, appended, then reparented under this object. Passing true keeps its
	/// world position, rotation and scale, so it does not jump on screen when it moves under the
	/// pool. The piece is not deactivated here. For example, after GC(PoolType.ROWPRIMARYPROPERTY,
	/// piece) on an empty row list, the next GetRowPrimaryProperty returns that same piece.
	/// </summary>
	public void GC(PoolType type,Object obj)
	{
		switch (type)
		{
		case PoolType.NORMALPRIMARYPROPERTY:
			{
				primaryPropertystack.Add(obj as PrimaryProperty);
				// Count-1 is the entry just added, so the reparented object is the one passed in.
				primaryPropertystack[primaryPropertystack.Count-1].transform.SetParent(transform,true);
				break;
			}
		case PoolType.ROWPRIMARYPROPERTY:
			{
				rowprimarypropertystack.Add(obj as PrimaryProperty);
				rowprimarypropertystack[rowprimarypropertystack.Count-1].transform.SetParent(transform,true);
				break;
			}
		case PoolType.COLUMNPRIMARYPROPERTY:
			{
				columnprimarypropertystack.Add(obj as PrimaryProperty);
				columnprimarypropertystack[columnprimarypropertystack.Count-1].transform.SetParent(transform,true);
				break;
			}
		case PoolType.BOOMPRIMARYPROPERTY:
			{
				boomprimarypropertystack.Add(obj as PrimaryProperty);
				boomprimarypropertystack[boomprimarypropertystack.Count-1].transform.SetParent(transform,true);
				break;
			}
		case PoolType.MAGICPRIMARYPROPERTY:
			{
				magicprimarypropertystack.Add(obj as PrimaryProperty);
				magicprimarypropertystack[magicprimarypropertystack.Count-1].transform.SetParent(transform,true);
				break;
			}
		case PoolType.MAGICCOLORPRIMARYPROPERTY:
			{
				magiccolorprimarypropertystack.Add(obj as PrimaryProperty);
				magiccolorprimarypropertystack[magiccolorprimarypropertystack.Count-1].transform.SetParent(transform,true);
				break;
			}
		case PoolType.OBJ17:
			{
				Object17PrimaryPropertystack.Add(obj as PrimaryProperty);
				Object17PrimaryPropertystack[Object17PrimaryPropertystack.Count-1].transform.SetParent(transform,true);
				break;
			}
		case PoolType.OBJ18:
			{
				Object18PrimaryPropertystack.Add(obj as PrimaryProperty);
				Object18PrimaryPropertystack[Object18PrimaryPropertystack.Count-1].transform.SetParent(transform,true);
				break;
			}
		case PoolType.OBJ50:
			{
				Object50PrimaryPropertystack.Add(obj as PrimaryProperty);
				Object50PrimaryPropertystack[Object50PrimaryPropertystack.Count-1].transform.SetParent(transform,true);
				break;
			}
		case PoolType.OBJ89:
			{
				Object89PrimaryPropertystack.Add(obj as PrimaryProperty);
				Object89PrimaryPropertystack[Object89PrimaryPropertystack.Count-1].transform.SetParent(transform,true);
				break;
			}
		case PoolType.OBJBA:
			{
				// The BA, GQ, CQ and CAB3 cases feed the lists that getObject2ndBA,
				// getObject2ndGQ, getObject2ndCQ and Get2ndCAB3 read.
				Object2ndBAstack.Add(obj as SecondProperty);
				Object2ndBAstack[Object2ndBAstack.Count-1].transform.SetParent(transform,true);
				break;
			}
		case PoolType.OBJGQ:
			{
				Object2ndGQstack.Add(obj as SecondProperty);
				Object2ndGQstack[Object2ndGQstack.Count-1].transform.SetParent(transform,true);
				break;
			}
		case PoolType.OBJCQ:
			{
				Object2ndCQstack.Add(obj as SecondProperty);
				Object2ndCQstack[Object2ndCQstack.Count-1].transform.SetParent(transform,true);
				break;
			}
		case PoolType.OBJ77:
			{
				Object77PrimaryPropertystack.Add(obj as PrimaryProperty);
				Object77PrimaryPropertystack[Object77PrimaryPropertystack.Count-1].transform.SetParent(transform,true);
				break;
			}
		case PoolType.OBJ106:
			{
				// OBJ106 fills the list that GetObjectGumResultPrimaryProperty draws from.
				ObjectGumResultPrimaryPropertystack.Add(obj as PrimaryProperty);
				ObjectGumResultPrimaryPropertystack[ObjectGumResultPrimaryPropertystack.Count-1].transform.SetParent(transform,true);
				break;
			}
		case PoolType.OBJ97:
			{
				Object97PrimaryPropertystack.Add(obj as PrimaryProperty);
				Object97PrimaryPropertystack[Object97PrimaryPropertystack.Count-1].transform.SetParent(transform,true);
				break;
			}
		case PoolType.OBJCAB3:
			{
				Object2ndCAB3stack.Add(obj as SecondProperty);
				Object2ndCAB3stack[Object2ndCAB3stack.Count-1].transform.SetParent(transform,true);
				break;
			}
		case PoolType.OBJ117:
			{
				Object117PrimaryPropertystack.Add(obj as PrimaryProperty);
				Object117PrimaryPropertystack[Object117PrimaryPropertystack.Count-1].transform.SetParent(transform,true);
				break;
			}
		case PoolType.OBJ120:
			{
				Object120PrimaryPropertystack.Add(obj as PrimaryProperty);
				Object120PrimaryPropertystack[Object120PrimaryPropertystack.Count-1].transform.SetParent(transform,true);
				break;
			}
		case PoolType.OBJ121:
			{
				Object121PrimaryPropertystack.Add(obj as PrimaryProperty);
				Object121PrimaryPropertystack[Object121PrimaryPropertystack.Count-1].transform.SetParent(transform,true);
				break;
			}
		}
	}
	/// <summary>
	/// Returns an active border showing sprite spriteid, taken from borderstack or cloned from the
	/// border prefab.
	/// </summary>
	public GameObject GetBorder(int spriteid)
	{
		GameObject result = null;
		// A reused border keeps whatever parent it already has; only a new clone is placed under
		// the tile controller's border parent.
		if (borderstack.Count>0) 
		{ 
			result = borderstack[0];
			borderstack.RemoveAt (0);
		}
		else
		{
			result = Instantiate(border);
			// SetParent with one argument keeps the world position, but localPosition is
			// overwritten further down, so the clone ends up at its parent's origin.
			result.transform.SetParent(GameplayController.getTileController.borderparent);
		}
		// spriteid is passed to tk2dSprite.SetSprite as an index into the sprite's current
		// collection.
		result.GetComponent<tk2dSprite>().SetSprite(spriteid);
		// Set after parenting so a border, new or reused, lands at the origin of its parent.
		result.transform.localPosition = Vector3.zero;
		// Activated here, so a border that was inactive when put back in borderstack is shown
		// again.
		result.SetActive(true);
		return result;
	}
}
