// Stand-in for the GUIAnimator asset: the game only imports the namespace; a public type makes it exist for the compiler.
namespace GUIAnimator
{
    public static class GUIAnimatorNamespace { }
}
