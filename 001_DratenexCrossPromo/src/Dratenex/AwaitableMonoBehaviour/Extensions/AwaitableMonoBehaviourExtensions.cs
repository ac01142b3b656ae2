// The view imports this namespace but uses none of its members, so it is declared here without any.
namespace Dratenex.AwaitableMonoBehaviour.Extensions
{
}
