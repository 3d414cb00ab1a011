/*
 * Checks that analytics reach the network as form POSTs, and tests the config, user-id and scale
 * helpers behind them. The constructor points AnalyticsUrl at an HttpListener on a free local port
 * and starts Serve, which records each request's path and form fields. Posted plays engine frames
 * until a matching record appears, so assertions wait for POSTs that arrive asynchronously.
 * Provider creates a provider component inside EngineHost.Deferred and forces it active, so a test
 * can call the provider directly without the scene. Dispose closes the listener, which ends Serve.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using UnityEngine;
using Xunit;

public class AnalyticsTests : SceneTest, IDisposable
{
    // The form POSTs that reach an HttpListener on 127.0.0.1 (a free port): path and fields.
    readonly List<(string Path, Dictionary<string, string> Form)> posts = new List<(string, Dictionary<string, string>)>();
    readonly HttpListener http = new HttpListener();

    public AnalyticsTests()
    {
        // Binding to port 0 lets the OS choose a free port; the probe is stopped at once so the
        // HttpListener can take that port.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        AnalyticsUrl = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
        probe.Stop();
        http.Prefixes.Add(AnalyticsUrl);
        http.Start();
        // Serve runs on the thread pool for the life of the test and is not awaited.
        Task.Run(Serve);
        EngineHost.Reset();
    }

    async Task Serve()
    {
        while (http.IsListening)
        {
            HttpListenerContext context;
            // GetContextAsync throws once Dispose closes the listener, and that ends the loop.
            try { context = await http.GetContextAsync(); } catch (Exception) { return; }
            string body = new StreamReader(context.Request.InputStream).ReadToEnd();
            // The body is parsed as URL-encoded fields; the request's Content-Type is then added
            // under the extra key content-type so a test can assert on it.
            var fields = HttpUtility.ParseQueryString(body);
            var form = fields.AllKeys.ToDictionary(k => k, k => fields[k]);
            form["content-type"] = context.Request.ContentType;
            // Locked because Serve adds records on a pool thread while Posted reads them on the
            // test thread.
            lock (posts) { posts.Add((context.Request.Url.AbsolutePath, form)); }
            context.Response.Close();
        }
    }

    // Plays frames (with a short pause each, for the network) until that POST has arrived; fails after the limit.
    Dictionary<string, string> Posted(string path, string name = null, string inPayload = "")
    {
        // Up to 2000 rounds of one frame plus a 5 ms sleep, so at least 10 seconds of wall time
        // pass before it fails.
        for (int i = 0; i < 2000; i++)
        {
            lock (posts)
            {
                // Matches on path, on the name field when a name is given, and on swrve_payload
                // containing inPayload; the empty default accepts any payload, even a missing one,
                // because the fallback is an empty string.
                var hit = posts.FirstOrDefault(p => p.Path == path && (name == null || p.Form.GetValueOrDefault("name") == name)
                    && p.Form.GetValueOrDefault("swrve_payload", "").Contains(inPayload));
                // hit is a value tuple, so when nothing matches it is the default with a null
                // Form.
                if (hit.Form != null) return hit.Form;
            }
            // A frame is played on each round so code waiting on a finished request can run on.
            EngineHost.Frame(GameHost.FrameTime);
            Thread.Sleep(5);
        }
        throw new Xunit.Sdk.XunitException("No POST to " + path + " " + name + " " + inPayload + " arrived");
    }

    static T Provider<T>(Action<T> setup) where T : AnalyticsProvider
    {
        T provider = null;
        // provider is assigned inside the Deferred action, so the caller relies on that action
        // having run by the time Deferred returns.
        EngineHost.Deferred(() => { provider = new GameObject("Analytics").AddComponent<T>(); provider._active = true; setup(provider); });
        return provider;
    }

    static Dictionary<string, object> Payload(string key, string value) => new Dictionary<string, object> { { key, value } };

    /// <summary>
    /// Because the class lists IDisposable again, this is the Dispose that xUnit calls; it closes
    /// the listener first and then runs the base Dispose.
    /// </summary>
    public new void Dispose()
    {
        http.Close();
        base.Dispose();
    }

    [Fact]
    public void Scene_MisaraGetsTheProvidersWithoutTheInactiveS3_AndFlowControllerStartsTheSession()
    {
        var console = new StringWriter();
        TextWriter stdout = Console.Out;
        Console.SetOut(console);
        // Console output is captured only around Start and is restored in finally, even if Start
        // throws.
        try { Start(); } finally { Console.SetOut(stdout); }
        Assert.Contains("[Warning] Analytics S3 Provider not configured. Not adding to Misara", console.ToString());
        var start = Posted("/session_start");
        Assert.Equal("application/x-www-form-urlencoded", start["content-type"]);
        Assert.Equal("placeholder-swrve-api-key", start["api_key"]);   // the analyticsConfig resource
        Assert.Equal("", start["user"]);
    }

    [Fact]
    public void Scene_StartingAnAiDuelPostsStartDuel()
    {
        Start(("MATCHES_PLAYED", 1));
        Do("wait 1", "click MainMenu(Clone)/Menu/FirstDuel");
        var duel = Posted("/event", "Start_Duel");
        Assert.Equal("{\"game_type\":\"Offline_duel\"}", duel["swrve_payload"]);
        Assert.Contains("InGame(Clone)", Screen());
    }

    [Fact]
    public void Swrve_PostsEachCallToEventsUrlPlusItsName()
    {
        // The events URL points at the listener, so each call's POST arrives under its own path.
        var swrve = Provider<AnalyticsProviderSwrve>(p => p._eventsUrl = AnalyticsUrl);
        swrve.StartOrResumeSession("alice");
        swrve.Purchase("sword", "gold", 5, 2);
        swrve.BuyIn(1.5f, "gold", 99, "store");
        swrve.CurrencyGiven(10, "gems");
        swrve.User(Payload("level", "3"));
        swrve.DoSendEvent(new AnalyticsEventType("won", false), Payload("hand", "Flush"));
        swrve.DoSendEvent(new AnalyticsEventType("match", true), Payload("mode", "ai"));
        // dropped is started as a timed event and then cancelled, so ending it later posts
        // nothing; the last assertion checks that no event named dropped arrived.
        swrve.DoSendEvent(new AnalyticsEventType("dropped", true));
        swrve.DoCancelTimedEvent(new AnalyticsEventType("dropped", true));
        // Two seconds pass between starting match and ending it, and time_length is compared with
        // 2 to two decimal places.
        EngineHost.Run(2f);
        swrve.DoEndTimedEvent(new AnalyticsEventType("match", true));
        swrve.DoEndTimedEvent(new AnalyticsEventType("dropped", true));
        // The duration is passed in directly, so the payload holds only time_length, 2.5.
        swrve.LogTimedEventOverride(new AnalyticsEventType("load", true), 2.5f);
        swrve.EndSession();

        Assert.Equal("6384E2B2184BCBF58ECCF10CA7A6563C", Posted("/session_start")["user"]);   // MD5 of the user name
        var purchase = Posted("/purchase");
        Assert.Equal(("sword", "gold", "5", "2", "6384E2B2184BCBF58ECCF10CA7A6563C"), (purchase["item"], purchase["currency"], purchase["cost"], purchase["quantity"], purchase["user"]));
        var buyIn = Posted("/buy_in");
        Assert.Equal(("1.5", "gold", "99", "store"), (buyIn["reward_amount"], buyIn["reward_currency"], buyIn["cost"], buyIn["payment_provider"]));
        var given = Posted("/currency_given");
        Assert.Equal(("10", "gems"), (given["given_amount"], given["given_currency"]));
        Assert.Equal("{\"level\":\"3\"}", Posted("/user")["swrve_payload"]);
        Assert.Equal("{\"hand\":\"Flush\"}", Posted("/event", "won")["swrve_payload"]);
        // Decoded rather than compared as text, because the payload carries time_length beside
        // mode.
        var match = (Hashtable)MiniJSON.jsonDecode(Posted("/event", "match")["swrve_payload"]);
        Assert.Equal("ai", match["mode"]);
        Assert.Equal(2f, float.Parse((string)match["time_length"]), 2);   // game time since the start
        Assert.Equal("{\"time_length\":\"2.5\"}", Posted("/event", "load")["swrve_payload"]);
        Posted("/session_end");
        // Read under the lock because Serve may still be adding records.
        lock (posts) { Assert.DoesNotContain(posts, p => p.Form.GetValueOrDefault("name") == "dropped"); }
    }

    [Fact]
    public void Scene_ErrorsAndExceptionsReachAnalytics()
    {
        Start(("MATCHES_PLAYED", 1));
        // A single LogError is expected to post two events, unity_error with error_message and
        // unity_exception carrying the same text.
        Debug.LogError("boom");
        Assert.Equal("{\"error_message\":\"boom\"}", Posted("/event", "unity_error")["swrve_payload"]);
        Posted("/event", "unity_exception", "\"exception_message\":\"boom\"");   // FlowController's log callback
        EngineHost.Invoke(() => throw new InvalidOperationException("bang"));   // an exception in a click, logged by the engine
        // The logged message puts the exception type before its text, so the payload reads
        // "InvalidOperationException: bang".
        Posted("/event", "unity_exception", "\"exception_message\":\"InvalidOperationException: bang\"");
    }

    static void ResetConfigCache()
    {
        // Sets ParseAnalyticsConfig's private static fields, int fields to 0 and every other field
        // to an empty string, so each Config step starts from cleared values.
        foreach (FieldInfo f in typeof(ParseAnalyticsConfig).GetFields(BindingFlags.NonPublic | BindingFlags.Static))
        {
            f.SetValue(null, f.FieldType == typeof(int) ? (object)0 : string.Empty);
        }
    }

    [Fact]
    public void ParseAnalyticsConfig_ReadsPresentKeys_LeavesAbsentOnesEmpty_RejectsNonNumericGameId()
    {
        // Resource lookups are pointed at a new temp folder that holds only analyticsConfig.json;
        // the original folders are put back in finally.
        string folder = Directory.CreateTempSubdirectory().FullName;
        var kept = EngineHost.ResourceFolders.ToList();
        EngineHost.ResourceFolders.Clear();
        EngineHost.ResourceFolders.Add(folder);
        // Each Config resets the engine and the cached fields before it writes the new file.
        void Config(string json) { EngineHost.Reset(); ResetConfigCache(); File.WriteAllText(Path.Combine(folder, "analyticsConfig.json"), json); }
        try
        {
            Config("{\"CyletraGameId\":\"g1\",\"SwrveApiKey\":\"k\",\"SwrveGameId\":42,\"S3HostName\":\"http://127.0.0.1/\",\"DdnaCollectUrl\":\"c\"}");
            // With all five keys present, strings come back as written and SwrveGameId as the int
            // 42.
            Assert.Equal(("k", 42, "g1", "http://127.0.0.1/", "c"), (ParseAnalyticsConfig.SwrveApiKey(), ParseAnalyticsConfig.SwrveGameId(),
                ParseAnalyticsConfig.CyletraGameId(), ParseAnalyticsConfig.S3HostName(), ParseAnalyticsConfig.DeltaDNACollectUrl()));
            Config("{\"CyletraGameId\":\"g1\"}");
            // Missing keys read as empty strings and SwrveGameId as 0; FlurryApiKey, which is
            // never in the file, is empty too.
            Assert.Equal(("", 0, ""), (ParseAnalyticsConfig.SwrveApiKey(), ParseAnalyticsConfig.SwrveGameId(), ParseAnalyticsConfig.FlurryApiKey()));
            Config("{\"CyletraGameId\":\"g1\",\"SwrveGameId\":\"abc\"}");
            // The non-numeric SwrveGameId throws FormatException when it is read.
            Assert.Throws<FormatException>(() => ParseAnalyticsConfig.SwrveGameId());
        }
        finally
        {
            EngineHost.ResourceFolders.Clear();
            EngineHost.ResourceFolders.AddRange(kept);
            // Cleared again so the temp values do not carry into later tests.
            ResetConfigCache();
            Directory.Delete(folder, true);
        }
    }

    /// <summary>
    /// A UserIdSource that returns whatever Id the test sets; it is added to the same GameObject as
    /// the config.
    /// </summary>
    sealed class IdSource : UserIdSource
    {
        public object Id;
        public override object getGameUserId() => Id;
    }

    /// <summary>
    /// idType and hashing go into the config's serialized fields: hashing 1 gives lowercase hex
    /// SHA-1, and hashing 0 gives the id as text, so 7u becomes "7".
    /// </summary>
    [Theory]
    [InlineData(1u, 0, 1, "3c585604e87f855973731fea83e21fab9392d2fc")]   // SHA-1 of the id's bytes 01 00 00 00
    [InlineData("abc", 1, 1, "a9993e364706816aba3e25717850c26c9cd0d89d")]
    [InlineData(7u, 0, 0, "7")]
    [InlineData("abc", 1, 0, "abc")]
    public void AnalyticsUserConfig_GivesTheHashedOrPlainIdOfTheSceneSource(object id, int idType, int hashing, string expected)
    {
        AnalyticsUserConfig config = null;
        EngineHost.Deferred(() =>
        {
            var go = new GameObject("User");
            go.AddComponent<IdSource>().Id = id;
            config = go.AddComponent<AnalyticsUserConfig>();
            SceneBuilder.Set(config, "userIdConvertType", idType);
            SceneBuilder.Set(config, "hashType", hashing);
        });
        Assert.Equal(expected, config.getUserId());
    }

    [Fact]
    public void LinearToExponentialScale_LinearBelowItsPointsThenLogSteps()
    {
        var scale = new LinearToExponentialScale(9, 5, 10, 1000);
        // The expected values trace the mapping: 0, 3.2 and 4.9 map to 0, 4 and 5; 150 maps to
        // 100; 999 maps to 316, half a log step between 100 and 1000; and 5000 is held at 1000.
        int[] mapped = new[] { 0, 3.2, 4.9, 150, 999, 1000, 5000 }.Select(scale.getScalePointValueForDataValue).ToArray();
        Assert.Equal(new[] { 0, 4, 5, 100, 316, 1000, 1000 }, mapped);
        // A first argument of 4, below 5, is expected to make the constructor throw.
        Assert.ThrowsAny<Exception>(() => new LinearToExponentialScale(4, 5, 10, 1000));
    }

    [Fact]
    public void S3_PostsToTheConfiguredEndpoint()
    {
        // Configure takes the endpoint, the path and the game id; the POST must reach /collect
        // with the event, game_id and payload fields.
        var s3 = Provider<AnalyticsProviderS3>(p => p.Configure(AnalyticsUrl, "collect", "g1"));
        s3.DoSendEvent(new AnalyticsEventType("won", false), Payload("hand", "Flush"));
        var sent = Posted("/collect");
        Assert.Equal(("won", "g1", "{\"hand\":\"Flush\"}"), (sent["event"], sent["game_id"], sent["payload"]));
    }
}
