// Stand-in for the UI component library's popup service: confirm dialogs and snackbars,
// rendered by the one PopupProvider that the layout holds.
using BlazorComponent;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace Selnovia.Blazor
{
    public record SnackbarOptions(string Content, AlertTypes Type, bool Closeable, int Timeout);

    public interface IPopupService
    {
        /// <summary>
        /// Shows a confirm dialog and returns the user's answer.
        /// </summary>
        Task<bool> ConfirmAsync(string title, string content, AlertTypes type = AlertTypes.None);

        Task EnqueueSnackbarAsync(SnackbarOptions options);
    }

    public static class PopupServiceExtensions
    {
        public static Task EnqueueSnackbarAsync(this IPopupService service, string content, AlertTypes type = AlertTypes.None, bool closeable = false, int timeout = 4000)
        {
            return service.EnqueueSnackbarAsync(new SnackbarOptions(content, type, closeable, timeout));
        }
    }

    public class PopupService : IPopupService
    {
        public record Confirm(string Title, string Content, TaskCompletionSource<bool> Answer);

        public List<Confirm> Confirms { get; } = new();
        public List<SnackbarOptions> Snackbars { get; } = new();

        public event Func<Task> Changed;

        public async Task<bool> ConfirmAsync(string title, string content, AlertTypes type = AlertTypes.None)
        {
            var confirm = new Confirm(title, content, new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously));
            lock (Confirms) Confirms.Add(confirm);
            await NotifyAsync();
            var answer = await confirm.Answer.Task;
            lock (Confirms) Confirms.Remove(confirm);
            await NotifyAsync();
            return answer;
        }

        public async Task EnqueueSnackbarAsync(SnackbarOptions options)
        {
            lock (Snackbars) Snackbars.Add(options);
            await NotifyAsync();
            _ = Task.Delay(options.Timeout).ContinueWith(async _ =>
            {
                lock (Snackbars) Snackbars.Remove(options);
                await NotifyAsync();
            });
        }

        private Task NotifyAsync() => Changed?.Invoke() ?? Task.CompletedTask;
    }

    /// <summary>
    /// Renders the open confirms and snackbars of the popup service.
    /// </summary>
    public class PopupProvider : ComponentBase, IDisposable
    {
        [Inject] private IPopupService PopupService { get; set; }

        private PopupService Popups => (PopupService)PopupService;

        protected override void OnInitialized() => Popups.Changed += OnChanged;

        private Task OnChanged() => InvokeAsync(StateHasChanged);

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            List<PopupService.Confirm> confirms;
            List<SnackbarOptions> snackbars;
            lock (Popups.Confirms) confirms = Popups.Confirms.ToList();
            lock (Popups.Snackbars) snackbars = Popups.Snackbars.ToList();
            // Confirms lie above any dialog already open, as the library's popups do.
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "style", "position:relative;z-index:150");
            foreach (var confirm in confirms)
            {
                builder.OpenComponent<MDialog>(2);
                builder.AddComponentParameter(3, "Value", true);
                builder.AddComponentParameter(4, "MaxWidth", (StringNumber)400);
                builder.AddComponentParameter(5, "ChildContent", (RenderFragment)(body =>
                {
                    body.OpenElement(4, "h3");
                    body.AddContent(5, confirm.Title);
                    body.CloseElement();
                    body.OpenElement(6, "p");
                    body.AddContent(7, confirm.Content);
                    body.CloseElement();
                    AddButton(body, 8, "Cancel", () => confirm.Answer.TrySetResult(false));
                    AddButton(body, 9, "OK", () => confirm.Answer.TrySetResult(true));
                }));
                builder.CloseComponent();
            }
            builder.CloseElement();
            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "style", "position:fixed;bottom:8px;left:50%;transform:translateX(-50%);z-index:200");
            foreach (var snackbar in snackbars)
            {
                builder.OpenElement(12, "div");
                builder.AddAttribute(13, "class", "m-snack " + snackbar.Type.ToString().ToLowerInvariant());
                builder.AddAttribute(14, "role", "status");
                builder.AddAttribute(15, "style", "background:#333;color:#fff;padding:8px 16px;margin:4px;border-radius:4px");
                builder.AddContent(16, snackbar.Content);
                builder.CloseElement();
            }
            builder.CloseElement();
        }

        private void AddButton(RenderTreeBuilder builder, int sequence, string text, Action action)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<MButton>(0);
            builder.AddComponentParameter(1, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, action));
            builder.AddComponentParameter(2, "ChildContent", (RenderFragment)(b => b.AddContent(3, text)));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        public void Dispose() => Popups.Changed -= OnChanged;
    }
}

namespace Selnovia.Blazor.Popup.Components
{
    /// <summary>
    /// A component shown as a popup, visible until it closes itself.
    /// </summary>
    public class PopupComponentBase : ComponentBase
    {
        [Parameter] public bool Visible { get; set; } = true;

        protected virtual Task ClosePopupAsync()
        {
            Visible = false;
            StateHasChanged();
            return Task.CompletedTask;
        }
    }
}
