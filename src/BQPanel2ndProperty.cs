/*
 * When collected, destroys its whole game object instead of returning it anywhere.
 */
using UnityEngine;

public class BQPanel2ndProperty : SecondProperty
{
    public override void GC()
    {
       UnityEngine.Object.Destroy(this.gameobject);
    }
}
