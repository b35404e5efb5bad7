/*
 * Builds the notification client by dependency injection from the base URL in the first argument,
 * then calls add, get, list, update and remove in a fixed order and prints each result.
 */
using Autodesk.Http;
using Autodesk.Plant.Common.Entities;
using Autodesk.Plant.Notification.Client;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Example
{
  // Runs each call of the client against the service whose base URL is the argument.
  public static class Program
  {
    public static async Task Main(string[] args)
    {
      var services = new ServiceCollection();
      // With no argument, args[0] throws before any request is made.
      services.AddPlantNotificationClient(new RestClientOptions() { BaseAddress = new Uri(args[0]) });
      var client = services.BuildServiceProvider().GetService<IPlantNotificationClient>();

      // Both jobs share request-1, so the lists before and after removing job-2 show its removal,
      // and the reads of job-1 around the update show the changed message.
      Console.WriteLine("add job-1: " + await client.AddJob(Job("job-1", "first")));
      Console.WriteLine("add job-2: " + await client.AddJob(Job("job-2", "second")));
      Console.WriteLine("get job-1: " + Show(await client.GetJob("job-1")));
      Console.WriteLine("list request-1: " + Show(await client.GetJobsByRequest("request-1")));
      Console.WriteLine("update job-1: " + await client.UpdateJob("job-1", Job("job-1", "changed")));
      Console.WriteLine("get job-1: " + Show(await client.GetJob("job-1")));
      Console.WriteLine("remove job-2: " + await client.RemoveJob("job-2"));
      Console.WriteLine("list request-1: " + Show(await client.GetJobsByRequest("request-1")));
    }

    private static PlantNotificationJob Job(string id, string message)
    {
      return new PlantNotificationJob() { Id = id, RequestId = "request-1", Message = message };
    }

    /// <summary>
    /// A single job from GetJob arrives as a one-element collection; a null job prints "none", and
    /// a null list also prints "none".
    /// </summary>
    private static string Show(params IEnumerable<PlantNotificationJob> jobs)
    {
      return string.Join(", ", jobs?.Select(job => job == null ? "none" : job.Id + ": " + job.Message) ?? ["none"]);
    }
  }
}
