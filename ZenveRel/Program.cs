/*
 * Entry point that prepares an RSA key pair and an encrypted random password under the local
 * application data folder. It then builds and starts a generic host with the Blazor WebView and
 * app services, and runs the Avalonia desktop app on the host's service provider. The host is
 * stopped afterwards even when startup throws.
 */
using Microsoft.AspNetCore.Components.WebView.WindowsForms;
using Microsoft.Extensions.FileProviders;
using Selnovia.Lib;
using Avalonia;
using Avalonia.ReactiveUI;
using System;
using ZenveRel.Views;
using ZenveRel.Utils;
using System.Management;
using ZenveRel.Services;
using System.Security.Cryptography;
using System.Text;
using ZenveRel.Shared;
using ZenveRel.Ext;
using Microsoft.Extensions.DependencyInjection;
using Toolbelt.Blazor.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Avalonia.Controls.ApplicationLifetimes;
using System.IO;
using System.ComponentModel.Design;

namespace ZenveRel;

class Program
{
    [STAThread]
    public static void Main(string[] args)
    {
        // 获取本地应用程序数据目录（用户隔离）
        string appDataPath = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
            "MyApp");
            string privateKeyPath = Path.Combine(appDataPath, "private_key.pem");
            string publicKeyPath = Path.Combine(appDataPath, "public_key.pem");
            string encryptedFilePath = Path.Combine(appDataPath, "encrypted_data.pem");

            // Does nothing if the folder exists, and must run before any key or data file is
            // written.
            Directory.CreateDirectory(appDataPath);

            // Step 1: Generate RSA keys (only once)
            if (!File.Exists(privateKeyPath) || !File.Exists(publicKeyPath))
            {
                // Runs when either file is missing, not only when both are.
                RsaHelper.GenerateKeyPair(privateKeyPath, publicKeyPath);
            }

            // Step 2: Encrypt generic password using public key
            string GenericPwd = DatabaseHelper.GenerateSecurePassword(50);
            // A fresh password is generated and encrypted on every launch, not only when the keys
            // are first created.
            RsaHelper.EncryptAndSaveToPem(GenericPwd, publicKeyPath, encryptedFilePath);
            Console.WriteLine("Encrypted password saved to: " + encryptedFilePath);

        // Step 3: Decrypt generic password (for future use)
        string decryptedText = RsaHelper.DecryptFromPem(encryptedFilePath, privateKeyPath);

        string callSign = DataConvertUtil.ByteToHexStr(System.Text.Encoding.ASCII.GetBytes("GMRS-13"));

        HostApplicationBuilder builder = Host.CreateApplicationBuilder(args);
        builder.Logging.AddDebug();

        builder.Services.AddWindowsFormsBlazorWebView();
        builder.Services.AddBlazorWebViewDeveloperTools();
        builder.Services.AddAppServices();
        builder.Services.AddHotKeys2();
        builder.Services.AddSingleton<AvaloniaFileService>();
        // Scoped services get one instance per DI scope, while AvaloniaFileService is shared as a
        // single instance.
        builder.Services.AddScoped<PasswordServices>();
        builder.Services.AddScoped<FunctuinSetServices>();
        builder.Services.AddScoped<CallRecordServices>();
        builder.Services.AddScoped<SystemIDServices>();
        builder.Services.AddScoped<TransmitterSetServices>();
        using IHost myApp = builder.Build();

        // The host is started before Avalonia so its hosted services run alongside the UI;
        // StartWithClassicDesktopLifetime returns only once the desktop app shuts down.
        myApp.Start();
        try
        {
            var appBuilder = BuildAvaloniaApp(myApp.Services);
            appBuilder.StartWithClassicDesktopLifetime(args);
           
        }
        catch (Exception ex)
        {
            Console.Error.WriteLine(ex);
        }
        finally
        {
            // StopAsync runs on a thread-pool task that Main waits on synchronously, so shutdown
            // finishes before Main returns and the host is disposed.
            System.Threading.Tasks.Task.Run(async () =>
            {
                await myApp.StopAsync();
            }).Wait();
        }
    }

    private static AppBuilder BuildAvaloniaApp(IServiceProvider serviceProvider)
    {
        // The factory captures serviceProvider, so each App it creates receives it.
        return AppBuilder.Configure(()=>new App(serviceProvider))
            .UsePlatformDetect()
            .LogToTrace(Avalonia.Logging.LogEventLevel.Warning)
            .UseReactiveUI();
    }

    /// <summary>
    /// Parameterless overload in the shape Avalonia's designer tooling calls; the App it builds has
    /// a null Services.
    /// </summary>
    public static AppBuilder BuildAvaloniaApp() => BuildAvaloniaApp(null);
}
