/*
 * Runs the library's pieces end to end against in-memory stores. It validates two paging requests,
 * adds items to an Entity Framework in-memory context and commits them through For, which turns a
 * save of zero rows into an exception. An ItemsPage specification then builds a filtered, sorted
 * page query by hand, and a JSON Patch renames one item that For saves again. Last, a Hangfire
 * server runs Work, whose concurrency filter makes a second enqueue return null until the shared
 * event is released.
 */
using Hangfire;
using LANBERO.Application.Common;
using LANBERO.Application.Common.Specifications;
using LANBERO.Application.HangFireEvents;
using LANBERO.Application.UseCases;
using LANBERO.Domain.ValueObjects;
using Microsoft.AspNetCore.JsonPatch;
using Microsoft.EntityFrameworkCore;

var validation = new ListItemsRequestValidation();
var good = new ListItemsRequest { PageSize = 2 };
foreach (var request in new[] { good, new ListItemsRequest { PageNumber = 0 } })
{
    var check = validation.Validate(request);
    Console.WriteLine($"Page {request.PageNumber} of {request.PageSize}: valid {check.IsValid} {check}");
}

using var db = new ItemsContext();
db.Items.AddRange(new Item { Name = "Lamp" }, new Item { Name = "Chair" }, new Item { Name = "Desk" }, new Item { Name = "Bed" });
// The context's IUnitOfWork save reports the four inserted rows as a success, so For returns a
// result holding the message instead of "pending".
var saved = await Result.Success("pending").For(db, "4 items added");
Console.WriteLine($"Saved: {saved.Value}");
try
{
    // Nothing is pending any more, so the save returns 0 and For throws "No changes was made",
    // which the catch prints.
    await Result.Success("pending").For(db);
}
catch (Exception e)
{
    Console.WriteLine($"Saved again: {e.Message}");
}

ISpecification<Item> specification = new ItemsPage(good);
IQueryable<Item> query = specification.NoTracking ? db.Items.AsNoTracking() : db.Items;
// ItemsPage sets OrderBy, so the null-forgiving operator holds here. Ordering before Skip and Take
// keeps pages stable over Bed, Chair and Desk, with Lamp filtered out by the criteria.
query = query.Where(specification.Criteria).OrderBy(specification.OrderBy!).Skip(specification.Skip).Take(specification.Take);
Console.WriteLine($"Page {good.PageNumber}: {string.Join(", ", query.Select(x => x.Name))}");

var patch = new JsonPatchDocument<Item>().Replace(x => x.Name, "Sofa");
var rename = new RenameItemRequest(patch) { PatchDocument = patch };
var bed = db.Items.Single(x => x.Name == "Bed");
rename.PatchDocument.ApplyTo(bed);
await Result.Success(bed).For(db);
// AsNoTracking reads the row again from the store, so the printed name shows what was saved rather
// than the tracked instance.
Console.WriteLine($"Patched item {bed.Id}: {db.Items.AsNoTracking().Single(x => x.Id == bed.Id).Name}");

GlobalConfiguration.Configuration.UseInMemoryStorage();
var monitoring = JobStorage.Current.GetMonitoringApi();
using (new BackgroundJobServer())
{
    Console.WriteLine($"Job {BackgroundJob.Enqueue(() => Jobs.Work())} enqueued");
    WaitFor(() => monitoring.ProcessingCount() == 1);
    // Enqueue returns null while the first Work is still processing, which prints as cancelled.
    Console.WriteLine($"Enqueued again while processing: {BackgroundJob.Enqueue(() => Jobs.Work()) ?? "cancelled"}");
    // The event stays set afterwards, so any later Work run returns at once.
    Jobs.Release.Set();
    WaitFor(() => monitoring.ProcessingCount() == 0);
    Console.WriteLine($"Job {BackgroundJob.Enqueue(() => Jobs.Work())} enqueued after the first finished");
}

static void WaitFor(Func<bool> condition)
{
    // Polls every 50 ms for up to 300 tries, about 15 seconds, and returns without reporting if
    // the condition never holds.
    for (var i = 0; i < 300 && !condition(); i++) Thread.Sleep(50);
}

public class Item
{
    public int Id { get; set; }
    public string Name { get; set; } = string.Empty;
}

public class ItemsContext : DbContext, IUnitOfWork
{
    public DbSet<Item> Items => Set<Item>();

    protected override void OnConfiguring(DbContextOptionsBuilder options) => options.UseInMemoryDatabase("items");

    /// <summary>
    /// Wraps the row count in a success, so For throws when the count is 0.
    /// </summary>
    async Task<Result<int>> IUnitOfWork.SaveChangesAsync() => Result<int>.Success(await SaveChangesAsync());
}

public class ListItemsRequest : PaginatedRequest;

public class ListItemsRequestValidation : PaginatedRequestValidation<ListItemsRequest>;

public class RenameItemRequest(JsonPatchDocument<Item> patchDocument) : PatchRequest<Item>(patchDocument);

public class ItemsPage : BaseSpecification<Item>
{
    public ItemsPage(ListItemsRequest request) : base(x => x.Name != "Lamp")
    {
        ApplyOrderBy(x => x.Name);
        ApplyPaging(request.PageNumber, request.PageSize);
    }
}

public static class Jobs
{
    public static readonly ManualResetEventSlim Release = new();

    [PreventConcurrentExecutionJobFilter]
    public static void Work() => Release.Wait(TimeSpan.FromSeconds(30));
}
