// Stand-in for the UI component library (Selnovia.Blazor / BlazorComponent), which no registry serves here.
// Only the types and parameters that the project's files use; every control renders plain HTML.
using System.Runtime.CompilerServices;
using System.Text;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Selnovia.Blazor.Utils;

namespace BlazorComponent
{
    public enum AlertTypes { None, Success, Info, Warning, Error }

    public enum JustifyTypes { Start, Center, End, SpaceBetween, SpaceAround }

    public enum AlignTypes { Start, Center, End, Baseline, Stretch }

    public enum TextAlignTypes { Left, Right, Center }

    public enum Size { XSmall, Small, Normal, Large, XLarge }

    /// <summary>
    /// A number or a text, such as 12 or "auto".
    /// </summary>
    public class StringNumber
    {
        private readonly string value;

        private StringNumber(string value) => this.value = value;

        public static implicit operator StringNumber(string value) => new(value);
        public static implicit operator StringNumber(int value) => new(value.ToString());
        public static implicit operator StringNumber(double value) => new(value.ToString(System.Globalization.CultureInfo.InvariantCulture));

        public override string ToString() => value;
    }

    public class StringEnum<TEnum> where TEnum : struct, Enum
    {
        private readonly string value;

        private StringEnum(string value) => this.value = value;

        public static implicit operator StringEnum<TEnum>(TEnum value) => new(value.ToString().ToLowerInvariant());
        public static implicit operator StringEnum<TEnum>(string value) => new(value);

        public override string ToString() => value;
    }

    /// <summary>
    /// What a rule returns: a message (T0) when it is broken, or a bool (T1).
    /// </summary>
    public class StringBoolean
    {
        private readonly object value;

        private StringBoolean(object value) => this.value = value;

        public bool IsT0 => value is string;
        public string AsT0 => value as string;
        public bool IsT1 => value is bool;
        public bool AsT1 => value is true;

        public static implicit operator StringBoolean(bool value) => new(value);
        public static implicit operator StringBoolean(string message) => new(message);
    }

    public class TextFieldNumberProperty
    {
        public decimal? Min { get; set; }
        public decimal? Max { get; set; }
        public decimal? Step { get; set; }
    }

    public class ModalActionEventArgs : EventArgs { }

    /// <summary>
    /// The attributes that a menu's activator spreads on its element.
    /// </summary>
    public class ActivatorProps
    {
        public Dictionary<string, object> Attrs { get; } = new();
    }

    /// <summary>
    /// Named lists of css classes: "" for the root element, other names for inner parts.
    /// </summary>
    public class CssProvider
    {
        private readonly Dictionary<string, List<Action<CssBuilder>>> parts = new();

        public CssProvider Merge(Action<CssBuilder> build) => Merge("", build);

        public CssProvider Merge(string name, Action<CssBuilder> build)
        {
            if (!parts.TryGetValue(name, out var list))
            {
                parts[name] = list = new List<Action<CssBuilder>>();
            }
            list.Add(build);
            return this;
        }

        public string GetClass(string name = "")
        {
            var builder = new CssBuilder();
            if (parts.TryGetValue(name, out var list))
            {
                list.ForEach(build => build(builder));
            }
            return builder.ToString();
        }
    }

    public abstract class BDomComponentBase : ComponentBase
    {
        private readonly Dictionary<string, object> values = new();

        [Parameter] public string Class { get; set; }
        [Parameter] public string Style { get; set; }
        [Parameter] public RenderFragment ChildContent { get; set; }
        [Parameter(CaptureUnmatchedValues = true)] public IDictionary<string, object> Attributes { get; set; }

        protected CssProvider CssProvider { get; } = new();

        protected override void OnInitialized()
        {
            SetComponentCss();
            base.OnInitialized();
        }

        protected virtual void SetComponentCss() { }

        protected T GetValue<T>(T defaultValue = default, [CallerMemberName] string name = null, bool disableIListAlwaysNotifying = false)
        {
            return values.TryGetValue(name, out var value) ? (T)value : defaultValue;
        }

        protected void SetValue<T>(T value, [CallerMemberName] string name = null, bool shouldRender = true)
        {
            values[name] = value;
        }

        /// <summary>
        /// Opens the root element with its classes, style and the captured attributes that an element can hold.
        /// </summary>
        protected void OpenRoot(RenderTreeBuilder builder, string tag, string css, string style = null)
        {
            builder.OpenElement(0, tag);
            builder.AddMultipleAttributes(1, (Attributes ?? new Dictionary<string, object>())
                .Where(a => a.Value is string or bool or int or double or decimal
                    || a.Key.StartsWith("on") && (a.Value is Delegate || a.Value.GetType().Name.StartsWith("EventCallback")))
                .Select(a => new KeyValuePair<string, object>(a.Key.ToLowerInvariant(), a.Value is int or double or decimal ? a.Value.ToString() : a.Value)));
            builder.AddAttribute(2, "class", string.Join(" ", new[] { css, CssProvider.GetClass(), Class }.Where(c => !string.IsNullOrEmpty(c))));
            var styles = string.Join(";", new[] { style, Style }.Where(s => !string.IsNullOrEmpty(s)));
            if (styles.Length > 0)
            {
                builder.AddAttribute(3, "style", styles);
            }
        }
    }
}

namespace Selnovia.Blazor.Utils
{
    public class CssBuilder
    {
        private readonly List<string> classes = new();

        public CssBuilder Add(string name)
        {
            if (!string.IsNullOrEmpty(name))
            {
                classes.Add(name);
            }
            return this;
        }

        public CssBuilder AddIf(string name, Func<bool> condition) => condition() ? Add(name) : this;

        public CssBuilder AddFirstIf(params (string name, Func<bool> condition)[] choices)
        {
            var first = choices.FirstOrDefault(c => c.condition());
            return first.name == null ? this : Add(first.name);
        }

        public CssBuilder AddTextColor(string color) => string.IsNullOrEmpty(color) ? this : Add(color + "--text");

        public override string ToString() => string.Join(" ", classes);
    }
}

namespace BlazorComponent.I18n
{
    using System.Globalization;
    using System.Text.Json;

    /// <summary>
    /// The texts of each culture; T gives the current culture's text of a key, or the key.
    /// </summary>
    public class I18n
    {
        private readonly Dictionary<string, IReadOnlyDictionary<string, string>> locales = new();

        public CultureInfo Culture { get; private set; } = CultureInfo.CurrentUICulture;

        public IEnumerable<CultureInfo> SupportedCultures => locales.Keys.Select(CultureInfo.GetCultureInfo);

        public event Action CultureChanged;

        public void AddLocale(string cultureName, IReadOnlyDictionary<string, string> texts) => locales[cultureName] = texts;

        public void SetCulture(CultureInfo culture)
        {
            Culture = culture;
            CultureChanged?.Invoke();
        }

        public string T(string key)
        {
            return key != null && locales.TryGetValue(Culture.Name, out var texts) && texts.TryGetValue(key, out var text) ? text : key;
        }
    }

    public static class I18nReader
    {
        /// <summary>
        /// Reads a JSON text into keys and texts; the keys of nested objects are joined with '.'.
        /// </summary>
        public static Dictionary<string, string> Read(string json, string basePath)
        {
            var result = new Dictionary<string, string>();
            using var document = JsonDocument.Parse(json);
            Flatten(document.RootElement, basePath, result);
            return result;
        }

        private static void Flatten(JsonElement element, string path, Dictionary<string, string> result)
        {
            if (element.ValueKind == JsonValueKind.Object)
            {
                foreach (var property in element.EnumerateObject())
                {
                    Flatten(property.Value, string.IsNullOrEmpty(path) ? property.Name : path + "." + property.Name, result);
                }
            }
            else
            {
                result[path] = element.ValueKind == JsonValueKind.String ? element.GetString() : element.GetRawText();
            }
        }
    }
}
