using Microsoft.AspNetCore.Builder;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The example's menu scene on the Unity stand-in's player loop, against the server stand-in hosted here on loopback.
public sealed class Terminal : IDisposable
{
    public const string User = "retailer1";
    public readonly PlayServer server;
    public readonly menuCombine menu;
    readonly WebApplication app;

    public Terminal(params string[] settings)
    {
        app = PlayServer.Create(new[] { "--urls", "http://127.0.0.1:0", "--Seed", "3", "--Logging:LogLevel:Default", "Warning" }.Concat(settings).ToArray(), out server);
        app.StartAsync().Wait();
        Environment.SetEnvironmentVariable("PLAY_SERVER", app.Urls.First());
        loginID.logedId = User;
        loginID.urlFour = "http://sorat.play-server.example/Home/";
        buttonLogic.mainMoney = 0;
        UnityEngine.Random.InitState(1);
        menu = Scene.Build();
    }

    // Moves the server's clock forward past exactly one draw, to the given seconds before the next.
    public void BeforeDraw(double seconds)
    {
        var game = server.Games["sorat"];
        game.CatchUp(server.Now);
        server.Advance(game.Next - server.Now + TimeSpan.FromSeconds(60 - seconds));
    }

    public void Open()
    {
        BeforeDraw(45);
        Until(() => menu.balance.text == "10000" && menu.nextDrawTime.text != "");
    }

    public void Until(Func<bool> done)
    {
        for (var end = DateTime.Now.AddSeconds(10); !done(); Thread.Sleep(1))
        {
            Assert.True(DateTime.Now < end, "timed out");
            PlayerLoop.Frame();
        }
    }

    public void Dispose() => app.StopAsync().Wait();
}
