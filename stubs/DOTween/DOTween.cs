// Stand-in for DOTween (DG.Tweening): the game only imports the namespace, so it holds one small enum.
namespace DG.Tweening
{
    public enum LoopType { Restart, Yoyo, Incremental }
}
