/*
 * Flies an object from a position to a destination over one second, with a twelve-particle
 * white-star burst at the start. It then creates a honey panel on the given tile and returns
 * itself to the pool half a second later.
 */
using UnityEngine;
using System;

public class HoneyHolderEffect : Effect {
    private Vector3 midpos;

    public void Play(Tile tile, Vector2 position, Vector2 des) {
        transform.position = new Vector3(position.x, position.y, transform.position.z - 0.5f);
        EffectController.Instance.whitestar.transform.position = new Vector3(position.x, position.y, EffectController.Instance.whitestar.transform.position.z);
        EffectController.Instance.whitestar.Emit(12);

        // The arc bulges 0.24 toward the destination's side and rises 1 unit above the start.
        if (des.x < position.x) {
            midpos = new Vector3(position.x - 0.24f, position.y + 1f, transform.position.z - 0.5f);
        }
        else {
            midpos = new Vector3(position.x + 0.24f, position.y + 1f, transform.position.z - 0.5f);
        }

        LeanTween.moveSpline(gameObject, new Vector3[] { position, position, midpos, des, des }, 1f).setOnComplete(() => { Complete(tile); });
    }

    public void Complete(Tile tile) {
        GameplayController.getTileController.CreateHoneyPanel(tile, false);
        LeanTween.delayedCall(0.5f, GC);
    }

    public void GC() {
        EffectController.Instance.GC(EffectName.HONEYFLY, this);
    }
}
