/*
 * Empty subclass of MSubheader; it adds no members, so it behaves as its base.
 */
using Selnovia.Blazor;

namespace Selnovia.Web.Components
{
    public class MxSubheader : MSubheader
    {
        public MxSubheader()
        {
        }
    }
}
