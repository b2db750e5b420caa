// Stand-in for the UICoroutines helpers: the game only imports the namespace; a public type makes it exist for the compiler.
namespace UICoroutines
{
    public static class UICoroutinesNamespace { }
}
