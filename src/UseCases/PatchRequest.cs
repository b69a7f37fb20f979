/*
 * Base for requests that carry a JSON Patch document for T within an organisation scope. T must
 * have a parameterless constructor.
 */
using Microsoft.AspNetCore.JsonPatch;

namespace LANBERO.Application.UseCases;

public abstract class PatchRequest<T>(JsonPatchDocument<T> patchDocument) : OrganisationRequest where T : class, new()
{
    /// <summary>
    /// Because of required, object initializers must still set PatchDocument even though the
    /// primary constructor assigns it.
    /// </summary>
    public required JsonPatchDocument<T> PatchDocument { get; set; } = patchDocument;
}
