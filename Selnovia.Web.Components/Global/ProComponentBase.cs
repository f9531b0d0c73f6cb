/*
 * Base component that resolves text through the injected I18n and re-renders when the culture
 * changes. It subscribes in OnInitialized and unsubscribes in Dispose, so the handler lives
 * exactly as long as the component.
 */
using BlazorComponent.I18n;
using Microsoft.AspNetCore.Components;

namespace Selnovia.Web.Global
{
    /// <summary>
    /// 页面与组件的基类：T(key) 取当前语言的文本，切换语言时重新渲染
    /// </summary>
    public class ProComponentBase : ComponentBase, IDisposable
    {
        [Inject]
        protected I18n I18n { get; set; }

        protected string T(string key) => I18n.T(key);

        protected override void OnInitialized()
        {
            I18n.CultureChanged += OnCultureChanged;
            base.OnInitialized();
        }

        private void OnCultureChanged() => InvokeAsync(StateHasChanged);

        public virtual void Dispose()
        {
            I18n.CultureChanged -= OnCultureChanged;
        }
    }
}
