/*
 * Empty subclass of MContainer; it adds no members, so it behaves as its base.
 */
using Selnovia.Blazor;

namespace Selnovia.Web.Components
{
    public class MxContainer : MContainer
    {
        public MxContainer()
        {
        }
    }
}
