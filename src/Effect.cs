/*
 * Pooled visual effects for the board. Each is placed at a point, driven by LeanTween tweens or a
 * tk2d animation, and handed back to EffectController under its EffectName once finished. Several
 * also drive gameplay: ClearAllEffect executes both tiles and then the whole board from their
 * midpoint, ColorsExplosive fans light effects out to target tiles and later executes or re-checks
 * them, and FlyingStar spawns a special property on its target. ColorsExplosive and FlyingStar
 * clear GameplayController.AllowCallDrop while they run and set it again when done, setting
 * StartDrop on some of their paths.
 */
using UnityEngine;
using System.Collections.Generic;
public class CircleExplosive : Effect ,IEffect
{
   
  
    /// <summary>
    /// Length in seconds of the growth tween; the fade runs 0.15 s longer, and the fade's end
    /// recycles the effect.
    /// </summary>
    [SerializeField]
   
   
    float duration;
    /// <summary>
    /// Picks a sprite for each color; any other color returns before anything is placed or tweened.
    /// </summary>
    public void Play(Vector2 position, PropertyColor color)
    {
        var sprite = 0;
        switch (color)
        {
            case PropertyColor.BLUE:
                sprite = 71;
                break;
            case PropertyColor.LIGHTBLUE:
                sprite = 69;
                break;
            case PropertyColor.GREEN:
                sprite = 70;
                break;
            case PropertyColor.ORANGE:
                sprite =65;
                break;
            case PropertyColor.PURPLE:
                sprite = 64;
                break;
            case PropertyColor.RED:
                sprite = 67;
                break;
            case PropertyColor.YELLOW:
                sprite = 66;
                break;
            case PropertyColor.PINK:
                sprite =68;
                break;
            default:return;
        }
        // The new z comes from the current z on each call, so a reused instance sits 0.0001
        // further along z every time it plays.
        transform.position = new Vector3(position.x, position.y, transform.position.z-0.0001f);
        // Grows from 0.2 to 3 times unit scale, fifteenfold, while fading from full opacity to
        // none.
        transform.localScale = Vector3.one * 0.2f;
        render.SetSprite(sprite);
        render.color = new Color(1, 1, 1, 1);
        LeanTween.scale(gameObject,Vector3.one*3,duration);
        LeanTween.alpha(gameObject, 0, duration + 0.15f).setSprite().setOnComplete(GC);

    }
    public void GC()
    {
        EffectController.Instance.GC(EffectName.CIRCLE_EXPLOSIVE,this);
    }

   public void Play(Vector2 position, string name)
    {
        
    }

    public void OnComplete(tk2dSpriteAnimator ani, tk2dSpriteAnimationClip clip)
    {
        
    }

    public void EventTriggered(tk2dSpriteAnimator ani, tk2dSpriteAnimationClip clip, int f)
    {

    }
}

/// <summary>
/// Shared fields for the effects here: BoomEffect plays clips through animator, while
/// CircleExplosive, ColorsExplosive and FlyingStar draw through render.
/// </summary>
public class Effect : MonoBehaviour {
    [SerializeField]
    public tk2dSpriteAnimator animator;

    [SerializeField]
    public tk2dSprite render;




}
public class BoomEffect : Effect
{
    public void Play(Vector2 position,PropertyColor color)
    {
        // The clip name is built from the enum name, so PropertyColor.RED plays clip BOOM_RED;
        // every color needs a matching clip in the animator's library.
        var name="BOOM_"+color.ToString();
        if (animator != null)
        {
            transform.position = new Vector3(position.x, position.y, transform.position.z);
            animator.PlayFromFrame(name, 0);
            // Assigning rather than adding the handler means a reused instance never stacks
            // completion callbacks. The finished clip recycles the effect.
            animator.AnimationCompleted = this.OnComplete;
        }
    }
    void OnComplete(tk2dSpriteAnimator arg1,tk2dSpriteAnimationClip arg2 )
    {

        GC();
    }
    void GC()
    {
        EffectController.Instance.GC(EffectName.BOOM_EXPLOSIVE, this);
    }
}
public class ClearAllEffect : Effect
{
    public tk2dSprite obj1;
    public tk2dSprite obj2;

    public GameObject whiteflash;
    public GameObject whitecirle;

    /// <summary>
    /// Kept from Play so that Last clears the board from the same midpoint.
    /// </summary>
    Vector2 midpos;
    public void Play(Tile tile1,Tile tile2)
    {
        // Midpoint of the two tiles: tiles at (1,2) and (3,2) give (2,2). The effect keeps its own
        // z.
        midpos = new Vector2((tile1.transform.position.x + tile2.transform.position.x)/2, (tile1.transform.position.y + tile2.transform.position.y)/2);
        transform.position = new Vector3(midpos.x,midpos.y,transform.position.z);
        // The copies take their sprites from the tiles' property objects before the tiles are
        // executed below, so they show the two pieces flying together.
        var p1 = tile1.primaryproperty.getGameObject().GetComponent<tk2dSprite>();
        var p2 = tile2.primaryproperty.getGameObject().GetComponent<tk2dSprite>();
        obj1.SetSprite(p1.Collection, p1.spriteId);
        obj2.SetSprite(p2.Collection, p2.spriteId);
        obj1.transform.position = new Vector3(p1.transform.position.x, p1.transform.position.y, obj1.transform.position.z);
        obj2.transform.position = new Vector3(p2.transform.position.x, p2.transform.position.y, obj2.transform.position.z);
        obj1.gameObject.SetActive(true);
        obj2.gameObject.SetActive(true);
        // Both tiles are executed with both flags false while the copies carry the visuals.
        tile1.ExecuteProperty(false, false);
        tile2.ExecuteProperty(false, false);
        LeanTween.move(obj1.gameObject, new Vector3(midpos.x, midpos.y, obj1.transform.position.z), 0.2f);
        // Only obj2's arrival triggers Next; both moves last 0.2 s, so they arrive together.
        LeanTween.move(obj2.gameObject, new Vector3(midpos.x, midpos.y, obj2.transform.position.z), 0.2f).setOnComplete(Next);
    }
    void Next()
    {
        obj1.gameObject.SetActive(false);
        obj2.gameObject.SetActive(false);
        whitecirle.SetActive(true);
        whiteflash.SetActive(true);
        whitecirle.transform.localScale = Vector3.one;
        whiteflash.transform.localScale = Vector3.one;
        // Pulses the whole effect toward 1.3 times scale, 0.3 s per leg, ping-ponging for the
        // given loop count before Last runs.
        LeanTween.scale(gameObject, Vector3.one * 1.3f, 0.3f).setLoopPingPong(3).setOnComplete(Last);
    }
    void Last()
    {
        whiteflash.SetActive(false);
        // The circle's growth to 16 times scale and the board clear start together. Complete only
        // hides the circle and recycles the effect.
        LeanTween.scale(whitecirle, Vector3.one * 16, 0.6f).setOnComplete(Complete);
        GameplayController.Instance.tilecontroller.ExecuteAll(midpos);
    }
    void Complete()
    {
        whitecirle.SetActive(false);
        GC();
    }
    void GC()
    {
        EffectController.Instance.GC(EffectName.CLEARALL, this);
    }
}
public class ColorsExplosive : Effect
{
    [SerializeField]
    private Material root;
    [SerializeField]
    private Material top;
    [SerializeField]
    private float scrollSpeed;
    private float offset;
    public float duration;

    bool isNoMatch;
    /// <summary>
    /// Blocks drop calls first, then plays one light effect from position to each target and keeps
    /// the longest realduration as duration. Light durations 0.3 and 0.5 give duration 0.5 and a
    /// cleanup delay of 0.5 + 0.6 + 0.25 = 1.35 s. An empty target list gives 0.6 s.
    /// </summary>
    public void Play(Vector2 position,List<Tile> targetspos,PropertyColor color,MatchResult rs,PrimaryPropertyEffect effecttype = PrimaryPropertyEffect.MAGIC)
    {
        AudioController.PlaySFX("starbroken");
        GameplayController.AllowCallDrop = false;
        transform.position = new Vector3(position.x, position.y, transform.position.z-0.01f);
        // Reset because a pooled instance keeps the value from its last play, and the loop only
        // ever raises it.
        this.duration = 0;
        for (var a=0;a<targetspos.Count;a++)
        {
            var effect = EffectController.Instance.GetLightEffect();
            effect.Play(position, targetspos[a], color, rs,effecttype);
            if (duration < effect.realduration)
            {
                duration = effect.realduration;
            }
        }
        // MAGICCOLOR shows a sprite for each color; every other effect type uses one fixed sprite
        // id.
        if (effecttype == PrimaryPropertyEffect.MAGICCOLOR)
        {
            SetSprite(color);
        } else
        render.SetSprite(34);

        LeanTween.delayedCall(duration+0.6f + duration/2, () => GC(targetspos, color, rs,effecttype));
      
    }
    private void SetSprite(PropertyColor color)
    {
        switch (color)
        {
            case PropertyColor.BLUE:
                render.SetSprite(38);
                break;
            case PropertyColor.LIGHTBLUE:
                render.SetSprite(46);
                break;
            case PropertyColor.GREEN:
                render.SetSprite(37);
                break;
            case PropertyColor.ORANGE:
                render.SetSprite(40);
                break;
            case PropertyColor.PURPLE:
                render.SetSprite(42);
                break;
            case PropertyColor.RED:
                render.SetSprite(41);
                break;
            case PropertyColor.YELLOW:
                render.SetSprite(43);
                break;
            case PropertyColor.PINK:
                render.SetSprite(39);
                break;

        }
    }

    /// <summary>
    /// Scrolls the two materials' textures vertically in opposite directions at scrollSpeed units
    /// per second; offset keeps growing across plays.
    /// </summary>
    void Update()
    {
        offset += Time.deltaTime * scrollSpeed;
        root.SetTextureOffset("_MainTex", new Vector2(0, offset));
        top.SetTextureOffset("_MainTex", new Vector2(0, -offset));
    }

    /// <summary>
    /// Results whose underlying value is above zero, and any MAGICCOLOR play, get the tile pass 0.6
    /// s later; otherwise dropping is released at once. In both cases the effect goes back to the
    /// pool immediately, and the delayed Complete works from the captured arguments.
    /// </summary>
    private void GC(List<Tile> targetspos, PropertyColor color, MatchResult rs,PrimaryPropertyEffect effecttype)
    {
  
        if (rs > 0 || effecttype == PrimaryPropertyEffect.MAGICCOLOR)
        {
            LeanTween.delayedCall(0.6f, () => Complete(targetspos, color, rs,effecttype));
        }
        else {
            GameplayController.AllowCallDrop = true;
            GameplayController.StartDrop = true;
            }

        EffectController.Instance.GC(EffectName.COLORSEXPLOSIVE, this);
    }
    private void Complete(List<Tile> targetspos, PropertyColor color, MatchResult rs,PrimaryPropertyEffect effecttype)
    {

        
       // Drop calls are allowed again before the tiles are processed.
       GameplayController.AllowCallDrop = true;
        
        // isNoMatch starts true, and only a tile that still matches clears it. With an empty
        // target list, dropping starts at once.
        isNoMatch = true;
        for (var a = 0; a < targetspos.Count; a++)
        {
            ProcessTile(targetspos[a], color, rs,effecttype);
        }
        if (isNoMatch)
        {
            GameplayController.StartDrop = true;
        }
        
    }
    private void ProcessTile(Tile _tile, PropertyColor color, MatchResult rs,PrimaryPropertyEffect effecttype)
    {
        
        // A positive result executes every target. Otherwise each target is checked for a match,
        // and any match keeps Complete from starting the drop.
        if (rs > 0)
        {
            
            _tile.ExecuteProperty(false, true);
        }
        else if (_tile.MatchCheck(false) != MatchResult.UNMATCH)
        {
            isNoMatch = false;
        }

    }
}
/// <summary>
/// Flies a sprite from a point to a target tile, straight or along a curve, then scores and
/// upgrades that tile.
/// </summary>
public class FlyingStar : Effect
{
    [SerializeField]
    float duration;
    public PigeonCoopToolkit.Effects.Trails.Trail trail;
    public void Play(Vector2 position, Tile tiletarget, MatchResult rs, PropertyColor color, bool isTraight)
    {
        transform.position = new Vector3(position.x,position.y,transform.position.z);
        GameplayController.AllowCallDrop = false;
        render.gameObject.SetActive(true);
        // Straight flights take tween1. The curved tween2 also sets StartDrop when it lands; the
        // straight one does not.
        if (isTraight)
        {
            tween1( tiletarget, rs, color);
        }
        else
        {
            tween2(tiletarget, rs, color);
        }

    }
    void tween1(Tile tiletarget, MatchResult rs, PropertyColor color)
    {
        var targetpos = new Vector3(tiletarget.transform.position.x, tiletarget.transform.position.y, transform.position.z);
        LeanTween.move(gameObject, targetpos, duration).setOnComplete(() => complete(tiletarget, rs, color));


    }
    void tween2(Tile tiletarget, MatchResult rs, PropertyColor color)
    {
        // Vector2.Angle gives degrees, turned into radians for Mathf.Cos and Sin. The control point
        // is offset from the path's midpoint.
        var angle = Vector2.Angle(transform.position, tiletarget.transform.position) * Mathf.Deg2Rad;
        // dis is half the start-to-target distance, and the control point sits a further dis/2
        // from the midpoint. Vector2.Angle measures between the two positions as vectors from the
        // world origin. For start (1,0) and target (0,1): angle 90°, midpoint (0.5,0.5), dis about
        // 0.707, control point about (0.5,0.854).
        var dis = Vector2.Distance(transform.position,new Vector2((transform.position.x+tiletarget.transform.position.x)/2,(transform.position.y+tiletarget.transform.position.y)/2));
        var pos_x = (transform.position.x + tiletarget.transform.position.x) / 2 + Mathf.Cos(angle) * dis / 2;
        var pos_y = (transform.position.y + tiletarget.transform.position.y) / 2 + Mathf.Sin(angle) * dis / 2;
        var pos = new Vector3(pos_x, pos_y, transform.position.z);

        render.gameObject.SetActive(true);
        // Start and end are repeated because a LeanTween spline uses its first and last points
        // only as control points; doubling them makes the path begin and end on them. The end
        // point uses the tile's own z, unlike tween1.
        LeanTween.moveSpline(gameObject, new Vector3[]
      {
           transform.position,transform.position,pos,tiletarget.transform.position,tiletarget.transform.position
      }
        , duration).setOnComplete(() => {
            complete(tiletarget, rs, color);
            GameplayController.StartDrop = true;
                    });
       
    }
    void complete(Tile _tile, MatchResult rs, PropertyColor color)
    {
        // Adds 250 points, hides the star, spawns the special property for this result and color
        // on the target, and releases drop calls. Recycling waits for the trail's lifetime so the
        // trail can fade out first.
        GameplayController.SetScore(250);
        LeanTween.delayedCall(trail.TrailData.Lifetime, GC);
        render.gameObject.SetActive(false);
        GameplayController.getTileController.SpawnSpecialPrimaryProperty(_tile, color, rs);
        GameplayController.AllowCallDrop = true;
        AudioController.PlaySFX("Combo1");
    }
    void GC()
    {
        EffectController.Instance.GC(EffectName.FLYINGSTAR, this);
    }
}
