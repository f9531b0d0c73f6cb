/*
 * Empty subclass of MTextarea; it adds no members, so it behaves as its base.
 */
using Selnovia.Blazor;

namespace Selnovia.Web.Components
{
    public class MxTextArea : MTextarea
    {
        public MxTextArea()
        {
        }
    }
}
