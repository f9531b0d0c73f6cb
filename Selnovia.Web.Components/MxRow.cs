/*
 * Empty subclass of MRow; it adds no members, so it behaves as its base.
 */
using Selnovia.Blazor;

namespace Selnovia.Web.Components
{
    public class MxRow : MRow
    {
        public MxRow()
        {
        }
    }
}
