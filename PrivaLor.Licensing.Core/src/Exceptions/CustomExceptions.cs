/*
 * Message-only exception types, plus UnHandledException, which folds an HTTP status code and the
 * response content into its message.
 */
using System.Net;

namespace PrivaLor.Licensing.Core.Exceptions;

public class NotAuthorizedException : Exception
{
    public NotAuthorizedException(string message) : base(message)
    {
    }
}

public class BadRequestException : Exception
{
    public BadRequestException(string message) : base(message)
    {
    }
}

public class ForbiddenException : Exception
{
    public ForbiddenException(string message) : base(message)
    {
    }
}

public class TooManyRequestsException : Exception
{
    public TooManyRequestsException(string message) : base(message)
    {
    }
}

public class NotFoundException : Exception
{
    public NotFoundException(string message) : base(message)
    {
    }
}

public class InternalServerErrorException : Exception
{
    public InternalServerErrorException(string message) : base(message) { }
}

public class UnHandledException : Exception
{
    /// <summary>
    /// Both the enum name and its number appear: HttpStatusCode.BadGateway with content "oops"
    /// gives "Unhandled status code BadGateway (502) | Content: oops".
    /// </summary>
    public UnHandledException(HttpStatusCode httpStatusCode, string message) 
        : base($"Unhandled status code {httpStatusCode} ({(int)httpStatusCode}) | Content: {message}")
    {
    }
}
