/*
 * An empty class with only a parameterless constructor.
 */
namespace ZenveRel.Utils
{
    public class SortUtil
    {
        public SortUtil() { }
    }
}
