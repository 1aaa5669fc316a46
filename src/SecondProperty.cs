/*
 * Base for a second layer on a tile, holding its colour, level, on-top flag and owning tile. GC,
 * OnExecute, setInfo and SetPrimary are empty hooks for subclasses to override.
 */
using UnityEngine;

public class SecondProperty : Property, ISecondProperty
{
	public PropertyColor _color;

	public int _level = 1;

	[SerializeField]
	private bool _OnTop;

	[SerializeField]
	protected tk2dSprite render;

	public Tile parent;

	public PropertyColor color
	{
		get
		{
			return _color;
		}
		set
		{
			_color = value;
		}
	}

	public GameObject gameobject => base.gameObject;

	public int level
	{
		get
		{
			return _level;
		}
		set
		{
			_level = value;
		}
	}

	public bool OnTop
	{
		get
		{
			return _OnTop;
		}
		set
		{
			_OnTop = value;
		}
	}

	public Tile Parent
	{
		get
		{
			return parent;
		}
		set
		{
			parent = value;
		}
	}

	public virtual void GC()
	{
	}

	/// <summary>
	/// Returns false unless a subclass handles the execution.
	/// </summary>
	public virtual bool OnExecute(Tile _tile)
	{
		return false;
	}

	public virtual void setInfo()
	{
	}

	public void SetSprite(int id)
	{
		render.SetSprite(id);
	}

	public virtual void SetPrimary()
	{
	}
}
