/*
 * Describes a query over T: a filter expression, includes, ordering, grouping and paging, plus a
 * no-tracking flag. Callers apply these members to a query themselves. Total is the only settable
 * member.
 */
using System.Linq.Expressions;
using Microsoft.EntityFrameworkCore.Query;

namespace LANBERO.Application.Common.Specifications;

public interface ISpecification<T>
{
    string Filter { get; }
    Expression<Func<T, bool>> Criteria { get; }
    List<Expression<Func<T, object>>> Includes { get; }
    List<string> IncludeStrings { get; }
    Expression<Func<T, object>>? OrderBy { get; }
    Expression<Func<T, object>>? OrderByDescending { get; }
    Expression<Func<T, object>>? GroupBy { get; }
    int Take { get; }
    int Skip { get; }
    bool IsPagingEnabled { get; }
    List<Func<IQueryable<T>, IIncludableQueryable<T, object>>> IncludeList { get; }
    bool NoTracking { get; }
    int Total { get; set; }
}
