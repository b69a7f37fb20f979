/*
 * Extension methods that commit the unit of work and then either return a success Result wrapping
 * the given value or throw. Each For overload awaits SaveChangesAsync and hands its Result<int> to
 * VerifyCommit.
 */
using LANBERO.Domain.Exceptions;
using LANBERO.Domain.ValueObjects;

namespace LANBERO.Application.Common;

public static class ResultExtensions
{
    public static async Task<Result> For(this Result source, IUnitOfWork unitOfWork, object result)
    {
        VerifyCommit(await unitOfWork.SaveChangesAsync());
        return Result.Success(result);
    }

    public static async Task<Result<T>> For<T>(this Result<T> source, IUnitOfWork unitOfWork, T result)
    {
        VerifyCommit(await unitOfWork.SaveChangesAsync());
        return Result<T>.Success(result);
    }
    
    public static async Task For(this Result result, IUnitOfWork unitOfWork)
    {
        VerifyCommit(await unitOfWork.SaveChangesAsync());
    }

    internal static void VerifyCommit(Result<int> commit)
    {
        if (!commit.IsSuccess)
        {
            // A failed commit carrying the value 1010 becomes a DuplicateItemException, with a
            // null message replaced by empty text. Any other failure becomes a plain Exception.
            if (commit.Value == 1010)
                throw new DuplicateItemException(commit.ErrorMessage ?? "");
            throw new Exception(commit.ErrorMessage);
        }

        // A successful commit that reports 0 also throws, so a caller must have staged changes
        // before calling For.
        if (commit.Value == 0) throw new Exception("No changes was made");
    }
}
