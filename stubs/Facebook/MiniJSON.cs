// Stand-in for the FB.MiniJSON namespace of the Facebook SDK (see README): three files import it
// and use nothing from it. A namespace exists in an assembly only while it holds a type, so it
// holds this empty one.
namespace FB.MiniJSON
{
	internal static class Json
	{
	}
}
