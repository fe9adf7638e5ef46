// Stand-in for the Com.Quavolio.VBL namespace (see README): Character.cs imports it and uses
// nothing from it. A namespace exists in an assembly only while it holds a type, so it holds this
// empty one.
namespace Com.Quavolio.VBL
{
	internal static class Placeholder
	{
	}
}
