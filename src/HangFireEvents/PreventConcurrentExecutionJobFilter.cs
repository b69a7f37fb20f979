/*
 * A Hangfire filter that stops a job from being created while a job with the same method name is
 * processing. It checks only the first 100 processing jobs from the monitoring API. It compares
 * method names only, not declaring types or arguments. The other client and server hooks do
 * nothing.
 */
using Hangfire;
using Hangfire.Client;
using Hangfire.Common;
using Hangfire.Server;
using Hangfire.Storage.Monitoring;

namespace LANBERO.Application.HangFireEvents;

public class PreventConcurrentExecutionJobFilter : JobFilterAttribute, IClientFilter, IServerFilter
{
    public void OnCreating(CreatingContext filterContext)
    {
        if (JobStorage.Current.GetMonitoringApi()
            .ProcessingJobs(0, 100)
            .Any(x => x.Value.Job.Method.Name == filterContext.Job.Method.Name))
        {
            Console.WriteLine($"{DateTime.Now:HH:mm:ss} - Job {filterContext.Job.Method.Name} cancelled why was already exists in processing list!");
            // Setting Canceled makes Hangfire skip creating the job, and the console line records
            // the skip.
            filterContext.Canceled = true;
        }
    }

    void IClientFilter.OnCreated(CreatedContext filterContext)
    {
    }

    void IServerFilter.OnPerforming(PerformingContext filterContext)
    {
    }

    public void OnPerformed(PerformedContext filterContext)
    {
    }

    private bool IsJobAlreadyExecuting(string jobId)
    {
        var monitoringApi = JobStorage.Current.GetMonitoringApi();
        return monitoringApi.ProcessingJobs(0, int.MaxValue).Any(job => job.Key == jobId);
    }
}
