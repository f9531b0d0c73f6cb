/*
 * Renders no markup; during initialization it awaits InitAsync if one is supplied, and later
 * parameter changes do not run it again.
 */
using Microsoft.AspNetCore.Components;

namespace Selnovia.Web.Components
{
    /// <summary>
    /// 一次性非同步初始化指定的UI
    /// </summary>
    public class Once : ComponentBase
    {
        [Parameter]
        public Func<Task>? InitAsync { get; set; }
        protected override async Task OnInitializedAsync()
        {
            if (InitAsync!=null)
            {
                await InitAsync();
            }
        }
    }
}
