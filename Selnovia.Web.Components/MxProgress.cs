/*
 * Empty subclass of MProgressLinear; it adds no members, so it behaves as its base.
 */
using Selnovia.Blazor;

namespace Selnovia.Web.Components
{
    public class MxProgress : MProgressLinear
    {
        public MxProgress()
        {
        }
    }
}
