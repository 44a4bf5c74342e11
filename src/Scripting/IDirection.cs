/*
 * One action that callers run through Perform, with no arguments.
 */
namespace CalveVan.Scripting
{
	public interface IDirection
	{
		void Perform();
	}
}
