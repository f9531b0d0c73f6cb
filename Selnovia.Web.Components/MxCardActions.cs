/*
 * Empty subclass of MCardActions; it adds no members, so it behaves as its base.
 */
using Selnovia.Blazor;

namespace Selnovia.Web.Components
{
    public class MxCardActions : MCardActions
    {
        public MxCardActions()
        {
        }
    }
}
