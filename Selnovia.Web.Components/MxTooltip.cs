/*
 * Tooltip that adds nothing to its base; the constructor is empty.
 */
using Selnovia.Blazor;

namespace Selnovia.Web.Components
{
    public class MxTooltip: MTooltip
    {
        public MxTooltip()
        {
        }
    }
}
