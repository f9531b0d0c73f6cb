/*
 * Empty subclass of MCardTitle; it adds no members, so it behaves as its base.
 */
using Selnovia.Blazor;

namespace Selnovia.Web.Components
{
    public class MxCardTitle : MCardTitle
    {
        public MxCardTitle()
        {
        }
    }
}
