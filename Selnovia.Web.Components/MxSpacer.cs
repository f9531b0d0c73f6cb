/*
 * Empty subclass of MSpacer; it adds no members, so it behaves as its base.
 */
using Selnovia.Blazor;

namespace Selnovia.Web.Components
{
    public class MxSpacer : MSpacer
    {
        public MxSpacer()
        {
        }
    }
}
