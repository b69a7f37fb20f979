using LANBERO.Domain.ValueObjects;

namespace LANBERO.Application.Common;

/// <summary>
/// Implemented by the caller's data context. A successful result holds the number of rows saved.
/// </summary>
public interface IUnitOfWork
{
    Task<Result<int>> SaveChangesAsync();
}
