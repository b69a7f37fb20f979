/*
 * Exception that For throws when a failed commit's value is 1010.
 */
namespace LANBERO.Domain.Exceptions;

public class DuplicateItemException(string message) : Exception(message);
