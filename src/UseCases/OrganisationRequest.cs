/*
 * Base for requests scoped to an optional organisation identifier.
 */
namespace LANBERO.Application.UseCases;

public abstract class OrganisationRequest
{
    public Guid? OrgId { get; set; }
}
