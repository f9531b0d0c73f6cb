/*
 * Renders the toolbar, the main layout and a radio group with bUnit to check the shell. The checks
 * cover the language switch, the model choice kept in session storage, dialogs that open and
 * close, routing with a not-found text inside the layout, and link clicks through
 * LinkNavigationManager. StorageTests saves through one context, disposes it, then reads from a
 * second; that works because TestApp sets one temporary app data folder for the whole run.
 */
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using Selnovia.Web.Components;
using ZenveRel.Model.Spec;
using ZenveRel.Model.VM;
using ZenveRel.Services;
using ZenveRel.Shared;

namespace ZenveRel.Tests;

public class ShellTests
{
    [Fact]
    public void Language_switch_sets_the_culture_of_the_screens()
    {
        using var context = TestApp.Create();
        var cut = context.Render<ToolBar>();
        Assert.Contains("Connect device", cut.Markup);
        // The zh-CN link switches the culture, and the markup is waited on because the new texts
        // only show after a re-render.
        cut.FindAll("a").Single(a => a.TextContent == "zh-CN").Click();
        cut.WaitForAssertion(() => Assert.Contains("连接设备", cut.Markup));
    }

    [Fact]
    public async Task Choosing_a_model_keeps_it_for_the_session()
    {
        using var context = TestApp.Create();
        var cut = context.Render<ToolBar>();
        cut.Click("Select model");
        // Option value 2 of the model list must end up as TD037 in session storage.
        cut.Find("div[role=dialog] select").Change("2");
        cut.Click("OK");
        await TestApp.WaitUntil(() => context.Get<ISessionStorageService>().GetItem<string>("Spec").Result == "TD037");
    }

    [Fact]
    public void About_and_port_dialogs_open_from_the_toolbar_and_close()
    {
        using var context = TestApp.Create();
        var cut = context.Render<ToolBar>();
        cut.Click("About");
        Assert.Contains("ZenveRel", cut.Find("div[role=dialog]").TextContent);
        cut.Click("OK");
        // OK must close the dialog, so the next one opened is the only one.
        Assert.Empty(cut.FindAll("div[role=dialog]"));
        cut.Click("Port");
        Assert.Single(cut.FindAll("div[role=dialog]"));
        cut.Click("OK");
        Assert.Empty(cut.FindAll("div[role=dialog]"));
    }

    [Fact]
    public void Pages_and_the_not_found_text_show_inside_the_layout_with_the_model_menu()
    {
        using var context = TestApp.Create();
        var cut = context.Render<Main>();
        context.Get<NavigationManager>().NavigateTo("/TD157/Settings");
        // A known route renders its page, so the not-found text is absent while the toolbar stays
        // in the layout.
        cut.WaitForAssertion(() => Assert.DoesNotContain("nothing at this address", cut.Markup));
        Assert.Contains("Connect device", cut.Markup);
        context.Get<NavigationManager>().NavigateTo("/TD186/Info");
        // An unknown route shows the not-found text, yet the layout and the model menu with its
        // TD186/Info link stay.
        cut.WaitForAssertion(() => Assert.Contains("Sorry, there's nothing at this address.", cut.Markup));
        Assert.Contains("Connect device", cut.Markup);
        Assert.Contains("href=\"TD186/Info\"", cut.Markup);
    }

    [Fact]
    public async Task Anchor_links_stay_on_the_current_page_and_links_to_other_pages_go_there()
    {
        using var context = TestApp.Create();
        var navigation = new LinkNavigationManager();
        // It is registered before rendering so Main takes this manager in place of the default
        // one.
        context.Services.AddSingleton<NavigationManager>(navigation);
        var cut = context.Render<Main>();
        navigation.NavigateTo("TD157/Settings?tab=2");
        // A fragment-only link keeps the path and query of the current page and adds the fragment.
        await cut.InvokeAsync(() => navigation.Click("#;"));
        Assert.Equal("http://localhost/TD157/Settings?tab=2#;", navigation.Uri);
        // A link to another page replaces the path and keeps its fragment.
        await cut.InvokeAsync(() => navigation.Click("TD157/Info#top"));
        Assert.Equal("http://localhost/TD157/Info#top", navigation.Uri);
    }

    [Fact]
    public void Radio_group_shows_the_value_it_is_given()
    {
        using var context = TestApp.Create();
        var cut = context.Render<MxRadioGroup<string, string, string>>(p => p
            .Add(g => g.Items, new List<string> { "a", "b" }).Add(g => g.ItemText, s => s).Add(g => g.ItemValue, s => s).Add(g => g.Value, "b"));
        // Only the radio whose value equals the given Value, b, is checked.
        Assert.Equal(new[] { false, true }, cut.FindAll("input[type=radio]").Select(r => r.HasAttribute("checked")));
    }
}

public class StorageTests
{
    [Fact]
    public void Saved_settings_come_back_whole_with_their_private_switches()
    {
        using (var context = TestApp.Create())
        {
            // Flags left unset, such as Tuesday1 and IsOpen1, must come back false.
            context.Get<FunctuinSetServices>().OnSave(new TD037_FunctionSetting { Extension_Name = "A", Monday1 = true, IsOpen9 = true, MenuLock = true, Extension_Lighting = true, Hour2 = 7 });
        }
        using var again = TestApp.Create();
        // It is read in a new context, and through another settings service than the one that
        // saved it.
        var item = again.Get<TransmitterSetServices>().GetItem<TD037_FunctionSetting>();
        Assert.True(item.Monday1 && item.IsOpen9 && item.MenuLock && item.Extension_Lighting);
        Assert.False(item.Tuesday1 || item.IsOpen1);
        Assert.Equal(("A", 7), (item.Extension_Name, item.Hour2));
    }

    [Fact]
    public async Task Recent_devices_are_kept_across_runs()
    {
        using (var context = TestApp.Create())
        {
            // The port and model pair of the entry must survive into a new context.
            await context.Get<ILocalStorageService>().SetItem("UserRecentDevice", new List<VMRecentDevice> { new() { Key = "x", ComAndSpec = ("/dev/ttyS0", "TD037") } });
        }
        using var again = TestApp.Create();
        var devices = await again.Get<ILocalStorageService>().GetItem<List<VMRecentDevice>>("UserRecentDevice");
        Assert.Equal(("/dev/ttyS0", "TD037"), devices.Single(d => d.Key == "x").ComAndSpec);
    }
}
