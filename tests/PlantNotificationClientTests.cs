/*
 * Tests the notification client end to end against the in-memory stub service, which the static
 * field starts once, on a port the system picks, for the whole class. xUnit makes a new instance
 * per test, so each test gets its own client while all of them share one job store, and each test
 * therefore uses its own job ids.
 */
using Autodesk.Http;
using Autodesk.Plant.Common.Entities;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xunit;

namespace Autodesk.Plant.Notification.Client.Tests
{
  public class PlantNotificationClientTests
  {
    private static readonly WebApplication _service = NotificationService.Program.Start("http://127.0.0.1:0");
    private readonly IPlantNotificationClient _client = Provider(new ServiceCollection()).GetService<IPlantNotificationClient>();

    /// <summary>
    /// The path is appended to the service address, and the request builder trims a trailing slash,
    /// so "/missing/" puts /missing before every route; the stub maps no such route and answers
    /// with an error status.
    /// </summary>
    private static ServiceProvider Provider(ServiceCollection services, string path = "")
    {
      services.AddPlantNotificationClient(new RestClientOptions() { BaseAddress = new Uri(_service.Urls.First() + path) });
      return services.BuildServiceProvider();
    }

    /// <summary>
    /// RequestId is built from the id, so Job("list") gets "request-list" and the list query in
    /// that test finds only that job.
    /// </summary>
    private static PlantNotificationJob Job(string id, string message = "hello")
    {
      return new PlantNotificationJob() { Id = id, RequestId = "request-" + id, Message = message };
    }

    [Fact]
    public void RegistrationSharesOneClientAndKeepsAnEarlierOne()
    {
      var provider = Provider(new ServiceCollection());
      // Resolving twice must give the same PlantNotificationClient; after that, a client
      // registered earlier must still win over the one Provider adds.
      Assert.Same(Assert.IsType<PlantNotificationClient>(provider.GetService<IPlantNotificationClient>()), provider.GetService<IPlantNotificationClient>());
      var earlier = new PlantNotificationClient(null, new SerializationSettingsProvider());
      var services = new ServiceCollection();
      services.AddSingleton<IPlantNotificationClient>(earlier);
      Assert.Same(earlier, Provider(services).GetService<IPlantNotificationClient>());
    }

    [Fact]
    public async Task MissingInputGivesNullOrFalse()
    {
      // Null or empty arguments must give false or null instead of throwing.
      Assert.False(await _client.AddJob(null));
      Assert.Null(await _client.GetJob(""));
      Assert.Null(await _client.GetJobsByRequest(null));
      Assert.False(await _client.UpdateJob("missing", null));
      Assert.False(await _client.RemoveJob(null));
    }

    [Fact]
    public async Task AddKeepsAJobOnce()
    {
      Assert.True(await _client.AddJob(Job("add")));
      Assert.False(await _client.AddJob(Job("add")));
    }

    [Fact]
    public async Task GetReadsAJob()
    {
      await _client.AddJob(Job("get"));
      Assert.Equal("request-get", (await _client.GetJob("get")).RequestId);
      // The stub answers an unknown id with status true and an empty job list, so an empty reply
      // must read as null.
      Assert.Null(await _client.GetJob("unknown"));
    }

    [Fact]
    public async Task GetJobsByRequestListsTheRequestsJobs()
    {
      await _client.AddJob(Job("list"));
      Assert.Equal("list", Assert.Single(await _client.GetJobsByRequest("request-list")).Id);
      // Likewise, a request with no jobs yields null, not an empty collection.
      Assert.Null(await _client.GetJobsByRequest("unknown"));
    }

    [Fact]
    public async Task UpdateReplacesAHeldJob()
    {
      await _client.AddJob(Job("update"));
      Assert.True(await _client.UpdateJob("update", Job("update", "changed")));
      Assert.Equal("changed", (await _client.GetJob("update")).Message);
      // The stub's PATCH fails when the id is not held, so an update never adds a job.
      Assert.False(await _client.UpdateJob("unknown", Job("unknown")));
    }

    [Fact]
    public async Task RemoveDeletesAJob()
    {
      await _client.AddJob(Job("remove"));
      Assert.True(await _client.RemoveJob("remove"));
      Assert.False(await _client.RemoveJob("remove"));
    }

    [Fact]
    public async Task FailedStatusCodeGivesNullOrFalse()
    {
      var client = Provider(new ServiceCollection(), "/missing/").GetService<IPlantNotificationClient>();
      Assert.False(await client.AddJob(Job("failed")));
      Assert.Null(await client.GetJob("failed"));
      Assert.Null(await client.GetJobsByRequest("request-failed"));
      Assert.False(await client.UpdateJob("failed", Job("failed")));
      Assert.False(await client.RemoveJob("failed"));
    }
  }
}
