/*
 * Registers the notification client for dependency injection: a transient factory, and a singleton
 * client that the factory builds from the captured restOptions when the client is first resolved.
 */
using Autodesk.Http;
using Autodesk.Http.Fluent;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;

namespace Autodesk.Plant.Notification.Client
{
  public static class IServiceCollectionExtensions
  {
    public static void AddPlantNotificationClient(this IServiceCollection serviceCollection, RestClientOptions restOptions)
    {
      serviceCollection.AddFluentRestClient();
      // TryAdd keeps any factory or client the caller has already registered.
      serviceCollection.TryAddTransient<IPlantNotificationClientFactory, PlantNotificationFactory>();
      serviceCollection.TryAddSingleton(typeof(IPlantNotificationClient), x => x.GetService<IPlantNotificationClientFactory>().Create(restOptions));
    }
  }
}
