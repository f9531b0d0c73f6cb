/*
 * Avalonia application that stores the service provider passed to its constructor and, under a
 * classic desktop lifetime, opens MainWindow bound to a new MainWindowViewModel.
 */
using Avalonia;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Markup.Xaml;
using Microsoft.Extensions.DependencyInjection;
using ZenveRel.ViewModels;
using ZenveRel.Views;
using System;

namespace ZenveRel;
public partial class App : Application
{
    /// <summary>
    /// Null when the app is built through the parameterless BuildAvaloniaApp, which passes null.
    /// </summary>
    public IServiceProvider? Services { get; private set; }

    public App(IServiceProvider services) : base()
    {
        Services = services;
    }

    public override void Initialize()
    {
        AvaloniaXamlLoader.Load(this);
    }

    public override void OnFrameworkInitializationCompleted()
    {
        // Other lifetimes get no main window.
        if (ApplicationLifetime is IClassicDesktopStyleApplicationLifetime desktop)
        {
            desktop.MainWindow = new MainWindow
            {
                DataContext = new MainWindowViewModel(),
            };
        }

        base.OnFrameworkInitializationCompleted();
    }
}
