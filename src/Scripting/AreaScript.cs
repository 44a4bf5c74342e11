
/*
 * Part of a static partial class that adds one private static string field, visible to every part
 * of the class.
 */
namespace CalveVan.Scripting
{
	public static partial class AreaScript
	{
		static string parent = "";
	}
}
