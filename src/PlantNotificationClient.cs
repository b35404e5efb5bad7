/*
 * Wraps a JSON:API notification service with async create, read, update and delete calls for
 * notification jobs. Each method checks its input, sends a request through the fluent REST client,
 * and reads the first resource of the response document as a notification response. Calls that
 * change jobs return that response's status flag, and reads return its jobs. Bad input, an
 * unsuccessful status code or a response without resources gives false or null. The calls share
 * serializer settings that are built once in the constructor.
 */
using Autodesk.Extensions;
using Autodesk.Http;
using Autodesk.Http.Fluent;
using Autodesk.Http.JsonApi;
using Autodesk.JsonApi.Model;
using Autodesk.JsonApi.Serialization;
using Autodesk.Plant.Common.Entities;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Autodesk.Plant.Notification.Client
{
  public interface IPlantNotificationClient
  {
    Task<IEnumerable<PlantNotificationJob>> GetJobsByRequest(string requestId);
    Task<PlantNotificationJob> GetJob(string jobId);
    Task<bool> AddJob(PlantNotificationJob job);
    Task<bool> UpdateJob(string jobId, PlantNotificationJob newjob);
    Task<bool> RemoveJob(string jobId);
  }

  public class PlantNotificationClient : IPlantNotificationClient
  {
    private readonly IFluentRestServiceClient _restClient;
    private readonly JsonSerializerSettings _serializerSettings;

    public PlantNotificationClient(IFluentRestServiceClient restClient, ISerializationSettingsProvider serializationSettingsProvider)
    {
      _restClient = restClient;
      // Camel-case settings with the document converter are created once and reused for every
      // request and response of this instance.
      _serializerSettings = serializationSettingsProvider.CreateJsonSerializerSettings(JsonPropertyNameCase.Camel);
      _serializerSettings.Converters.Add(new DocumentJsonConverter());
    }

    public async Task<bool> AddJob(PlantNotificationJob job)
    {
      if (job == null)
        return false;
       // The posted body is serialized with separate settings that only drop null properties, so
       // unset job fields are left out; the camel-case settings are used only when sending and
       // reading the response.
       var item = JsonApiConvert.Serialize(new PlantNotificationRequest() { Jobs = new List<PlantNotificationJob>() { job } }, new JsonSerializerSettings() { NullValueHandling = NullValueHandling.Ignore });
       // The single job is wrapped in a request, and that request in a one-resource document, to
       // form the JSON:API body.
       var request = new ApiDocument() { Resources = new List<ApiResource>() {item} };
      var response = await _restClient.BuildRequest().POST.AddPath("job").SendAsJsonApi(request, _serializerSettings);
      if (response.IsSuccessStatusCode)
      {
        // Only the first resource is read; an empty list leaves no value, and the method falls
        // through to false.
        var resource = response.Document.Resources.FirstOrMaybe();
        if (resource.HasValue)
        {
          return JsonApiConvert.Deserialize<PlantNotificationResponse>(resource.Value, _serializerSettings).Status;
        }
      }
      return false;
    }

    public async Task<PlantNotificationJob> GetJob(string jobId)
    {
      if (string.IsNullOrEmpty(jobId))
        return null;

      var response = await _restClient.BuildRequest().GET.AddPath("job").AddPath(jobId).GetJsonApi(_serializerSettings);
      if (response.IsSuccessStatusCode)
      {
        // The null-conditional access lets a success response with no document or resource list
        // return null.
        var resource = response.Document?.Resources?.FirstOrDefault();
        if (resource != null)
        {
          // The job is the first entry in the response's job list; an empty list yields null.
          return JsonApiConvert.Deserialize<PlantNotificationResponse>(resource, _serializerSettings)?.Jobs.FirstOrDefault();
        }
      }
      return null;
    }

    public async Task<IEnumerable<PlantNotificationJob>> GetJobsByRequest(string requestId)
    {
      if (string.IsNullOrEmpty(requestId))
        return null;

      var response = await _restClient.BuildRequest().GET.AddPath("request").AddPath(requestId).GetJsonApi(_serializerSettings);
      if (response.IsSuccessStatusCode)
      {
        var resource = response.Document.Resources.FirstOrDefault();
        if (resource != null)
        {
          var jobs = JsonApiConvert.Deserialize<PlantNotificationResponse>(resource, _serializerSettings);
          // An empty job list is reported as null, the same as a failed call: zero jobs gives
          // null, and two jobs gives that two-item list.
          return jobs?.Jobs.Count == 0 ? null : jobs?.Jobs;
        }
      }
      return null;
    }

    public async Task<bool> UpdateJob(string jobId, PlantNotificationJob newjob)
    {
      if (string.IsNullOrEmpty(jobId) || newjob == null)
        return false;

      // jobId is only checked for emptiness; the PATCH goes to the plain job path and names the
      // job only through newjob in the body.
      var newRequest = new PlantNotificationRequest() { Jobs = new List<PlantNotificationJob>() { newjob } };
      var item = JsonApiConvert.Serialize(newRequest, _serializerSettings);
      var request = new ApiDocument() { Resources = new List<ApiResource>() { item } };

      var response = await _restClient.BuildRequest().PATCH.AddPath("job").SendAsJsonApi(request, _serializerSettings);
      if (response.IsSuccessStatusCode)
      {
        var resource = response.Document.Resources.FirstOrDefault();
        if (resource != null)
        {
          return JsonApiConvert.Deserialize<PlantNotificationResponse>(resource, _serializerSettings).Status;
        }
      }
      return false;
    }

    public async Task<bool> RemoveJob(string jobId)
    {
      if (string.IsNullOrEmpty(jobId))
        return false;

      // The DELETE is sent through GetJsonApi so that the response document can still be read for
      // its status.
      var response = await _restClient.BuildRequest().DELETE.AddPath("job").AddPath(jobId).GetJsonApi(_serializerSettings);

      if (response.IsSuccessStatusCode)
      {
        var resource = response.Document.Resources.FirstOrDefault();
        if (resource != null)
        {
          // Removal counts as done only when the first response resource's Status is true.
          return JsonApiConvert.Deserialize<PlantNotificationResponse>(resource, _serializerSettings).Status;
        }
      }
      return false;
    }
  }
}
