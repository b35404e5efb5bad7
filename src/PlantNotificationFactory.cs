/*
 * Builds notification clients. Each Create call makes a new fluent REST client from the given
 * options and pairs it with the settings provider injected into the factory.
 */
using Autodesk.Http;
using Autodesk.Http.Fluent;


namespace Autodesk.Plant.Notification.Client
{
  public interface IPlantNotificationClientFactory
  {
    IPlantNotificationClient Create(RestClientOptions restOptions);
  }

  public class PlantNotificationFactory : IPlantNotificationClientFactory
  {
    private readonly IFluentRestServiceClientFactory _fluentRestServiceClientFactory;
    private readonly ISerializationSettingsProvider _serializationSettingsProvider;

    public PlantNotificationFactory(IFluentRestServiceClientFactory fluentRestServiceClientFactory, ISerializationSettingsProvider serializationSettingsProvider)
    {
      _fluentRestServiceClientFactory = fluentRestServiceClientFactory;
      _serializationSettingsProvider = serializationSettingsProvider;
    }

    public IPlantNotificationClient Create(RestClientOptions restOptions)
    {
      // Every call returns a new client with its own serializer settings; the client is shared
      // only through the singleton registration.
      return new PlantNotificationClient(_fluentRestServiceClientFactory.Create(restOptions), _serializationSettingsProvider);
    }
  }
}
