/*
 * Tests the local-print ticket flow end to end, by driving the menu held by a Terminal and
 * checking its widgets against the Terminal's server, PlayerPrefs and the printed PDF. Buy and
 * Scan chain UI actions in the order the menu needs and pass each wait condition to Until, so
 * later assertions see settled state. Games lists the six games in the index order that
 * ticketNumbers, scanEmote and the result sprite sets use. A scene value of 9 is the outcome
 * expected when a server request is refused or cannot reach the server.
 */
using System.Text;
using iTextSharp.text.pdf;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class TicketTests
{
    static readonly string[] games = { "sorat", "horse", "a2b2", "wheel", "twelve", "dice" };

    /// <summary>
    /// Turning the toggle on must come before setting the quantity, because the scan button only
    /// becomes interactable once ticket numbers have arrived.
    /// </summary>
    static void Buy(Terminal t, int quantity)
    {
        t.Open();
        t.menu.lptog.isOn = true;
        t.Until(() => t.menu.scanButton.interactable);
        t.menu.qty.text = quantity.ToString();
        t.menu.ticketLocalButton();
        t.Until(() => !t.menu.touchDisable.activeSelf);
    }

    static void Scan(Terminal t, string local)
    {
        t.menu.scanNum.text = local;
        t.menu.localScanButton();
        t.Until(() => t.menu.scanNum.text == "");
    }

    [Fact]
    public void Lp_takes_a_ticket_number_from_each_game_under_the_next_local_number()
    {
        using var t = new Terminal();
        t.Open();
        // The expected local number is the stored lastTic plus one, or 1 when no ticket has been
        // stored yet.
        var local = ((PlayerPrefs.HasKey("lastTic") ? int.Parse(PlayerPrefs.GetString("lastTic")) : 0) + 1).ToString();
        t.menu.lptog.isOn = true;
        // While numbers load, the images are highlighted and every button, the toggle included,
        // stays disabled.
        Assert.Equal(t.menu.highlightIm, t.menu.imageRef.Select(image => image.sprite));
        Assert.False(t.menu.playBut.interactable || t.menu.lptog.interactable || t.menu.lpPlaybutton.interactable || t.menu.scanButton.interactable);

        t.Until(() => t.menu.scanButton.interactable);
        Assert.True(t.menu.lptog.interactable && t.menu.lpPlaybutton.interactable);
        Assert.Equal(local, PlayerPrefs.GetString("lastTic"));
        // PlayerPrefs keeps, under the local number, a comma list whose first six entries are the
        // per-game ticket numbers in the same order as games.
        var numbers = PlayerPrefs.GetString(local).Split(',');
        for (int i = 0; i < 6; i++)
        {
            Assert.Equal(t.menu.ticketNumbers[i], numbers[i]);
            Assert.Equal(Terminal.User, t.server.Games[games[i]].Tickets[numbers[i]].Owner);
        }

        t.menu.lptog.isOn = false;
        Assert.Equal(t.menu.normalIm, t.menu.imageRef.Select(image => image.sprite));

        // Switching back on must restore the same six numbers stored under the current local
        // number.
        t.menu.lptog.isOn = true;
        t.Until(() => t.menu.scanButton.interactable);
        Assert.Equal(t.menu.ticketNumbers, PlayerPrefs.GetString(t.menu.tickNumStr).Split(',').Take(6));
    }

    [Fact]
    public void Buying_saves_each_games_bet_and_writes_the_ticket_pdf()
    {
        using var t = new Terminal();
        // Leftover bytes far longer than a real ticket: if the PDF write did not truncate them,
        // the file would end in x characters and the %%EOF check would fail.
        File.WriteAllBytes(Application.dataPath + "/printlp.pdf", Encoding.ASCII.GetBytes(new string('x', 100000))); // a ticket left by an earlier run
        Buy(t, 2);
        // Two units cost 120, which is 6 games with 20 points each, so 10000 becomes 9880.
        Assert.Equal(9880, t.server.Balance(Terminal.User));
        Assert.Equal("9880", t.menu.balance.text);
        for (int i = 0; i < 6; i++) Assert.Equal(20, t.server.Games[games[i]].Tickets[t.menu.ticketNumbers[i]].Points.Values.Sum());

        Assert.EndsWith("%%EOF\n", File.ReadAllText(t.menu.path));
        var reader = new PdfReader(t.menu.path);
        var text = new StringBuilder();
        int images = 0, forms = 0;
        // Each stream object in the cross-reference table is visited; image streams are only
        // counted, and the decoded bytes of all other streams are joined as Latin-1 so the labels
        // can be searched.
        for (int i = 0; i < reader.XrefSize; i++)
            if (reader.GetPdfObject(i) is PrStream stream)
            {
                var subtype = stream.Get(PdfName.Subtype);
                if (PdfName.Image.Equals(subtype)) images++;
                else text.Append(Encoding.Latin1.GetString(PdfReader.GetStreamBytes(stream)));
                if (PdfName.Form.Equals(subtype)) forms++;
            }
        foreach (var line in new[] { "ID : " + Terminal.User, "Ticket Number  : " + t.menu.tickNumStr, "Sorat", "Horse Game", "A2B2", "Wheel Game", "Twelve Numbers", "Dice", "Points  : 120" })
            Assert.Contains(line, text.ToString());
        var soratNumbers = t.server.Games["sorat"].Tickets[t.menu.ticketNumbers[0]].Points.Count(p => p.Value > 0);
        // One image per sorat number carrying points, plus one more.
        Assert.Equal(soratNumbers + 1, images);
        Assert.Equal(1, forms);
    }

    [Fact]
    public void A_ticket_of_0_or_that_the_balance_does_not_cover_is_not_bought()
    {
        using var t = new Terminal();
        t.Open();
        // 0 is refused outright, and 167 would cost 167 × 60 = 10020, over the 10000 balance, so
        // the busy overlay must never appear.
        foreach (var quantity in new[] { "0", "167" })
        {
            t.menu.qty.text = quantity;
            t.menu.ticketLocalButton();
            Assert.False(t.menu.touchDisable.activeSelf);
        }

        t.menu.lptog.isOn = true;
        t.Until(() => t.menu.scanButton.interactable);
        // The server balance drops after the menu read it, so the menu lets the purchase go ahead
        // and the server must refuse it.
        t.server.Balances[Terminal.User] = 100; // spent elsewhere since the menu last asked
        t.menu.qty.text = "2";
        t.menu.ticketLocalButton();
        // Waiting for either event keeps the test from hanging if the refusal doesn't load a
        // scene.
        t.Until(() => SceneManager.loadedScene != null || !t.menu.touchDisable.activeSelf);
        Assert.Equal(9, SceneManager.loadedScene);
    }

    [Fact]
    public void Scanning_shows_each_games_status_and_the_total_won()
    {
        using var t = new Terminal();
        Buy(t, 3);
        var local = t.menu.tickNumStr;
        Scan(t, local);
        Assert.All(t.menu.scanEmote, image => Assert.Same(t.menu.notDeclared, image.sprite));
        Assert.All(t.menu.scanTextIm, image => Assert.Same(t.menu.notDecText, image.sprite));

        // Advancing the clock 60 seconds lets every game draw a result for the ticket.
        t.server.Advance(TimeSpan.FromSeconds(60));
        Scan(t, local);
        var results = new[] { t.menu.soratRef, t.menu.horseRef, t.menu.ATwoRef, t.menu.WheelRef, t.menu.TwelveRef, t.menu.diceRef };
        float total = 0;
        for (int i = 0; i < 6; i++)
        {
            var game = t.server.Games[games[i]];
            var ticket = game.Tickets[t.menu.ticketNumbers[i]];
            var result = game.Drawn[ticket.Draw];
            // A win is the points placed on the drawn value times 10, so 3 points on it pays 30.
            var win = ticket.Points.GetValueOrDefault(result) * 10;
            total += win;
            Assert.Same(win > 0 ? results[i][result] : t.menu.lost, t.menu.scanEmote[i].sprite);
            Assert.Same(win > 0 ? t.menu.winImtext : t.menu.lostText, t.menu.scanTextIm[i].sprite);
            Assert.Equal(win > 0 ? "Win Points : " + win : "", t.menu.scanTextAc[i].text);
        }
        // The test assumes the six games give at least one win and at least one loss.
        Assert.Contains(t.menu.winImtext, t.menu.scanTextIm.Select(image => image.sprite));
        Assert.Contains(t.menu.lostText, t.menu.scanTextIm.Select(image => image.sprite));
        Assert.Equal(total.ToString(), t.menu.totalWIntxt.text);

        // An unknown number leaves the field unchanged after a frame, whereas a successful scan
        // clears it.
        t.menu.scanNum.text = "unknown";
        t.menu.localScanButton();
        PlayerLoop.Frame();
        Assert.Equal("unknown", t.menu.scanNum.text);

        // Port 1 on loopback makes both claim and scan fail; loadedScene is reset first so each
        // wait sees its own scene load.
        Environment.SetEnvironmentVariable("PLAY_SERVER", "http://127.0.0.1:1");
        foreach (var request in new Action[] { t.menu.clam, () => { t.menu.scanNum.text = local; t.menu.localScanButton(); } })
        {
            SceneManager.loadedScene = null;
            request();
            t.Until(() => SceneManager.loadedScene != null);
            Assert.Equal(9, SceneManager.loadedScene);
        }
    }

    [Fact]
    public void Claiming_adds_the_win_once_and_a_new_scan_shows_it_claimed()
    {
        using var t = new Terminal();
        Buy(t, 3);
        t.server.Advance(TimeSpan.FromSeconds(60));
        Scan(t, t.menu.tickNumStr);
        var won = float.Parse(t.menu.totalWIntxt.text);
        // Winning games keep an entry longer than two characters in winScans, and claiming resets
        // every entry to a single space.
        var winners = Enumerable.Range(0, 6).Where(i => t.menu.winScans[i].Length > 2).ToArray();
        Assert.True(won > 0);

        t.menu.clam();
        t.Until(() => !t.menu.anim.activeSelf);
        // Three units cost 180, so the balance shown is 10000 − 180 plus the winnings.
        Assert.Equal((10000 - 180 + won).ToString(), t.menu.balance.text);
        Assert.All(t.menu.winScans, ticket => Assert.Equal(" ", ticket));
        // A second claim with nothing left to claim must not change the server balance.
        t.menu.clam();
        PlayerLoop.Frame();
        Assert.Equal(10000 - 180 + won, t.server.Balance(Terminal.User));

        Scan(t, t.menu.tickNumStr);
        foreach (var i in winners)
        {
            Assert.Same(t.menu.alreadyClaimed, t.menu.scanEmote[i].sprite);
            Assert.Same(t.menu.alreadyText, t.menu.scanTextIm[i].sprite);
        }
        // After the claim, each winner's text holds only its amount, and these amounts sum to the
        // total won.
        Assert.Equal(won, winners.Sum(i => float.Parse(t.menu.scanTextAc[i].text)));
    }
}
