using UnityEngine;
using System.Collections.Generic;

public enum EffectName {
	FLYINGTARGETOBJECT,
	FRUIT_EXPLOSIVE,
	CIRCLE_EXPLOSIVE,
	LINEEXPLOSIVE,
	BOOM_EXPLOSIVE,
	COLORSEXPLOSIVE,
	LIGHTEFFECT,
	RAINBOWEFFECT,
	FLYINGSTAR,
	HONEYFLY,
	TILEEFFECT,
	CLEARALL
}

/// <summary>
/// Hands out the board's effects, one pool per kind: an effect comes from its pool, or is cloned
/// from its prefab when the pool is empty, and goes back through GC when it ends.
/// </summary>
public class EffectController : MonoBehaviour {

	public static EffectController Instance;

	public GameObject FlyingTargetObjectPrefab;
	public GameObject FruitExplosivePrefab;
	public GameObject CircleExplosivePrefab;
	public GameObject LineExplosivePrefab;
	public GameObject BoomEffectPrefab;
	public GameObject ColorsExplosivePrefab;
	public GameObject LightEffectPrefab;
	public GameObject RainbowEffectPrefab;
	public GameObject FlyingStarPrefab;
	public GameObject HoneyHolderEffectPrefab;
	public GameObject TileEffectPrefab;
	public GameObject ClearAllEffectPrefab;

	public ParticleSystem whitestar;
	public ParticleSystem honey;
	public ParticleSystem chocolate;
	public ParticleSystem gumball;
	public ParticleSystem leaf;
	public ParticleSystem Bubble;
	public ParticleSystem stone;
	public ParticleSystem GQ;

	private Dictionary<EffectName, List<Effect>> stacks = new Dictionary<EffectName, List<Effect>>();
	// The tile effects on show, for ResetTileEffect.
	private List<Effect> tileeffects = new List<Effect>();

	void Awake () {
		Instance = this;
	}

	public FlyingTargetObject GetFlyingTargetObject()
	{
		return GetEffect(EffectName.FLYINGTARGETOBJECT, FlyingTargetObjectPrefab) as FlyingTargetObject;
	}
	public FruitExplosive GetFruitExplosive()
	{
		return GetEffect(EffectName.FRUIT_EXPLOSIVE, FruitExplosivePrefab) as FruitExplosive;
	}
	public Effect GetCircleExplosive()
	{
		return GetEffect(EffectName.CIRCLE_EXPLOSIVE, CircleExplosivePrefab);
	}
	public LineExplosive GetLineExplosive()
	{
		return GetEffect(EffectName.LINEEXPLOSIVE, LineExplosivePrefab) as LineExplosive;
	}
	public BoomEffect GetBoomEffect()
	{
		return GetEffect(EffectName.BOOM_EXPLOSIVE, BoomEffectPrefab) as BoomEffect;
	}
	public ColorsExplosive GetColorsExplosive()
	{
		return GetEffect(EffectName.COLORSEXPLOSIVE, ColorsExplosivePrefab) as ColorsExplosive;
	}
	public LightEffect GetLightEffect()
	{
		return GetEffect(EffectName.LIGHTEFFECT, LightEffectPrefab) as LightEffect;
	}
	public RainbowEffect GetRainbowEffect()
	{
		return GetEffect(EffectName.RAINBOWEFFECT, RainbowEffectPrefab) as RainbowEffect;
	}
	public Effect GetFlyingStar()
	{
		return GetEffect(EffectName.FLYINGSTAR, FlyingStarPrefab);
	}
	public Effect GetHoneyHolderEffect()
	{
		return GetEffect(EffectName.HONEYFLY, HoneyHolderEffectPrefab);
	}
	public Effect GetTileEffect()
	{
		Effect result = GetEffect(EffectName.TILEEFFECT, TileEffectPrefab);
		tileeffects.Add(result);
		return result;
	}
	public ClearAllEffect GetClearAllEffect()
	{
		return GetEffect(EffectName.CLEARALL, ClearAllEffectPrefab) as ClearAllEffect;
	}

	/// <summary>
	/// Takes the first effect of the kind's pool, or clones the prefab, and shows it.
	/// </summary>
	private Effect GetEffect(EffectName name, GameObject prefab)
	{
		Effect result;
		List<Effect> stack;
		if (stacks.TryGetValue(name, out stack) && stack.Count > 0)
		{
			result = stack[0];
			stack.RemoveAt(0);
		}
		else
		{
			result = Instantiate(prefab).GetComponent<Effect>();
		}
		result.gameObject.SetActive(true);
		return result;
	}

	/// <summary>
	/// Hides the effect and puts it back into its kind's pool.
	/// </summary>
	public void GC(EffectName name, Effect effect)
	{
		List<Effect> stack;
		if (!stacks.TryGetValue(name, out stack))
		{
			stack = new List<Effect>();
			stacks[name] = stack;
		}
		effect.gameObject.SetActive(false);
		stack.Add(effect);
		tileeffects.Remove(effect);
	}

	/// <summary>
	/// Returns every tile effect on show.
	/// </summary>
	public void ResetTileEffect()
	{
		for (int i = tileeffects.Count - 1; i >= 0; i--)
		{
			((TileEffect)tileeffects[i]).GC();
		}
	}
}
