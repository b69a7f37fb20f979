/*
 * Tests For, the extension that commits a unit of work and, on success, replaces the result's
 * value. The local UnitOfWork returns a fixed commit result and counts its calls. Tests can then
 * check one save per For call and see how each commit result turns into a new success or an
 * exception.
 */
using LANBERO.Application.Common;
using LANBERO.Domain.Exceptions;
using LANBERO.Domain.ValueObjects;
using Xunit;

namespace LANBERO.Application.Tests;

public class ResultExtensionsTests
{
    private class UnitOfWork(Result<int> commit) : IUnitOfWork
    {
        public int Saves { get; private set; }

        public Task<Result<int>> SaveChangesAsync()
        {
            Saves++;
            return Task.FromResult(commit);
        }
    }

    [Fact]
    public async Task For_SavesAndWrapsTheValue()
    {
        var unitOfWork = new UnitOfWork(Result<int>.Success(2));

        var result = await Result.Success("old").For(unitOfWork, "saved");
        var typed = await Result<string>.Success("old").For(unitOfWork, "typed");
        await Result.Success("old").For(unitOfWork);

        Assert.True(result.IsSuccess);
        Assert.Equal("saved", result.Value);
        Assert.True(typed.IsSuccess);
        Assert.Equal("typed", typed.Value);
        // Three For calls, one of them on the generic Result<string> and one without a new value,
        // give three saves.
        Assert.Equal(3, unitOfWork.Saves);
    }

    [Fact]
    public async Task For_ThrowsWhenTheCommitFails()
    {
        // A failed commit whose value is 1010 raises DuplicateItemException, while a failed value
        // of 0 raises a plain Exception; both carry the commit's error message.
        var duplicate = new UnitOfWork(new Result<int>(false, 1010, "Item exists"));
        var failed = new UnitOfWork(new Result<int>(false, 0, "Connection lost"));
        // A successful commit of zero rows is treated as a failure as well.
        var nothing = new UnitOfWork(Result<int>.Success(0));

        var duplicateError = await Assert.ThrowsAsync<DuplicateItemException>(() => Result.Success(1).For(duplicate));
        var failedError = await Assert.ThrowsAsync<Exception>(() => Result.Success(1).For(failed));
        var nothingError = await Assert.ThrowsAsync<Exception>(() => Result.Success(1).For(nothing));

        Assert.Equal("Item exists", duplicateError.Message);
        Assert.Equal("Connection lost", failedError.Message);
        Assert.Equal("No changes was made", nothingError.Message);
    }
}
