/*
 * Declares the base class that Operation derives from; it has only a parameterless constructor.
 */
namespace Smithy
{
    public class Term
    {
        public Term()
        {
        }
    }
}
