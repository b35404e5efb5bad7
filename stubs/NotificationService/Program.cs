// Stand-in for the notification-job REST service: keeps jobs in memory and answers in JSON:API.
using Autodesk.JsonApi.Model;
using Autodesk.JsonApi.Serialization;
using Autodesk.Plant.Common.Entities;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Hosting;
using Newtonsoft.Json;
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace NotificationService
{
  public static class Program
  {
    public static void Main(string[] args)
    {
      Start(args.Length > 0 ? args[0] : "http://127.0.0.1:5080").WaitForShutdown();
    }

    public static WebApplication Start(string url)
    {
      var jobs = new ConcurrentDictionary<string, PlantNotificationJob>();
      var settings = new JsonSerializerSettings() { Converters = { new DocumentJsonConverter() } };

      async Task<bool> ForEachJob(HttpRequest request, Func<PlantNotificationJob, bool> action)
      {
        var document = JsonConvert.DeserializeObject<ApiDocument>(await new StreamReader(request.Body).ReadToEndAsync(), settings);
        var received = JsonApiConvert.Deserialize<PlantNotificationRequest>(document.Resources[0], settings).Jobs;
        return received.Count(action) == received.Count;
      }

      IResult Reply(bool status, params PlantNotificationJob[] found)
      {
        var response = new PlantNotificationResponse() { Status = status, Jobs = found.ToList() };
        var document = new ApiDocument() { Resources = { JsonApiConvert.Serialize(response, settings) } };
        return Results.Text(JsonConvert.SerializeObject(document, settings), "application/vnd.api+json");
      }

      var app = WebApplication.Create();
      app.Urls.Add(url);
      app.MapPost("/job", async (HttpRequest request) => Reply(await ForEachJob(request, job => jobs.TryAdd(job.Id, job))));
      app.MapGet("/job/{id}", (string id) => jobs.TryGetValue(id, out var job) ? Reply(true, job) : Reply(true));
      app.MapGet("/request/{id}", (string id) => Reply(true, jobs.Values.Where(job => job.RequestId == id).ToArray()));
      app.MapPatch("/job", async (HttpRequest request) => Reply(await ForEachJob(request, job => jobs.TryGetValue(job.Id, out var held) && jobs.TryUpdate(job.Id, job, held))));
      app.MapDelete("/job/{id}", (string id) => Reply(jobs.TryRemove(id, out _)));
      app.Start();
      return app;
    }
  }
}
