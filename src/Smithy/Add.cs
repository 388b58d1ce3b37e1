/*
 * Declares an empty class with only a parameterless constructor and no state.
 */
namespace Smithy
{
	public class Add
	{
		public Add ()
		{
		}
	}
}
