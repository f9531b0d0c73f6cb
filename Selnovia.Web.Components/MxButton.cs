/*
 * Empty subclass of MButton; it adds no members, so it behaves as its base.
 */
using Selnovia.Blazor;

namespace Selnovia.Web.Components
{
    public class MxButton : MButton
    {
        public MxButton()
        {
        }
    }
}
