// Stand-in for the Facebook SDK's MiniJSON (Facebook.MiniJSON): BingoEngine_Conan names the namespace, uses nothing in it.
namespace Facebook.MiniJSON
{
}
