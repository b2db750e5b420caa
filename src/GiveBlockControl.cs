/*
 * A block that, on each hit, lowers its value by the hit force, passes itself to
 * `GameController.giveValues`, spawns `giveEffect` offset by −2 on z, and explodes once its value
 * reaches zero or below.
 */
using UnityEngine;

public class GiveBlockControl : BoxControl
{
    public GameObject giveEffect;

    public override void registerHit(int force)
    {
        if (inert)
            return;
        //Prevent double tap;
        if (val <= 0)
            return;
        val -= force;
        GameController.getGameController().giveValues(gameObject);
        Instantiate(giveEffect, transform.position - new Vector3(0,0,2), giveEffect.transform.rotation); ;
        if (val <= 0)
            explode();
        decreaseValEffect();
    }
}
