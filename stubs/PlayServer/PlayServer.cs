// A plain stand-in for the lottery's seven servers (the six games' and the status server), not the real ones:
// one small in-memory ASP.NET Core program on loopback that tells the hosts apart by the first label of the Host header
// and computes its answers from what it is sent. Settings (command line or environment): Balance (default 10000),
// Period in seconds between draws (default 60), Seed (repeatable draws), Off (comma-separated game names switched off).
using System.Globalization;

public class PlayServer
{
    static readonly (string name, int results)[] games = { ("sorat", 12), ("horse", 10), ("a2b2", 10), ("wheel", 10), ("twelve", 12), ("dice", 3) };
    public readonly Dictionary<string, Game> Games = new Dictionary<string, Game>();
    public readonly Dictionary<string, float> Balances = new Dictionary<string, float>();
    readonly float startBalance;
    readonly string[] off;
    TimeSpan offset;

    PlayServer(IConfiguration settings)
    {
        startBalance = settings.GetValue("Balance", 10000f);
        off = (settings["Off"] ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries);
        var seed = settings.GetValue<int?>("Seed");
        var period = TimeSpan.FromSeconds(settings.GetValue("Period", 60));
        for (int i = 0; i < games.Length; i++)
            Games[games[i].name] = new Game(games[i].results, seed == null ? new Random() : new Random(seed.Value + i), period, Now);
    }

    public DateTime Now => DateTime.Now + offset;

    // For a test that hosts the server: moves its clock forward.
    public void Advance(TimeSpan by)
    {
        lock (this) offset += by;
    }

    public float Balance(string user) => Balances.TryGetValue(user, out var balance) ? balance : startBalance;

    static string Time(DateTime time) => time.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);

    Game Game(HttpRequest request)
    {
        var game = Games[request.Host.Host.Split('.')[0]];
        game.CatchUp(Now);
        return game;
    }

    string Bet(Game game, string user, string number, string numbers, string qty, float total)
    {
        if (!game.Tickets.TryGetValue(number, out var ticket) || ticket.Owner != user || ticket.Points != null || Balance(user) < total) return "False";
        var on = numbers.Split(',', StringSplitOptions.RemoveEmptyEntries);
        var points = qty.Split(',', StringSplitOptions.RemoveEmptyEntries);
        ticket.Points = new Dictionary<int, int>();
        for (int i = 0; i < on.Length; i++) ticket.Points[int.Parse(on[i])] = ticket.Points.GetValueOrDefault(int.Parse(on[i])) + int.Parse(points[i]);
        ticket.Draw = game.NextId;
        Balances[user] = Balance(user) - total;
        return "True";
    }

    static string Narrate(Game game, string user, string number, out float win)
    {
        win = 0;
        if (!game.Tickets.TryGetValue(number ?? "", out var ticket) || ticket.Points == null) return "INVALID TICKET";
        if (ticket.Owner != user) return "INVALID COUNTER";
        if (!game.Drawn.TryGetValue(ticket.Draw, out var result)) return "RESULT NOT DECLARED";
        win = ticket.Points.GetValueOrDefault(result) * 10;
        if (ticket.Claimed) return "ALREADY CLAIMED," + win;
        return win > 0 ? "YOU WIN," + result : "YOU LOSE";
    }

    public static WebApplication Create(string[] args, out PlayServer server)
    {
        var builder = WebApplication.CreateBuilder(args);
        builder.Services.ConfigureHttpJsonOptions(o => o.SerializerOptions.PropertyNamingPolicy = null);
        var app = builder.Build();
        var s = server = new PlayServer(app.Configuration);

        app.MapGet("/getStatus", () => new { games = new[] { "SixOneAlt" }.Union(s.off).Select(name => new { gameName = name, gameStatus = !s.off.Contains(name) }) });

        app.MapGet("/Home/GetSP_GET_POINT_BALANCE", (string username) =>
        {
            lock (s) return new { api_result = new[] { new { BALANCE_POINTS = s.Balance(username) } } };
        });

        app.MapGet("/Home/Fun_sp_last5result_Mobile", (HttpRequest request) =>
        {
            lock (s)
            {
                var game = s.Game(request);
                return new { api_result = new[] { new { ServerTime = Time(s.Now), CURRENTDRAWTIME = Time(game.Next) } } };
            }
        });

        app.MapGet("/Home/Fun_sp_last5result", (HttpRequest request) =>
        {
            lock (s)
            {
                var game = s.Game(request);
                var newest = Enumerable.Range(Math.Max(1, game.NextId - 5), Math.Min(5, game.NextId - 1)).Reverse();
                return new { api_result = newest.Select(id => new { RESULT = game.Drawn[id].ToString(), CURRENTDRAWID = game.NextId.ToString(), ServerTime = Time(s.Now), CURRENTDRAWTIME = Time(game.Next) }) };
            }
        });

        app.MapGet("/Home/SaveTicket_Generatenew2", (HttpRequest request, string username) =>
        {
            lock (s)
            {
                var game = s.Game(request);
                var number = (100001 + game.Tickets.Count).ToString();
                game.Tickets[number] = new Ticket { Owner = username };
                return new { SaveTicket_Generatenew2_result = new[] { new { Ticket_Number = number } } };
            }
        });

        app.MapPost("/Home/SaveTicket_advance10", async (HttpRequest request) =>
        {
            var form = await request.ReadFormAsync();
            lock (s)
            {
                var status = s.Bet(s.Game(request), form["retailerid"], form["ticketnumber"], form["number"], form["qty"], float.Parse(form["totalpoints"], CultureInfo.InvariantCulture));
                return new { api_result = new[] { new { Balance = s.Balance(form["retailerid"]), Status = status } } };
            }
        });

        app.MapGet("/Home/Get_TICKETDETAILS", (HttpRequest request, string username, string TICKETNUMBER) =>
        {
            lock (s)
            {
                var narration = Narrate(s.Game(request), username, TICKETNUMBER, out var win);
                return new { Get_TICKETDETAILS_Result = new[] { new { WINAMOUNT = win, STATUS = narration.Split(',')[0], NARRATION = narration } } };
            }
        });

        app.MapGet("/Home/Get_ClaimDetails", (HttpRequest request, string username, string TICKETNUMBER) =>
        {
            lock (s)
            {
                var game = s.Game(request);
                var status = Narrate(game, username, TICKETNUMBER, out var win);
                if (status.StartsWith("YOU WIN"))
                {
                    game.Tickets[TICKETNUMBER].Claimed = true;
                    s.Balances[username] = s.Balance(username) + win;
                    status = "CLAIMED";
                }
                return new { Get_ClaimDetails_Result = new[] { new { Status = status, BALANCE_POINTS = s.Balance(username) } } };
            }
        });

        return app;
    }

    public static void Main(string[] args) => Create(args, out _).Run();
}

// One game's draws, on whole multiples of the period in the day; the last one is drawn at the start.
public class Game
{
    readonly int results;
    readonly Random random;
    readonly TimeSpan period;
    public readonly Dictionary<int, int> Drawn = new Dictionary<int, int>();
    public readonly Dictionary<string, Ticket> Tickets = new Dictionary<string, Ticket>();
    public DateTime Next;
    public int NextId = 1;

    public Game(int results, Random random, TimeSpan period, DateTime now)
    {
        this.results = results;
        this.random = random;
        this.period = period;
        Next = now.Date + period * Math.Floor((now - now.Date) / period);
        Draw();
    }

    public int Last => Drawn[NextId - 1];

    void Draw()
    {
        Drawn[NextId++] = random.Next(results);
        Next += period;
    }

    public void CatchUp(DateTime now)
    {
        while (Next <= now) Draw();
    }
}

public class Ticket
{
    public string Owner;
    public Dictionary<int, int> Points;
    public int Draw;
    public bool Claimed;
}
