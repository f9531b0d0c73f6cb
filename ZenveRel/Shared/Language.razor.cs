/*
 * Renders a div holding one link per culture that the injected I18n service supports, and hands a
 * clicked culture to the parent through OnLanguageChanged. Actually switching the language is left
 * to whoever handles that callback.
 */
using BlazorComponent.I18n;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Selnovia.Blazor;
using Selnovia.Web.Global;
using Selnovia.Web.Services;
using ZenveRel.Model.VM;
using ZenveRel.Services;
using System;
using System.Threading.Tasks;

namespace ZenveRel.Shared
{
    public class Language : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            // The sequence numbers 1 to 4 repeat on every pass on purpose, so Blazor's diffing
            // sees each link as the same static position inside a loop.
            foreach (var culture in I18n.SupportedCultures)
            {
                builder.OpenElement(1, "a");
                builder.AddAttribute(2, "href", "#;");
                // In C# 5 and later, foreach gives each pass its own culture variable, so each
                // lambda reports the culture of its own link.
                builder.AddAttribute(3, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SwitchLanguage(culture)));
                builder.AddContent(4, culture.Name);
                builder.CloseElement();
            }
            builder.CloseElement();
        }

        [Parameter] public EventCallback<System.Globalization.CultureInfo> OnLanguageChanged { get; set; }
        /// <summary>
        /// If no parent bound OnLanguageChanged, InvokeAsync on the default EventCallback completes
        /// without doing anything.
        /// </summary>
        private async Task SwitchLanguage(System.Globalization.CultureInfo culture)
        {
            await OnLanguageChanged.InvokeAsync(culture);
        }


        [Inject]
        private GlobalConfig GlobalConfig { get; set; }
        /// <summary>
        /// Supplies the SupportedCultures list that BuildRenderTree enumerates.
        /// </summary>
        [Inject]
        private I18n I18n { set; get; }
        [Inject]
        private TransmitterSetServices TransmitterSetSer { get; set; }
        [Inject]
        private SystemIDServices SystemIdSer { get; set; }
        [Inject]
        private CallRecordServices CallRecordSer { get; set; }
        [Inject]
        private FunctuinSetServices FunSetSer { get; set; }
        [Inject]
        private PasswordServices PwdSer { get; set; }
        [Inject]
        private AvaloniaFileService FileService { get; set; }
        [Inject]
        private IPopupService PopupService { get; set; }
        [Inject]
        private IDispatchService<VMMsgData> DispatchService { get; set; }
        [Inject]
        private NavigationManager NavMan { get; set; }
        [Inject]
        private ISessionStorageService SessionStorageSer { get; set; }
        [Inject]
        private ILocalStorageService LocalStorageSer { get; set; }


    }
}
