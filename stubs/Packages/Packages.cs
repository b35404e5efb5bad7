// Stand-ins for the maker's packages that src/ imports, built on HttpClient and Newtonsoft.Json.
using Autodesk.Http.Fluent;
using Autodesk.JsonApi.Model;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace Autodesk.Http
{
  public enum JsonPropertyNameCase
  {
    Camel
  }

  public class RestClientOptions
  {
    public Uri BaseAddress { get; set; }
  }

  public interface ISerializationSettingsProvider
  {
    JsonSerializerSettings CreateJsonSerializerSettings(JsonPropertyNameCase nameCase);
  }

  public class SerializationSettingsProvider : ISerializationSettingsProvider
  {
    public JsonSerializerSettings CreateJsonSerializerSettings(JsonPropertyNameCase nameCase)
    {
      return new JsonSerializerSettings() { ContractResolver = new CamelCasePropertyNamesContractResolver() };
    }
  }
}

namespace Autodesk.Http.Fluent
{
  public interface IFluentRestServiceClientFactory
  {
    IFluentRestServiceClient Create(RestClientOptions options);
  }

  public interface IFluentRestServiceClient
  {
    RequestBuilder BuildRequest();
  }

  public class FluentRestServiceClientFactory : IFluentRestServiceClientFactory
  {
    public IFluentRestServiceClient Create(RestClientOptions options)
    {
      return new FluentRestServiceClient() { BaseAddress = options.BaseAddress };
    }
  }

  public class FluentRestServiceClient : HttpClient, IFluentRestServiceClient
  {
    public RequestBuilder BuildRequest()
    {
      return new RequestBuilder(this);
    }
  }

  public class RequestBuilder
  {
    private readonly HttpClient _httpClient;
    private HttpMethod _method = HttpMethod.Get;
    private string _uri;

    public RequestBuilder(HttpClient httpClient)
    {
      _httpClient = httpClient;
      _uri = httpClient.BaseAddress.AbsoluteUri.TrimEnd('/');
    }

    public RequestBuilder GET => WithMethod(HttpMethod.Get);
    public RequestBuilder POST => WithMethod(HttpMethod.Post);
    public RequestBuilder PATCH => WithMethod(HttpMethod.Patch);
    public RequestBuilder DELETE => WithMethod(HttpMethod.Delete);

    public RequestBuilder AddPath(string segment)
    {
      _uri += "/" + Uri.EscapeDataString(segment);
      return this;
    }

    internal HttpContent Content { get; set; }

    internal Task<HttpResponseMessage> SendAsync()
    {
      return _httpClient.SendAsync(new HttpRequestMessage(_method, _uri) { Content = Content });
    }

    private RequestBuilder WithMethod(HttpMethod method)
    {
      _method = method;
      return this;
    }
  }

  public static class FluentServiceCollectionExtensions
  {
    public static void AddFluentRestClient(this IServiceCollection services)
    {
      services.TryAddSingleton<IFluentRestServiceClientFactory, FluentRestServiceClientFactory>();
      services.TryAddSingleton<ISerializationSettingsProvider, SerializationSettingsProvider>();
    }
  }
}

namespace Autodesk.Http.JsonApi
{
  public class JsonApiResponse
  {
    public bool IsSuccessStatusCode { get; set; }
    public ApiDocument Document { get; set; }
  }

  public static class JsonApiRequestExtensions
  {
    public static Task<JsonApiResponse> SendAsJsonApi(this RequestBuilder builder, ApiDocument document, JsonSerializerSettings settings)
    {
      builder.Content = new StringContent(JsonConvert.SerializeObject(document, settings), new MediaTypeHeaderValue("application/vnd.api+json"));
      return builder.GetJsonApi(settings);
    }

    public static async Task<JsonApiResponse> GetJsonApi(this RequestBuilder builder, JsonSerializerSettings settings)
    {
      using var response = await builder.SendAsync();
      var result = new JsonApiResponse() { IsSuccessStatusCode = response.IsSuccessStatusCode };
      if (result.IsSuccessStatusCode)
        result.Document = JsonConvert.DeserializeObject<ApiDocument>(await response.Content.ReadAsStringAsync(), settings) ?? new ApiDocument();
      return result;
    }
  }
}

namespace Autodesk.JsonApi.Model
{
  public class ApiDocument
  {
    public List<ApiResource> Resources { get; set; } = new List<ApiResource>();
  }

  public class ApiResource
  {
    [JsonProperty("type")]
    public string Type { get; set; }

    [JsonProperty("id")]
    public string Id { get; set; }

    [JsonProperty("attributes")]
    public JObject Attributes { get; set; }
  }
}

namespace Autodesk.JsonApi.Serialization
{
  public static class JsonApiConvert
  {
    public static ApiResource Serialize(object value, JsonSerializerSettings settings)
    {
      return new ApiResource() { Type = value.GetType().Name, Attributes = JObject.FromObject(value, JsonSerializer.Create(settings)) };
    }

    public static T Deserialize<T>(ApiResource resource, JsonSerializerSettings settings)
    {
      return resource.Attributes.ToObject<T>(JsonSerializer.Create(settings));
    }
  }

  public class DocumentJsonConverter : JsonConverter<ApiDocument>
  {
    public override void WriteJson(JsonWriter writer, ApiDocument value, JsonSerializer serializer)
    {
      serializer.Serialize(writer, new { data = value.Resources });
    }

    public override ApiDocument ReadJson(JsonReader reader, Type objectType, ApiDocument existingValue, bool hasExistingValue, JsonSerializer serializer)
    {
      var data = JObject.Load(reader)["data"];
      return new ApiDocument() { Resources = (data as JArray ?? new JArray(data)).ToObject<List<ApiResource>>(serializer) };
    }
  }
}

namespace Autodesk.Extensions
{
  public struct Maybe<T>
  {
    public bool HasValue { get; init; }
    public T Value { get; init; }
  }

  public static class EnumerableExtensions
  {
    public static Maybe<T> FirstOrMaybe<T>(this IEnumerable<T> source)
    {
      foreach (var item in source)
        return new Maybe<T>() { HasValue = true, Value = item };
      return new Maybe<T>();
    }
  }
}

namespace Autodesk.Plant.Common.Entities
{
  public class PlantNotificationJob
  {
    public string Id { get; set; }
    public string RequestId { get; set; }
    public string Message { get; set; }
  }

  public class PlantNotificationRequest
  {
    public List<PlantNotificationJob> Jobs { get; set; } = new List<PlantNotificationJob>();
  }

  public class PlantNotificationResponse
  {
    public bool Status { get; set; }
    public List<PlantNotificationJob> Jobs { get; set; } = new List<PlantNotificationJob>();
  }
}
