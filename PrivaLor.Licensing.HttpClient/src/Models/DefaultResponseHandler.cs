/*
 * Two Kiota response handlers that bypass Kiota's parse nodes: on a 2xx status they read the body
 * straight into ModelType, and otherwise they throw the exception built by the matching
 * HttpResponseMessageExtensions method, so they differ only on a 400.
 */
using Microsoft.Kiota.Abstractions;
using Microsoft.Kiota.Abstractions.Serialization;
using PrivaLor.Licensing.HttpClient.Extensions;
using System.Net.Http.Json;

namespace PrivaLor.Licensing.HttpClient.Models
{
    internal class DefaultResponseHandler : IResponseHandler
    {
        public async Task<ModelType> HandleResponseAsync<NativeResponseType, ModelType>(NativeResponseType response, Dictionary<string, ParsableFactory<IParsable>> errorMappings)
        {
            // Only an HttpResponseMessage can be read this way, so any other native response type
            // fails at once.
            if (response is not HttpResponseMessage NativeMessage) throw new Exception("Message was not consumable as Http");

            if (NativeMessage.IsSuccessStatusCode)
            {
                // ReadFromJsonAsync uses System.Text.Json, so ModelType's Kiota field
                // deserializers play no part in reading the result.
                return await NativeMessage.Content.ReadFromJsonAsync<ModelType>();
            }

            throw await NativeMessage.DefaultStatusCodeException();
        }
    }

    internal class LicenseRequestResponseHandler : IResponseHandler
    {
        public async Task<ModelType> HandleResponseAsync<NativeResponseType, ModelType>(NativeResponseType response, Dictionary<string, ParsableFactory<IParsable>> errorMappings)
        {
            if (response is not HttpResponseMessage NativeMessage) throw new Exception("Message was not consumable as Http");

            if (NativeMessage.IsSuccessStatusCode)
            {
                return await NativeMessage.Content.ReadFromJsonAsync<ModelType>();
            }

            throw await NativeMessage.LicenseRequestStatusCodeException();
        }
    }
}
