using Autodesk.Http;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Threading.Tasks;
using Xunit;

namespace Autodesk.Plant.Notification.Client.Tests
{
  public class PlantNotificationClientTests
  {
    private readonly IPlantNotificationClient _client = Provider(new ServiceCollection()).GetService<IPlantNotificationClient>();

    private static ServiceProvider Provider(ServiceCollection services)
    {
      services.AddPlantNotificationClient(new RestClientOptions() { BaseAddress = new Uri("http://localhost/") });
      return services.BuildServiceProvider();
    }

    [Fact]
    public void RegistrationSharesOneClientAndKeepsAnEarlierOne()
    {
      var provider = Provider(new ServiceCollection());
      Assert.Same(Assert.IsType<PlantNotificationClient>(provider.GetService<IPlantNotificationClient>()), provider.GetService<IPlantNotificationClient>());
      var earlier = new PlantNotificationClient(null, new SerializationSettingsProvider());
      var services = new ServiceCollection();
      services.AddSingleton<IPlantNotificationClient>(earlier);
      Assert.Same(earlier, Provider(services).GetService<IPlantNotificationClient>());
    }

    [Fact]
    public async Task MissingInputGivesNullOrFalse()
    {
      Assert.False(await _client.AddJob(null));
      Assert.Null(await _client.GetJob(""));
      Assert.Null(await _client.GetJobsByRequest(null));
      Assert.False(await _client.UpdateJob("missing", null));
      Assert.False(await _client.RemoveJob(null));
    }
  }
}
