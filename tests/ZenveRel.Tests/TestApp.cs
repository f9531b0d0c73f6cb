using System.Diagnostics;
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using Selnovia.Blazor;
using ZenveRel.Ext;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ZenveRel.Tests;

/// <summary>
/// The program's services as AddAppServices joins them, with the app data folder in a temporary folder.
/// </summary>
public static class TestApp
{
    /// <summary>
    /// Runs once per test run, so all contexts share one data folder. StorageTests relies on this.
    /// It has to be set before any service reads the folder.
    /// </summary>
    static TestApp()
    {
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", Directory.CreateTempSubdirectory("zenverel").FullName);
    }

    public static BunitContext Create()
    {
        var context = new BunitContext();
        // Loose mode returns defaults for JS calls that were not set up, instead of throwing.
        context.JSInterop.Mode = JSRuntimeMode.Loose;
        context.Services.AddAppServices();
        return context;
    }

    /// <summary>
    /// The texts of the snackbars shown so far.
    /// </summary>
    public static List<string> Snackbars(this BunitContext context)
    {
        var popups = (PopupService)context.Services.GetRequiredService<IPopupService>();
        // The list is copied under a lock on it, so callers can enumerate the copy while snackbars
        // are added.
        lock (popups.Snackbars) return popups.Snackbars.Select(s => s.Content).ToList();
    }

    public static T Get<T>(this BunitContext context) => context.Services.GetRequiredService<T>();

    public static async Task WaitUntil(Func<bool> condition, int seconds = 5)
    {
        // The condition is checked before each deadline test, polling every 100 ms up to the
        // timeout, 5 s by default.
        for (var end = DateTime.Now.AddSeconds(seconds); !condition(); await Task.Delay(100))
        {
            Assert.True(DateTime.Now < end, "timed out");
        }
    }

    /// <summary>
    /// Clicks the button with that text in the rendered component.
    /// </summary>
    public static void Click(this IRenderedComponent<Microsoft.AspNetCore.Components.IComponent> cut, string text)
    {
        // Fails when no button, or more than one button, has that text.
        cut.FindAll("button").Single(b => b.TextContent == text).Click();
    }
}

/// <summary>
/// A device stand-in on the far end of a socat pseudo-terminal pair; Port is the program's end.
/// </summary>
public sealed class Device : IDisposable
{
    private readonly Process socat;
    private readonly Process device;
    private readonly List<string> lines = new();

    public string Port { get; }

    public Device(string model)
    {
        var folder = Directory.CreateTempSubdirectory("tdpty").FullName;
        var deviceEnd = Path.Combine(folder, "device");
        Port = Path.Combine(folder, "program");
        // Raw mode with echo off passes bytes unchanged and echoes nothing back.
        socat = Process.Start("socat", $"pty,raw,echo=0,link={deviceEnd} pty,raw,echo=0,link={Port}");
        // socat creates the links after it starts, so their appearance is waited for.
        SpinWait.SpinUntil(() => File.Exists(deviceEnd) && File.Exists(Port), 5000);
        // The system ID 261 matches the default that Connected saves.
        device = new Process { StartInfo = new ProcessStartInfo("dotnet", $"{Path.Combine(AppContext.BaseDirectory, "DeviceStandIn.dll")} {model} 261 {deviceEnd}") { RedirectStandardOutput = true } };
        // Output arrives on another thread, hence the lock.
        device.OutputDataReceived += (_, e) => { lock (lines) lines.Add(e.Data); };
        device.Start();
        device.BeginOutputReadLine();
        // The first output line is taken as the sign that the device process is running.
        SpinWait.SpinUntil(() => Lines.Count > 0, 10000);
    }

    public List<string> Lines
    {
        // A copy, so callers can enumerate it while lines keep arriving.
        get { lock (lines) return lines.ToList(); }
    }

    public void Stop()
    {
        device.Kill();
        device.WaitForExit();
    }

    public void Dispose()
    {
        // the program's shared port is closed before its pseudo-terminal goes: a later write to it would never return
        new ZenveRel.Utils.SerialOperationStreamUtil().SerialClose();
        if (!device.HasExited) Stop();
        socat.Kill();
        socat.WaitForExit();
    }
}

/// <summary>
/// A NavigationManager on which a link can be clicked: the click asks the location changing handlers as an intercepted link does.
/// As in the browser, going to a fragment of the same page raises no LocationChanged.
/// </summary>
public sealed class LinkNavigationManager : NavigationManager
{
    public LinkNavigationManager() => Initialize("http://localhost/", "http://localhost/");

    public async Task Click(string href)
    {
        var uri = ToAbsoluteUri(href).ToString();
        // Passing true marks the click as intercepted. A handler that cancels stops the
        // navigation.
        if (await NotifyLocationChangingAsync(uri, null, true))
        {
            Go(uri, true);
        }
    }

    protected override void NavigateToCore(string uri, NavigationOptions options) => Go(ToAbsoluteUri(uri).ToString(), false);

    /// <summary>
    /// There is no browser lock to keep in step.
    /// </summary>
    protected override void SetNavigationLockState(bool value)
    {
    }

    private void Go(string uri, bool intercepted)
    {
        // Example: from …/Settings?tab=2, the address …/Settings?tab=2#; is the same page. An
        // address without '#' never counts as the same page.
        var samePage = uri.Contains('#') && uri.Split('#')[0] == Uri.Split('#')[0];
        Uri = uri;
        if (!samePage)
        {
            NotifyLocationChanged(intercepted);
        }
    }
}
