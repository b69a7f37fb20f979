/*
 * A base request for paged queries, with defaults of page 1 and size 10 and a text filter. It
 * comes with an abstract FluentValidation validator that requires both values to be at least 1.
 * Derived validators inherit these rules through the base constructor.
 */
using FluentValidation;

namespace LANBERO.Application.UseCases;

public abstract class PaginatedRequest : OrganisationRequest
{
    public int PageNumber { get; init; } = 1;
    public int PageSize { get; init; } = 10;
    public string Filter { get; set; } = string.Empty;
}

public abstract class PaginatedRequestValidation<T>: AbstractValidator<T> where T:PaginatedRequest
{
    public PaginatedRequestValidation()
    {
        RuleFor(x => x.PageNumber)
            .GreaterThanOrEqualTo(1)
            .WithMessage("PageNumber at least greater than or equal to 1.");
      
        RuleFor(x => x.PageSize)
            .GreaterThanOrEqualTo(1)
            .WithMessage("PageSize at least greater than or equal to 1.");
    }
}
