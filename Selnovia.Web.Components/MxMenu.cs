/*
 * Empty subclass of MMenu; it adds no members, so it behaves as its base.
 */
using Selnovia.Blazor;

namespace Selnovia.Web.Components
{
    public class MxMenu : MMenu
    {
        public MxMenu()
        {
        }
    }
}
