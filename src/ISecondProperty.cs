/*
 * A tile's layer: its colour, level, whether it lies on top, and its owning tile, with calls to
 * execute and pool it.
 */
using UnityEngine;

public interface ISecondProperty
{
	PropertyColor color { get; set; }
	int level { get; set; }
	bool OnTop { get; set; }
	Tile Parent { get; set; }
	GameObject gameobject { get; }
	bool OnExecute(Tile _tile);
	void GC();
	void setInfo();
	void SetPrimary();
}
