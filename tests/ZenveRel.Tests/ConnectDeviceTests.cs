/*
 * Tests the ConnectDevice dialog with bUnit. Each test renders the dialog in a context from
 * TestApp.Create and uses OpenPasswordDialog to reach the password step. Results are checked
 * through navigation, snackbars and the registered services. One test runs against a Device
 * playing TD157 on its port; the others pass /dev/null as the port.
 */
using Bunit;
using Microsoft.AspNetCore.Components;
using Selnovia.Blazor;
using ZenveRel.Model.VM;
using ZenveRel.Services;
using ZenveRel.Shared;
using ZenveRel.Utils;

namespace ZenveRel.Tests;

public class ConnectDeviceTests
{
    /// <summary>
    /// Renders the dialog, opens it for the given port and model, confirms the first step with OK,
    /// and returns once a password input is shown.
    /// </summary>
    private static async Task<IRenderedComponent<ConnectDevice>> OpenPasswordDialog(BunitContext context, string port, string spec)
    {
        var cut = context.Render<ConnectDevice>();
        // ShowDlg changes component state, so it is run on the renderer's dispatcher through
        // InvokeAsync.
        await cut.InvokeAsync(() => cut.Instance.ShowDlg(port, spec));
        cut.Click("OK");
        cut.WaitForElement("input[type=password]");
        return cut;
    }

    [Fact]
    public async Task Connecting_opens_the_info_page_keeps_the_device_and_its_system_id_until_it_stops()
    {
        using var device = new Device("TD157");
        using var context = TestApp.Create();
        var cut = await OpenPasswordDialog(context, device.Port, "TD157");
        cut.Find("input").Input("1");
        cut.Click("OK");
        var navigation = context.Get<NavigationManager>();
        // The connection finishes asynchronously, so the test waits for the URL instead of
        // asserting at once.
        await TestApp.WaitUntil(() => navigation.Uri.EndsWith("/TD157/Info"));
        Assert.Contains("Connection successful", context.Snackbars());
        var recent = await context.Get<ILocalStorageService>().GetItem<List<VMRecentDevice>>("UserRecentDevice");
        Assert.Contains(recent, d => d.ComAndSpec == (device.Port, "TD157"));
        // The system ID arrives in a later snackbar than the connection message, so it needs its
        // own wait before the service is checked.
        await TestApp.WaitUntil(() => context.Snackbars().Contains("System ID: 261"));
        Assert.Equal("261", context.Get<SystemIDServices>().GetSystemId());

        // another model chosen meanwhile: the port of the connected one is still the one closed
        await context.Get<ISessionStorageService>().SetItem("Spec", "TD037");
        device.Stop();
        await TestApp.WaitUntil(() => context.Snackbars().Contains("Connection lost"), 12);
        await TestApp.WaitUntil(() => navigation.Uri == navigation.BaseUri);
        Assert.False(SerialOperationStreamUtil.stream.IsOpen);
    }

    [Fact]
    public async Task Password_field_shows_the_broken_rules()
    {
        using var context = TestApp.Create();
        var cut = await OpenPasswordDialog(context, "/dev/null", "TD186");
        // The error text follows the input: "12a" breaks the digits rule, and nine digits break
        // the 8-character limit.
        cut.Find("input").Input("12a");
        Assert.Equal("Digits only", cut.Find(".error--text").TextContent);
        cut.Find("input").Input("123456789");
        Assert.Equal("At most 8 characters", cut.Find(".error--text").TextContent);
    }

    [Fact]
    public async Task Wrong_password_is_refused_and_the_dialog_stays()
    {
        using var context = TestApp.Create();
        var cut = await OpenPasswordDialog(context, "/dev/null", "TD186");
        cut.Find("input").Input("7");
        cut.Click("OK");
        await TestApp.WaitUntil(() => context.Snackbars().Contains("Wrong password"));
        // A single password input still shown means the dialog stayed open at the password step.
        Assert.Single(cut.FindAll("input[type=password]"));
    }

    [Fact]
    public async Task Factory_reset_sets_the_password_back_to_1()
    {
        using var context = TestApp.Create();
        context.Get<PasswordServices>().Save("TD037", "1", "5");
        // The confirm that Factory reset raises appears only inside PopupProvider, so it is
        // rendered here. WaitForAssertion retries the OK click until the confirm is present.
        var popups = context.Render<PopupProvider>();
        var cut = await OpenPasswordDialog(context, "/dev/null", "TD037");
        cut.Click("Factory reset");
        popups.WaitForAssertion(() => popups.Click("OK"));
        await TestApp.WaitUntil(() => context.Snackbars().Contains("Factory reset done"));
        // After Save stored other values for TD037, the reset brings its password back to "1".
        Assert.Equal("1", context.Get<PasswordServices>().GetPasswordStr("TD037"));
    }
}
