// Stand-in for the namespace Facebook.Unity (Facebook SDK for Unity): CNetworkManager names it in a
// using directive but calls nothing in it, so it holds no type.
namespace Facebook.Unity
{
}
