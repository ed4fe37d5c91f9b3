/*
 * Builds Kiota ResponseHandlerOption values that swap in this library's own response handlers, so
 * a request reads its JSON result directly and turns failures into the library's exceptions.
 */
using Microsoft.Kiota.Abstractions;
using PrivaLor.Licensing.HttpClient.Models;

namespace PrivaLor.Licensing.HttpClient.Extensions
{
    public static class ResponseHandlerOptionExtensions
    {
        public static ResponseHandlerOption DefaultResponseHandler()
        {
            return new ResponseHandlerOption
            {
                ResponseHandler = new DefaultResponseHandler()
            };
        }

        public static ResponseHandlerOption LicenseRequestHandler()
        {
            return new ResponseHandlerOption
            {
                ResponseHandler = new LicenseRequestResponseHandler()
            };
        }
    }
}
