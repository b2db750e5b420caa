/*
 * A bomb block whose init value is both shown on its text and used as its blast strength.
 * Exploding spawns a pooled effect, registers the explosion, and hides the block and its collider
 * at once. The area effect, camera shake, bounce and destruction follow 0.15 s later in `destroy`.
 */
using UnityEngine;
using System.Collections;

public class GrapeBomb : BoxControl
{
    public TMPro.TextMeshPro bombText;
    int bombVal = 0;
    public override void init(int destVal, GameController gameController)
    {
        bombVal = destVal;
        bombText.text = bombVal + "";
        base.init(destVal, gameController);

    }

    public override void explodeEffects()
    {
        // `destroyBox` makes the explosion run only once, even if this is called again before the
        // object is destroyed.
        if (destroyBox)
            return;
        destroyBox = true;
        GameController gameController = GameController.getGameController();
        // The `BLACK_CHERRY_EXPLODE` type is shown with the `GRAPE_EXPLODE` asset, while every
        // other type uses its own pooled asset; both are placed 10 units further on z.
        if (explodeType == PooledAsset.BLACK_CHERRY_EXPLODE)
        {
            GameObject go = AssetPool.getPool().getAsset(PooledAsset.GRAPE_EXPLODE);
            go.transform.position = transform.position + new Vector3(0, 0, 10);
            go.gameObject.SetActive(true);
        }
        else
        {
            GameObject go = AssetPool.getPool().getAsset(explodeType);
            go.transform.position = transform.position + new Vector3(0, 0, 10);
            go.SetActive(true);
        }
        gameController.registerBlockExplode(gameObject, false, false, true);
        tweenContent.SetActive(false);
        GetComponent<Collider2D>().enabled = false;
        StartCoroutine(destroy(gameController));
    }

    /// <summary>
    /// Area damage uses `bombVal` from `init`, not the block's remaining value, and runs only after
    /// the 0.15 s delay, once the visuals have been removed.
    /// </summary>
    IEnumerator destroy(GameController gc)
    {
        yield return new WaitForSeconds(0.15f);
        gc.areaEffect(gameObject, bombVal);
        Camera.main.GetComponent<CameraEffects>().doMiniShake();
        gc.addExplodeBounce(1);
        Destroy(gameObject);
    }
}
