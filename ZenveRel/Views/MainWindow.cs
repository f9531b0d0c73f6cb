/*
 * Builds a 1024 by 700 window titled ZenveRel whose whole content is a Blazor web view. The web
 * view renders the Main component into "#app" and uses the service provider held by the current
 * App.
 */
using Avalonia;
using Avalonia.Controls;
using Microsoft.AspNetCore.Components.WebView.WindowsForms;

namespace ZenveRel.Views
{
    /// <summary>
    /// 主窗口：内容是以 Main 为根组件的 Blazor web view
    /// </summary>
    public class MainWindow : Window
    {
        public MainWindow()
        {
            Title = "ZenveRel";
            Width = 1024;
            Height = 700;
            var blazorWebView = new BlazorWebView
            {
                Services = ((App)Application.Current).Services,
            };
            blazorWebView.RootComponents.Add<Main>("#app");
            Content = blazorWebView;
        }
    }
}
