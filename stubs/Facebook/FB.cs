// Stand-in for the Facebook SDK's namespace Facebook.Unity: the game only names the namespace (its
// calls are compiled out, ONLY_FBTRACK is not defined), so FB stands here with no members.
namespace Facebook.Unity
{
    public static class FB
    {
    }
}
