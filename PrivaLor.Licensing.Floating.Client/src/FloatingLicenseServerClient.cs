/*
 * Sends floating license operations to the server over the base class's text exchange: each method
 * stamps the request with its kind, serializes it as JSON, sends it and interprets the reply. A
 * check-out reply is license text, which is loaded and validated against this device and the
 * request's version limits. Check-in and heartbeat replies are the words true or false, and a pool
 * query reply is a JSON list. Each operation has a blocking form with an out message and an async
 * form returning a tuple or result, with the same reply handling.
 */
using Newtonsoft.Json;
using PrivaLor.Licensing.Core;
using PrivaLor.Licensing.Core.Extensions;
using PrivaLor.Licensing.Core.Interfaces;
using Standard.Licensing;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace PrivaLor.Licensing.Floating.Client
{
    public class FloatingLicenseServerClient : ServerServiceClientBase
    {
        /// <summary>
        /// Supplies the device id for pool queries and is passed to license validation on
        /// check-out.
        /// </summary>
        private readonly IMachineIdentificationService _machineIdentificationService;

        public FloatingLicenseServerClient(string serverName, int port, IMachineIdentificationService machineIdentificationService) : base(serverName, port)
        {
            _machineIdentificationService = machineIdentificationService;
        }

        /// <summary>
        /// Sends a query with an empty product name and this device id. Returns null when the reply
        /// is empty or is not a JSON list, with errorMessage set to the transport error or the
        /// parse exception's message.
        /// </summary>
        internal List<FloatingLicensePoolRequest> GetLicensePoolRequests(out string errorMessage)
        {
            var data = JsonConvert.SerializeObject(new FloatingLicenseRequest(
                String.Empty,
                _machineIdentificationService.DeviceId)
            {
                RequestType = FloatingLicenseRequestType.GetLicensePoolData
            });

            var response = GetServiceResponse(data, out errorMessage);

            if (string.IsNullOrWhiteSpace(response))
            {
                return null;
            }

            try
            {
                return JsonConvert.DeserializeObject<List<FloatingLicensePoolRequest>>(response);
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                return null;
            }
        }

        internal async Task<(List<FloatingLicensePoolRequest>, string)> GetLicensePoolRequestsAsync()
        {
            var data = JsonConvert.SerializeObject(new FloatingLicenseRequest(
                String.Empty,
                _machineIdentificationService.DeviceId)
            {
                RequestType = FloatingLicenseRequestType.GetLicensePoolData
            });

            var (response, errorMessage) = await GetServiceResponseAsync(data).ConfigureAwait(false);

            if (string.IsNullOrWhiteSpace(response))
            {
                // An empty reply carries the transport error, a parse failure carries the
                // exception message, and success pairs the list with an empty string.
                return (default, errorMessage);
            }

            try
            {
                return (JsonConvert.DeserializeObject<List<FloatingLicensePoolRequest>>(response), string.Empty);
            }
            catch (Exception ex)
            {
                return (default, ex.Message);
            }
        }

        public LicenseCheckResult CheckOutLicense(FloatingLicenseRequest licenseRequest, out string errorMessage)
        {
            ArgumentNullException.ThrowIfNull(licenseRequest, nameof(licenseRequest));

            // This mutates the caller's object, so a request reused later still says CheckOut
            // until another call overwrites it.
            licenseRequest.RequestType = FloatingLicenseRequestType.CheckOut;

            var data = JsonConvert.SerializeObject(licenseRequest);

            var response = GetServiceResponse(data, out errorMessage);

            // An empty reply means the exchange failed, so the result has no license, code
            // SetupError and the transport message.
            if (string.IsNullOrWhiteSpace(response))
            {
                return new LicenseCheckResult(default, LicenseCheckCode.SetupError, errorMessage);
            }

            try
            {
                // License.Load from Standard.Licensing parses the reply as license text; any reply
                // that is not a license, or that fails during validation, lands in the catch
                // below.
                var license = License.Load(response);

                // Checks the license against this device and the request's major and minor version
                // limits.
                var validationResult = license.ValidateLicense(_machineIdentificationService, licenseRequest.MajorVersion, licenseRequest.MinorVersion);

                if (validationResult.IsValid)
                {
                    // Only a valid license is converted into the result's license file; otherwise
                    // the validation failures are joined with ", " under LicenseConflict.
                    return new LicenseCheckResult(license.FromLicense(), LicenseCheckCode.Success, null);
                }

                return new LicenseCheckResult(default, LicenseCheckCode.LicenseConflict, string.Join(", ", validationResult.GetValidationFailuresAsErrors()));
            }
            catch (Exception)
            {
                // The raw reply becomes the message, so text the server sent in place of a license
                // reaches the caller unchanged under LicenseConflict.
                return new LicenseCheckResult(default, LicenseCheckCode.LicenseConflict, response);
            }
        }

        /// <summary>
        /// Same steps and codes as CheckOutLicense, with the transport error taken from the
        /// returned tuple.
        /// </summary>
        public async Task<LicenseCheckResult> CheckOutLicenseAsync(FloatingLicenseRequest licenseRequest)
        {
            ArgumentNullException.ThrowIfNull(licenseRequest, nameof(licenseRequest));

            licenseRequest.RequestType = FloatingLicenseRequestType.CheckOut;

            var data = JsonConvert.SerializeObject(licenseRequest);

            var (response, errorMessage) = await GetServiceResponseAsync(data).ConfigureAwait(false);

            if (string.IsNullOrWhiteSpace(response))
            {
                return new LicenseCheckResult(default, LicenseCheckCode.SetupError, errorMessage);
            }

            try
            {
                var license = License.Load(response);

                var validationResult = license.ValidateLicense(_machineIdentificationService, licenseRequest.MajorVersion, licenseRequest.MinorVersion);

                if (validationResult.IsValid)
                {
                    return new LicenseCheckResult(license.FromLicense(), LicenseCheckCode.Success, null);
                }

                return new LicenseCheckResult(default, LicenseCheckCode.LicenseConflict, string.Join(", ", validationResult.GetValidationFailuresAsErrors()));
            }
            catch (Exception)
            {
                return new LicenseCheckResult(default, LicenseCheckCode.LicenseConflict, response);
            }
        }

        public bool CheckInLicense(FloatingLicenseRequest licenseRequest, out string errorMessage)
        {
            if (licenseRequest == null)
            {
                throw new ArgumentNullException(nameof(licenseRequest));
            }

            licenseRequest.RequestType = FloatingLicenseRequestType.CheckIn;

            var data = JsonConvert.SerializeObject(licenseRequest);

            var response = GetServiceResponse(data, out errorMessage);

            if (string.IsNullOrWhiteSpace(response))
            {
                return false;
            }

            // bool.TryParse accepts true or false in any letter case with surrounding whitespace.
            // Any other text is taken as the server's error message, and the method returns false.
            var success = bool.TryParse(response, out var result);

            if (!success)
            {
                errorMessage = response;
                return false;
            }

            if (!result)
            {
                // A false reply is reported as the license already being released; a true reply
                // leaves errorMessage as the empty transport message.
                errorMessage = "License already released";
            }

            return result;
        }

        /// <summary>
        /// Returns (false, transport error) on an empty reply, (false, reply text) on non-boolean
        /// text, otherwise the parsed value with the message below when it is false.
        /// </summary>
        public async Task<(bool, string errorMessage)> CheckInLicenseAsync(FloatingLicenseRequest licenseRequest)
        {
            if (licenseRequest == null)
            {
                throw new ArgumentNullException(nameof(licenseRequest));
            }

            licenseRequest.RequestType = FloatingLicenseRequestType.CheckIn;

            var data = JsonConvert.SerializeObject(licenseRequest);

            var (response, errorMessage) = await GetServiceResponseAsync(data);

            if (string.IsNullOrWhiteSpace(response))
            {
                return (default, errorMessage);
            }

            var success = bool.TryParse(response, out var result);

            if (!success)
            {
                return (default, response);
            }

            if (!result)
            {
                errorMessage = "License already released";
            }

            return (result, errorMessage);
        }

        /// <summary>
        /// Same reply handling as CheckInLicense, with only the request kind and the message for a
        /// false reply differing.
        /// </summary>
        public bool SendHeartbeat(FloatingLicenseRequest licenseRequest, out string errorMessage)
        {
            if (licenseRequest == null)
            {
                throw new ArgumentNullException(nameof(licenseRequest));
            }

            licenseRequest.RequestType = FloatingLicenseRequestType.Heartbeat;

            var data = JsonConvert.SerializeObject(licenseRequest);

            var response = GetServiceResponse(data, out errorMessage);

            if (string.IsNullOrWhiteSpace(response))
            {
                return false;
            }

            var success = bool.TryParse(response, out var result);

            if (!success)
            {
                errorMessage = response;
                return false;
            }

            if (!result)
            {
                // A false reply is reported as no license being checked out for this request.
                errorMessage = "No license checked-out";
            }

            return result;
        }

        /// <summary>
        /// Returns (false, transport error) on an empty reply, (false, reply text) on non-boolean
        /// text, else the parsed value, paired with an empty string when true.
        /// </summary>
        public async Task<(bool, string errorMessage)> SendHeartbeatAsync(FloatingLicenseRequest licenseRequest)
        {
            if (licenseRequest == null)
            {
                throw new ArgumentNullException(nameof(licenseRequest));
            }

            licenseRequest.RequestType = FloatingLicenseRequestType.Heartbeat;

            var data = JsonConvert.SerializeObject(licenseRequest);

            var (response, errorMessage) = await GetServiceResponseAsync(data);

            if (string.IsNullOrWhiteSpace(response))
            {
                return (default, errorMessage);
            }

            var success = bool.TryParse(response, out var result);

            if (!success)
            {
                return (default, response);
            }

            if (!result)
            {
                errorMessage = "No license checked-out";
            }

            return (result, errorMessage);
        }
    }
}
