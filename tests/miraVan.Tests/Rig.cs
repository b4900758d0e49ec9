using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using SQLite;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace miraVan.Tests
{
    // One run of the app as a user meets it: the server stand-in in-process on a free loopback port with a fresh
    // data file, and the app on the phone host in a process of its own (a phone starts the app afresh) with a fresh
    // data folder, driven by the host's commands.
    public sealed class Rig : IAsyncDisposable
    {
        public const string Company = "1001", User = "Administrator", Password = "admin123";

        readonly WebApplication server;
        readonly Process phone;
        readonly string dir;
        int sync;

        public string ServerUrl { get; }
        public string Started { get; private set; }
        public HttpClient Http { get; }
        // Requests the server has had, by path; a path in Slow is answered that much later (a slow network).
        public ConcurrentDictionary<string, int> Asked { get; } = new ConcurrentDictionary<string, int>();
        public ConcurrentDictionary<string, TimeSpan> Slow { get; } = new ConcurrentDictionary<string, TimeSpan>();

        Rig(string dir, WebApplication server, string[] phoneArgs)
        {
            this.dir = dir;
            this.server = server;
            ServerUrl = server.Urls.First();
            Http = new HttpClient { BaseAddress = new Uri(ServerUrl) };
            var start = new ProcessStartInfo("dotnet")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                UseShellExecute = false,
                StandardOutputEncoding = Encoding.UTF8,
            };
            foreach (var arg in new[] { Path.Combine(AppContext.BaseDirectory, "PhoneHost.dll"), "--server", ServerUrl, "--data", Path.Combine(dir, "phone") }.Concat(phoneArgs))
                start.ArgumentList.Add(arg);
            phone = Process.Start(start);
        }

        public static async Task<Rig> StartAsync(params string[] phoneArgs)
        {
            var dir = Directory.CreateTempSubdirectory("miraVan-").FullName;
            var server = miraVanServer.Program.Create(new[] { "--urls", "http://127.0.0.1:0", "--data", Path.Combine(dir, "server.db3") });
            Rig rig = null;
            server.Use(async (context, next) =>
            {
                string path = context.Request.Path;
                rig?.Asked.AddOrUpdate(path, 1, (_, n) => n + 1);
                if (rig != null && rig.Slow.TryGetValue(path, out var by))
                    await Task.Delay(by);
                await next();
            });
            await server.StartAsync();
            rig = new Rig(dir, server, phoneArgs);
            rig.Started = rig.Run("show");
            return rig;
        }

        // Runs one command at the phone and returns what it printed for it.
        public string Run(string command)
        {
            var mark = "#sync" + ++sync;
            phone.StandardInput.WriteLine(command);
            phone.StandardInput.WriteLine(mark);
            var text = new StringBuilder();
            var reading = Task.Run(() =>
            {
                string line;
                while ((line = phone.StandardOutput.ReadLine()) != null && line != "> " + mark)
                    text.AppendLine(line);
            });
            Assert.True(reading.Wait(TimeSpan.FromSeconds(120)), "the phone did not answer: " + command + "\n" + text);
            return text.ToString();
        }

        // Runs the commands in turn and returns what the last one printed.
        public string Do(params string[] commands)
        {
            string last = null;
            foreach (var command in commands)
                last = Run(command);
            return last;
        }

        // Lets the app's background work run until the screen shows the text; returns all that was printed meanwhile.
        public string Until(string text, int seconds = 20)
        {
            var seen = new StringBuilder(Run("show"));
            for (int i = 0; i < seconds * 2 && !seen.ToString().Contains(text); i++)
                seen.Append(Run("wait 0.5"));
            return seen.ToString();
        }

        // Picks row N of the item picker (1 Bottled Water 200, 2 Milk Tin 1200, 3 Rice 1500, 4 Sugar 800) into the sale.
        public string Sell(int row) => Do("tap EntryFullName", "item ItemsListView " + row);

        // Asks the server until its answer has the text (the phone uploads on its own timers).
        public async Task<string> ServerHas(string path, string text)
        {
            string answer = "";
            for (int i = 0; i < 40 && !(answer = await Get(path)).Contains(text); i++)
                await Task.Delay(500);
            return answer;
        }

        // The phone's own database, as the app keeps it.
        public SQLiteConnection Local() => new SQLiteConnection(Path.Combine(dir, "phone", "miraVan.db3"));

        // The server's own database, as the stand-in keeps it.
        public SQLiteConnection ServerDb() => new SQLiteConnection(Path.Combine(dir, "server.db3"));

        public Task<string> Get(string pathAndQuery) => Http.GetStringAsync(pathAndQuery);

        // The server goes away (the phone keeps its network): every request from then on is refused.
        public Task StopServer() => server.StopAsync();

        // The expiry check on the first sale screen: its alert, then back from the subscription page it opens.
        public string PastExpiry() => Do("answer OK", "back");

        // Logs in from the sale screen with the seed's company and administrator, as login_main asks.
        public string Login(string user = User, string password = Password)
        {
            PastExpiry();
            return Do("tap MenuFrame", "type companyid " + Company, "type username " + user, "type password " + password,
                "tap login_button", "answer OK", "answer OK");
        }

        public async ValueTask DisposeAsync()
        {
            try
            {
                phone.StandardInput.Close();
                if (!phone.WaitForExit(10000))
                    phone.Kill(true);
            }
            finally
            {
                Http.Dispose();
                await server.StopAsync();
                await server.DisposeAsync();
            }
        }
    }
}
