/*
 * Base for query specifications over T. Subclasses call the protected members to record a criteria
 * expression, a text filter, includes, ordering, grouping and paging. The public properties expose
 * these settings for building the query. Includes can be given three ways: as property
 * expressions, as string paths, or as functions that build an EF Core IIncludableQueryable.
 */
using System.Linq.Expressions;
using Microsoft.EntityFrameworkCore.Query;

namespace LANBERO.Application.Common.Specifications;

public abstract class BaseSpecification<T> : ISpecification<T>
{
    protected BaseSpecification(Expression<Func<T, bool>> criteria)
    {
        Criteria = criteria;
    }

    protected BaseSpecification(Expression<Func<T, bool>> criteria, string filter)
    {
        Criteria = criteria;
        Filter = filter;
    }

    protected BaseSpecification(string filter)
    {
        Filter = filter;
    }

    // suitable for constructing specification that doesn't need query filters
    protected BaseSpecification()
    {
    }

    public string Filter { get; private set; } = string.Empty;
    /// <summary>
    /// Criteria has no setter. It stays null when the filter-only or parameterless constructor is
    /// used, so readers must allow for a missing predicate.
    /// </summary>
    public Expression<Func<T, bool>> Criteria { get; }
    public List<Expression<Func<T, object>>> Includes { get; } = [];
    public List<string> IncludeStrings { get; } = [];
    public Expression<Func<T, object>>? OrderBy { get; private set; }
    public Expression<Func<T, object>>? OrderByDescending { get; private set; }
    public Expression<Func<T, object>>? GroupBy { get; private set; }
    public int Take { get; private set; }
    public int Skip { get; private set; }
    public bool IsPagingEnabled { get; private set; }
    /// <summary>
    /// Each entry takes the query and returns it with includes applied, which allows chained
    /// ThenInclude calls that a single expression cannot express.
    /// </summary>
    public List<Func<IQueryable<T>, IIncludableQueryable<T, object>>> IncludeList { get; } = [];
    public bool NoTracking { get; private set; }

    public int Total { get; set; }

    protected virtual void SetFilter(string filter)
    {
        Filter = filter;
    }

    protected virtual void AddInclude(Expression<Func<T, object>> includeExpression)
    {
        Includes.Add(includeExpression);
    }

    protected internal virtual void AddInclude(string includeString)
    {
        IncludeStrings.Add(includeString);
    }

    protected void AddInclude(Func<IQueryable<T>, IIncludableQueryable<T, object>> include)
    {
        IncludeList.Add(include);
    }

    protected internal virtual void ApplyPaging(int pageNumber, int take)
    {
        // The page number is converted to a zero-based index before the skip is computed. For
        // example, page 3 with take 10 gives index 2, so Skip is 20 and Take is 10.
        pageNumber = pageNumber > 0 ? pageNumber - 1 : 1;
        Skip = pageNumber * take;
        Take = take;
        IsPagingEnabled = true;
        // A paged specification is always marked no-tracking as well.
        SetNoTracking();
    }

    protected internal virtual void ApplyOrderBy(Expression<Func<T, object>> orderByExpression)
    {
        OrderBy = orderByExpression;
    }

    protected internal virtual void ApplyOrderByDescending(Expression<Func<T, object>> orderByDescendingExpression)
    {
        OrderByDescending = orderByDescendingExpression;
    }

    protected virtual void ApplyGroupBy(Expression<Func<T, object>> groupByExpression)
    {
        GroupBy = groupByExpression;
    }

    /// <summary>
    /// This is public and returns the same instance, so a caller can mark an existing specification
    /// read-only inline.
    /// </summary>
    public BaseSpecification<T> SetNoTracking()
    {
        NoTracking = true;
        return this;
    }
}
