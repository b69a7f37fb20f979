namespace LANBERO.Domain.ValueObjects;

public record Result(bool IsSuccess, object? Value)
{
    public static Result Success(object value) => new(true, value);
}

/// <summary>
/// A failed result still carries a value, such as the error code of a failed commit.
/// </summary>
public record Result<T>(bool IsSuccess, T Value, string? ErrorMessage = null)
{
    public static Result<T> Success(T value) => new(true, value);
}
