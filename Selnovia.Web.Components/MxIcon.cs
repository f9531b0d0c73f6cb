/*
 * Empty subclass of MIcon; it adds no members, so it behaves as its base.
 */
using Selnovia.Blazor;

namespace Selnovia.Web.Components
{
    public class MxIcon : MIcon
    {
        public MxIcon()
        {
        }
    }
}
