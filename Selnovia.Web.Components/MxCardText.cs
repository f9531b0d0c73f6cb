/*
 * Empty subclass of MCardText; it adds no members, so it behaves as its base.
 */
using Selnovia.Blazor;

namespace Selnovia.Web.Components
{
    public class MxCardText : MCardText
    {
        public MxCardText()
        {
        }
    }
}
