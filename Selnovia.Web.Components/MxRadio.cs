/*
 * Empty subclass of MRadio; it adds no members, so it behaves as its base.
 */
using Selnovia.Blazor;

namespace Selnovia.Web.Components
{
    public class MxRadio<TValue> : MRadio<TValue>
    {
        public MxRadio()
        {
        }
    }
}
