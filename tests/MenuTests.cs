/*
 * Drives the menu scene through Terminal: each test builds a fresh scene against a hosted
 * PlayServer seeded with 3. It then runs frames by hand with PlayerLoop.Frame or with Until, which
 * runs frames until a condition holds and fails after ten seconds. Expected values are read from
 * the server's own state (Games, Balances and Now), and BeforeDraw moves the server's clock
 * instead of waiting for draws. Scene changes are checked through SceneManager.loadedScene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MenuTests
{
    [Fact]
    public void Open_shows_the_id_the_balance_and_the_countdown_to_the_next_draw()
    {
        using var t = new Terminal();
        t.Open();
        PlayerLoop.Frame();
        Assert.Equal(Terminal.User, t.menu.id.text);
        Assert.Equal(t.server.Games["sorat"].Next.ToString("h:mm"), t.menu.nextDrawTime.text);
        var left = (t.server.Games["sorat"].Next - t.server.Now).TotalSeconds;
        // The countdown may trail the server clock by the frames since it was written; with 45 s
        // left, anything from 43.5 to 46 passes.
        Assert.InRange(TimeSpan.ParseExact(t.menu.timetext.text, @"mm\:ss", null).TotalSeconds, left - 1.5, left + 1);
        Assert.Same(t.menu.previews[0], t.menu.prevIm.sprite);
    }

    [Fact]
    public void Countdown_locks_under_20_seconds_and_asks_balance_and_draw_again_at_0()
    {
        using var t = new Terminal();
        // Opens 1.5 s before a draw, already inside the 20-second lock.
        t.BeforeDraw(1.5);
        // Cleared first, so that being active at the end shows the countdown set it.
        t.menu.lpTouchDisable.SetActive(false);
        t.menu.qty.text = "3";
        t.Until(() => t.menu.nextDrawTime.text != "");
        PlayerLoop.Frame();
        // 1.5 s left, less the time spent, falls within 00:00 to 00:02.
        Assert.Matches("^00:0[0-2]$", t.menu.timetext.text);
        Assert.Equal("", t.menu.qty.text);
        Assert.True(t.menu.lpTouchDisable.activeSelf);

        var draw = t.menu.nextDrawTime.text;
        // Changed only on the server, so the menu shows 5000 only if it asks for the balance again
        // after the draw.
        t.server.Balances[Terminal.User] = 5000;
        t.Until(() => t.menu.nextDrawTime.text != draw && t.menu.balance.text == "5000");
        // After the draw the countdown restarts near the 60-second period.
        Assert.InRange(t.menu.timer, 55, 61);
    }

    [Fact]
    public void Each_game_shows_its_preview_and_play_loads_its_scene()
    {
        using var t = new Terminal();
        PlayerLoop.Frame();
        // Each entry holds the selecting method, the scene playButton loads and the preview index.
        var games = new (Action click, int scene, int preview)[]
        {
            (t.menu.HorseScene, 7, 5), (t.menu.soratScene, 2, 0), (t.menu.abScene, 4, 2),
            (t.menu.wheelScene, 5, 3), (t.menu.tweleveScene, 6, 4), (t.menu.diceScene, 3, 1),
        };
        foreach (var (click, scene, preview) in games)
        {
            click();
            Assert.Same(t.menu.previews[preview], t.menu.prevIm.sprite);
            t.menu.playButton();
            Assert.Equal(scene, SceneManager.loadedScene);
        }
    }

    [Fact]
    public void Report_loads_the_report_scene()
    {
        using var t = new Terminal();
        t.menu.reportButton();
        Assert.Equal(8, SceneManager.loadedScene);
    }

    [Fact]
    public void Exit_clears_the_last_bets_and_loads_the_main_menu()
    {
        using var t = new Terminal();
        PlayerLoop.Frame();
        var last = GameObject.Find("allVal").GetComponent<allval>();
        last.laastHorse = last.lasta2b2 = last.lastdice = last.lastsorat = last.lasttwelveNums = last.lastwheel = "1,2";
        t.menu.exitFunc();
        Assert.Equal(0, SceneManager.loadedScene);
        Assert.All(new[] { last.laastHorse, last.lasta2b2, last.lastdice, last.lastsorat, last.lasttwelveNums, last.lastwheel }, Assert.Empty);
    }

    [Fact]
    public void The_quantity_field_shows_quantity_times_60()
    {
        using var t = new Terminal();
        t.menu.qty.text = "3";
        // 3 × 60 = 180.
        Assert.Equal("180", t.menu.totalmult.text);
    }

    [Fact]
    public void Last_results_show_each_games_draw_and_the_next_draw()
    {
        using var t = new Terminal();
        t.Open();
        t.menu.lastApi();
        t.Until(() => t.menu.die.sprite != null);
        var images = new[] { (t.menu.sor, "sorat", "soratRef"), (t.menu.hor, "horse", "horseRef"), (t.menu.atw, "a2b2", "ATwoRef"),
            (t.menu.whee, "wheel", "WheelRef"), (t.menu.twel, "twelve", "TwelveRef"), (t.menu.die, "dice", "diceRef") };
        // Build names each sprite with its index, so "diceRef 2" means the image shows dice result
        // 2.
        foreach (var (image, game, sprites) in images) Assert.Equal(sprites + " " + t.server.Games[game].Last, image.sprite.name);
        Assert.Equal(t.server.Games["dice"].NextId.ToString(), t.menu.currentdrawid);
        Assert.Equal(t.server.Games["dice"].Next.ToString("h:mm"), t.menu.nextDrawTime.text);
    }

    [Fact]
    public void The_menu_closes_when_the_status_server_switches_it_off()
    {
        // Makes /getStatus report SixOneAlt with gameStatus false.
        using var t = new Terminal("--Off", "SixOneAlt");
        t.Until(() => SceneManager.loadedScene != null && t.menu.balance.text == "10000");
        Assert.Equal(0, SceneManager.loadedScene);
    }

    [Fact]
    public void An_unreachable_server_loads_the_scene_the_code_names()
    {
        using (var t = new Terminal())
        {
            // Nothing listens on port 1, so every request fails before the menu has opened.
            Environment.SetEnvironmentVariable("PLAY_SERVER", "http://127.0.0.1:1");
            t.Until(() => SceneManager.loadedScene != null);
            Assert.Equal(0, SceneManager.loadedScene);
        }

        // The new Terminal points PLAY_SERVER at its own server again; once the menu has opened, a
        // failing last-results request leads to scene 9 instead.
        using var opened = new Terminal();
        opened.Open();
        Environment.SetEnvironmentVariable("PLAY_SERVER", "http://127.0.0.1:1");
        opened.menu.lastApi();
        opened.Until(() => SceneManager.loadedScene != null);
        Assert.Equal(9, SceneManager.loadedScene);
    }
}
