/*
 * Exercises the request and specification base classes through small local subclasses. It covers
 * the paging arithmetic and defaults of BaseSpecification, the page rules of
 * PaginatedRequestValidation and the application of a PatchRequest's JSON Patch document to an
 * object.
 */
using LANBERO.Application.Common.Specifications;
using LANBERO.Application.UseCases;
using Microsoft.AspNetCore.JsonPatch;
using Xunit;

namespace LANBERO.Application.Tests;

public class RequestTests
{
    public class Item
    {
        public string Name { get; set; } = string.Empty;
    }

    private class ListItemsRequest : PaginatedRequest;

    private class ListItemsRequestValidation : PaginatedRequestValidation<ListItemsRequest>;

    private class UpdateItemRequest(JsonPatchDocument<Item> patchDocument) : PatchRequest<Item>(patchDocument);

    private class PagedItems : BaseSpecification<Item>
    {
        public PagedItems(int pageNumber, int pageSize) : base(x => true)
        {
            ApplyPaging(pageNumber, pageSize);
        }
    }

    [Fact]
    public void ApplyPaging_SkipsThePagesBefore()
    {
        var specification = new PagedItems(3, 10);

        // Page 3 of size 10 skips (3 - 1) * 10 = 20 rows and takes 10.
        Assert.Equal(20, specification.Skip);
        Assert.Equal(10, specification.Take);
        Assert.True(specification.IsPagingEnabled);
        // PagedItems never asks for no-tracking, so this true comes from the base class.
        Assert.True(specification.NoTracking);
    }

    [Fact]
    public void PaginatedRequestValidation_RejectsPagesBelowOne()
    {
        var validation = new ListItemsRequestValidation();

        // A request with nothing set must pass, so the defaults of PageNumber and PageSize are
        // both at least 1.
        var valid = validation.Validate(new ListItemsRequest());
        var invalid = validation.Validate(new ListItemsRequest { PageNumber = 0, PageSize = 0 });

        Assert.True(valid.IsValid);
        // Both rules fail together, and the messages are expected in this order: page number
        // first, then page size.
        Assert.Equal(
            ["PageNumber at least greater than or equal to 1.", "PageSize at least greater than or equal to 1."],
            invalid.Errors.Select(x => x.ErrorMessage));
    }

    [Fact]
    public void PatchDocument_ChangesANewItem()
    {
        var patch = new JsonPatchDocument<Item>().Replace(x => x.Name, "Renamed");
        var request = new UpdateItemRequest(patch) { PatchDocument = patch };
        var item = new Item();

        // ApplyTo changes the item in place, replacing its Name.
        request.PatchDocument.ApplyTo(item);

        Assert.Equal("Renamed", item.Name);
    }
}
