/*
 * Turns a failed HTTP response into an exception to throw. The two entry points differ only on
 * 400: the default one wraps the raw body text, and the license-request one parses the body as
 * JSON into BadRequestLicenseRequest and converts that. Every other status falls through to
 * SharedStatusCodeException, which maps 401, 403, 404, 429 and 500 to their own exception types
 * and anything else to UnHandledException.
 */
using PrivaLor.Licensing.Core;
using PrivaLor.Licensing.Core.Exceptions;
using System.Net.Http.Json;

namespace PrivaLor.Licensing.HttpClient.Extensions
{
    public static class HttpResponseMessageExtensions
    {
        public static async Task<Exception> DefaultStatusCodeException(this HttpResponseMessage httpResponse)
        {
            if (httpResponse.StatusCode == System.Net.HttpStatusCode.BadRequest)
            {
                return new BadRequestException(await httpResponse.Content.ReadAsStringAsync());
            }

            return await httpResponse.SharedStatusCodeException();
        }

        public static async Task<Exception> LicenseRequestStatusCodeException(this HttpResponseMessage httpResponse)
        {
            if (httpResponse.StatusCode == System.Net.HttpStatusCode.BadRequest)
            {
                // The body is read as JSON rather than as text here, so a 400 whose body is not
                // valid JSON throws while reading instead of producing the exception.
                var badResonse = await httpResponse.Content.ReadFromJsonAsync<BadRequestLicenseRequest>();

                return badResonse.ToException();
            }

            return await httpResponse.SharedStatusCodeException();
        }

        public static async Task<Exception> SharedStatusCodeException(this HttpResponseMessage httpResponse)
        {
            switch (httpResponse.StatusCode)
            {
                case System.Net.HttpStatusCode.Unauthorized:
                    return new NotAuthorizedException(await httpResponse.Content.ReadAsStringAsync());

                case System.Net.HttpStatusCode.NotFound:
                    return new NotFoundException(await httpResponse.Content.ReadAsStringAsync());

                case System.Net.HttpStatusCode.Forbidden:
                    return new ForbiddenException(await httpResponse.Content.ReadAsStringAsync());

                case System.Net.HttpStatusCode.TooManyRequests:
                    return new TooManyRequestsException(await httpResponse.Content.ReadAsStringAsync());

                case System.Net.HttpStatusCode.InternalServerError:
                    return new InternalServerErrorException(await httpResponse.Content.ReadAsStringAsync());

                // Every status not listed, success codes included, lands here, and the status code
                // is kept on the exception because the type alone does not tell it.
                default:
                    return new UnHandledException(httpResponse.StatusCode, await httpResponse.Content.ReadAsStringAsync());
            }
        }
    }
}
