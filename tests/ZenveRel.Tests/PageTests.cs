using Bunit;
using CpsHelper.Spec;
using Selnovia.Blazor;
using ZenveRel.Core;
using ZenveRel.Model.Spec;
using ZenveRel.Pages.TD037;
using ZenveRel.Pages.TD157;
using ZenveRel.Services;

namespace ZenveRel.Tests;

public class PageTests
{
    /// <summary>
    /// The program connected to the device as ConnectDevice leaves it: port open, model in the session, system ID saved.
    /// </summary>
    private static async Task<BunitContext> Connected(Device device, string spec, string systemId = "261")
    {
        var context = TestApp.Create();
        // Heartbeats already sent are counted before the handshake so the wait below can tell when
        // two more have come.
        var heartbeats = device.Lines.Count(line => line.StartsWith("sent"));
        Assert.True(CpsService.HandShake(device.Port, spec, ""));
        await context.Get<ISessionStorageService>().SetItem("Spec", spec);
        context.Get<SystemIDServices>().Save(systemId);
        // a heartbeat sent after the port opened has been read alone: the next one is a second away
        await TestApp.WaitUntil(() => device.Lines.Count(line => line.StartsWith("sent")) > heartbeats + 1);
        await Task.Delay(200);
        return context;
    }

    /// <summary>
    /// The confirm dialog only shows once a PopupProvider is rendered, and OK is retried until that
    /// dialog exists.
    /// </summary>
    private static void Confirm(BunitContext context, IRenderedComponent<Microsoft.AspNetCore.Components.IComponent> cut, string button)
    {
        var popups = context.Render<PopupProvider>();
        cut.Click(button);
        popups.WaitForAssertion(() => popups.Click("OK"));
    }

    [Fact]
    public async Task Td157_reset_sends_the_default_settings_and_reports_success()
    {
        using var device = new Device("TD157");
        using var context = await Connected(device, "TD157");
        Confirm(context, context.Render<Reset>(), "Factory reset");
        await TestApp.WaitUntil(() => context.Snackbars().Contains("Factory reset done"));
        // 01 05 is the system ID 261 in hex, and 3C is 60, as ToHex gives them.
        await TestApp.WaitUntil(() => device.Lines.Contains("recv FE 9A 09 01 05 02 3C 4E 02 00 4E 4E 39 69"));
        await TestApp.WaitUntil(() => device.Lines.Contains("sent FE 9A 05 01 05 AA AA AA 04 69"));
    }

    [Fact]
    public async Task Td157_reset_fails_without_a_system_id()
    {
        using var context = TestApp.Create();
        // An empty saved system ID makes the reset fail with no device at all.
        context.Get<SystemIDServices>().Save("");
        Confirm(context, context.Render<Reset>(), "Factory reset");
        await TestApp.WaitUntil(() => context.Snackbars().Contains("Factory reset failed"));
    }

    [Fact]
    public async Task Td037_transmitter_apply_sends_its_frame_reports_the_answer_and_is_loaded_again()
    {
        using var device = new Device("TD037");
        using var context = await Connected(device, "TD037");
        var cut = context.Render<TransmitterSetting>();
        cut.FindAll("input")[0].Input("261");
        cut.FindAll("input[type=password]")[0].Input("1234");
        cut.Find(".m-menu input").Click();
        cut.Find("input[type=date]").Change("2025-03-04");
        cut.Click("Apply");
        await TestApp.WaitUntil(() => context.Snackbars().Contains("Apply succeeded"));
        // 01 05 is the system ID 261, and 19 03 04 is the chosen date with the year 25 as 0x19.
        Assert.Contains(device.Lines, line => line.StartsWith("recv FE 9A 18 16 01 05 01 19 03 04 02"));
        // A newly rendered page must read the saved password back into its field.
        Assert.Equal("1234", context.Render<TransmitterSetting>().Find("input[type=password]").GetAttribute("value"));
    }

    [Fact]
    public async Task Td037_transmitter_factory_reset_sends_the_defaults()
    {
        using var device = new Device("TD037");
        using var context = await Connected(device, "TD037");
        Confirm(context, context.Render<TransmitterSetting>(), "Factory reset");
        await TestApp.WaitUntil(() => context.Snackbars().Contains("Factory reset done"));
        await TestApp.WaitUntil(() => device.Lines.Any(line => line.StartsWith("recv FE 9A 18 16 01 05 01")));
        // The reset must store the default password 0000 in the transmitter settings service.
        Assert.Equal("0000", context.Get<TransmitterSetServices>().GetItem<TD037_TransmitterSetting>().passwordStr);
    }

    [Fact]
    public async Task Td037_transmitter_fields_check_their_rules_and_an_empty_system_id_is_refused()
    {
        using var context = TestApp.Create();
        var cut = context.Render<TransmitterSetting>();
        // Rules are checked as each field is typed: letters fail the system ID range, and two
        // digits fail the 4-digit password.
        cut.FindAll("input")[0].Input("abc");
        Assert.Equal("Enter a number from 1 to 999", cut.Find(".error--text").TextContent);
        cut.Find("input[type=password]").Input("12");
        Assert.Equal("Enter 4 digits", cut.FindAll(".error--text")[1].TextContent);
        // Clearing the system ID makes Apply refuse before anything is sent.
        cut.FindAll("input")[0].Input("");
        cut.Click("Apply");
        await TestApp.WaitUntil(() => context.Snackbars().Contains("System ID cannot be empty"));
    }

    [Fact]
    public async Task Td037_function_apply_sends_the_settings_in_one_frame_and_saves_them()
    {
        using var device = new Device("TD037");
        using var context = await Connected(device, "TD037");
        var cut = context.Render<FunctionSetting>();
        cut.FindAll("input")[0].Input("1");
        cut.FindAll("input")[1].Input("Table 7");
        cut.FindAll("input")[2].Input("45");
        cut.Click("Apply");
        await TestApp.WaitUntil(() => context.Snackbars().Contains("Apply succeeded"));
        // Length 0x51 is 81 data bytes; 01 05 is the system ID, 00 01 the first input, 54 61 62 6C
        // 65 20 37 the ASCII of Table 7 padded with zeros, and 2D the response time 45.
        Assert.Contains(device.Lines, line => line.StartsWith("recv FE 9A 51 17 01 05 00 01 54 61 62 6C 65 20 37 00 00 00 2D 01 01"));
        var saved = context.Get<FunctuinSetServices>().GetItem<TD037_FunctionSetting>();
        Assert.Equal(("Table 7", 45), (saved.Extension_Name, saved.Extension_ResponseTime));
    }

    [Fact]
    public async Task Td037_function_apply_refuses_a_wrong_field_with_its_message()
    {
        using var device = new Device("TD037");
        using var context = await Connected(device, "TD037");
        var cut = context.Render<FunctionSetting>();
        // 0 is outside 1 to 999, so the page shows the rule's message instead of sending.
        cut.FindAll("input")[0].Input("0");
        cut.FindAll("input")[1].Input("Table 7");
        cut.Click("Apply");
        await TestApp.WaitUntil(() => context.Snackbars().Contains("Enter a number from 1 to 999"));
        Assert.DoesNotContain(device.Lines, line => line.Contains(" 17 01 05 "));
    }

    [Fact]
    public async Task Td037_sync_shows_the_settings_the_device_sends()
    {
        using var device = new Device("TD037");
        using var context = await Connected(device, "TD037");
        var cut = context.Render<FunctionSetting>();
        cut.Click("Sync");
        await TestApp.WaitUntil(() => context.Snackbars().Contains("Sync succeeded"));
        // The page asks for the settings with a sync frame for system ID 01 05.
        Assert.Contains("recv FE 9A 02 19 01 05 06 69", device.Lines);
        // The answer's response time of 30 must show in the third input and in the shared
        // TD037_Table alike.
        cut.WaitForAssertion(() => Assert.Equal("30", cut.FindAll("input")[2].GetAttribute("value")));
        Assert.Equal(30, ((TD037_FunctionSetting)TD037Cps.TD037_Table["FunctionSettingData"]).Extension_ResponseTime);
        // the device's answers are still read after the sync
        cut.FindAll("input")[0].Input("1");
        cut.FindAll("input")[1].Input("Table 7");
        cut.Click("Apply");
        await TestApp.WaitUntil(() => context.Snackbars().Contains("Apply succeeded"));
    }
}
