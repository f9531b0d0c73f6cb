/*
 * Empty subclass of MRadioGroup; it adds no members, so it behaves as its base.
 */
using Selnovia.Blazor;

namespace Selnovia.Web.Components
{
    public class MkRadioGroup<TValue> : MRadioGroup<TValue>
    {
        public MkRadioGroup()
        {
        }
    }
}
