/*
 * Runs the FCM client against the stub server: topic subscribe and unsubscribe, device info, and
 * sends to a topic condition and to a token list. It also checks that a wrong server key is
 * refused. AppCollection ties the "App" test classes to one ServerFixture, which starts the server
 * once and disposes of it after the collection. The constructor points the client's static URLs at
 * that server before each test. Each test makes new device tokens, so records left on the shared
 * server do not interfere.
 */
using System.Net;
using FirebaseCloudMessaging.Helpers;
using FirebaseCloudMessaging.Models;
using FirebaseCloudMessaging.Services;
using Newtonsoft.Json.Linq;
using StubServer;
using Xunit;

namespace DalneDor.Tests;

/// <summary>The tests share the app's static state and one stand-in server at its default address.</summary>
[CollectionDefinition("App", DisableParallelization = true)]
public class AppCollection : ICollectionFixture<ServerFixture> { }

public sealed class ServerFixture : IDisposable
{
    readonly Server.Running server = Server.Start();
    public void Dispose() => server.Dispose();
}

[Collection("App")]
public class FcmClientTests
{
    /// <summary>
    /// Built with the server's own key, so requests pass its authorization, unlike the client in
    /// WrongServerKey_IsRefused.
    /// </summary>
    readonly FCMClient client = new(Server.FcmServerKey);

    public FcmClientTests()
    {
        // These URLs are static, so setting them here also aims any other FCMClient, including the
        // wrong-key one, at the same server.
        FCMClient.apiUrl = Server.DefaultUrl + "/fcm/send";
        FCMClient.iidApiUrl = Server.DefaultUrl + "/iid/v1";
    }

    static string NewToken() => "tok-" + Guid.NewGuid().ToString("N");

    async Task<JObject> Topics(string token)
    {
        var response = await client.GetDeviceInfo(token);
        // Device info nests topics under rel.topics, so indexing a topic that is absent yields
        // null.
        return (JObject)JObject.Parse(await response.Content.ReadAsStringAsync())["rel"]["topics"];
    }

    [Fact]
    public void FormatToCondition_JoinsTopicsOrGivesEmpty()
    {
        // Each topic becomes "'name' in topics", joined by " || ". An empty list gives an empty
        // string rather than a condition.
        Assert.Equal("'news' in topics || 'deals' in topics", new TopicList { "news", "deals" }.FormatToCondition());
        Assert.Equal("", new TopicList().FormatToCondition());
    }

    [Fact]
    public async Task Subscribe_ThenDeviceInfoListsTopic()
    {
        var token = NewToken();
        Assert.Equal(HttpStatusCode.OK, (await client.SubscribeToTopic(token, "news")).StatusCode);
        Assert.NotNull((await Topics(token))["news"]);
    }

    [Fact]
    public async Task Unsubscribe_ThenDeviceInfoNoLongerListsTopic()
    {
        var token = NewToken();
        await client.SubscribeToTopic(token, "news");
        Assert.Equal(HttpStatusCode.OK, (await client.UnsubscribeFromTopic(token, "news")).StatusCode);
        Assert.Null((await Topics(token))["news"]);
    }

    [Fact]
    public async Task SendToTopicCondition_OnlySubscribersReceive()
    {
        string a = NewToken(), b = NewToken(), c = NewToken();
        await client.SubscribeToTopic(a, "rock");
        await client.SubscribeToTopic(b, "jazz");
        await client.SubscribeToTopic(c, "opera");
        var condition = new TopicList { "rock", "jazz" }.FormatToCondition();
        var response = await client.SendMessageToTopics(condition, new FCMNotification { title = "Tonight", body = "Gig" });
        Assert.Equal(HttpStatusCode.OK, response.StatusCode);
        Assert.NotNull(JObject.Parse(await response.Content.ReadAsStringAsync())["message_id"]);
        Assert.Equal("Tonight", (string)Server.FcmInbox[a].Single().Notification["title"]);
        Assert.Single(Server.FcmInbox[b]);
        // Only a and b match the rock-or-jazz condition, so c gets no inbox entry at all.
        Assert.False(Server.FcmInbox.ContainsKey(c));
    }

    [Fact]
    public async Task SendToDevices_EachTokenReceives()
    {
        string a = NewToken(), b = NewToken();
        var response = await client.SendMessageToDevices(new List<string> { a, b }, new FCMNotification { title = "Hi", body = "There" });
        var result = JObject.Parse(await response.Content.ReadAsStringAsync());
        Assert.Equal(2, (int)result["success"]);
        // The second result's message id names the message stored for b, which ties results to the
        // order of the token list.
        Assert.Equal((string)result["results"][1]["message_id"], Server.FcmInbox[b].Single().MessageId);
        Assert.Equal("There", (string)Server.FcmInbox[a].Single().Notification["body"]);
    }

    [Fact]
    public async Task WrongServerKey_IsRefused()
    {
        using var wrong = new FCMClient("not-the-key");
        var token = NewToken();
        var response = await wrong.SubscribeToTopic(token, "news");
        Assert.Equal(HttpStatusCode.Unauthorized, response.StatusCode);
        // The refused request leaves no topic record for the token.
        Assert.False(Server.FcmTopics.ContainsKey(token));
    }
}
