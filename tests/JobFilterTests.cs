/*
 * Checks that the filter on Work rejects a second enqueue while the first run is processing, and
 * accepts one once it finishes. Work blocks on the shared Release event, so the first job stays in
 * processing until the test sets it.
 */
using Hangfire;
using LANBERO.Application.HangFireEvents;
using Xunit;

namespace LANBERO.Application.Tests;

public class JobFilterTests
{
    public static class Jobs
    {
        public static readonly ManualResetEventSlim Release = new();

        [PreventConcurrentExecutionJobFilter]
        public static void Work() => Release.Wait(TimeSpan.FromSeconds(30));
    }

    private static void WaitFor(Func<bool> condition)
    {
        for (var i = 0; i < 300 && !condition(); i++) Thread.Sleep(50);
        // Asserting after the loop makes a timeout fail the test instead of letting it continue.
        Assert.True(condition());
    }

    [Fact]
    public void Enqueue_IsCancelledWhileTheSameJobIsProcessing()
    {
        GlobalConfiguration.Configuration.UseInMemoryStorage();
        var monitoring = JobStorage.Current.GetMonitoringApi();
        using var server = new BackgroundJobServer();

        Assert.NotNull(BackgroundJob.Enqueue(() => Jobs.Work()));
        WaitFor(() => monitoring.ProcessingCount() == 1);

        Assert.Null(BackgroundJob.Enqueue(() => Jobs.Work()));

        Jobs.Release.Set();
        WaitFor(() => monitoring.ProcessingCount() == 0);
        Assert.NotNull(BackgroundJob.Enqueue(() => Jobs.Work()));
    }
}
