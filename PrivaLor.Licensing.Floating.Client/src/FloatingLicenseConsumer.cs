/*
 * Holds one floating license for this device: a check-out through the server client starts it, and
 * a timer then sends a heartbeat every 20 seconds, checking out again when a heartbeat fails. A
 * check-in ends it. The same request object is passed to every client call, and each call
 * overwrites its RequestType before sending, so the object carries the kind of the latest call.
 */
using PrivaLor.Licensing.Core;
using System;
using System.Threading;

namespace PrivaLor.Licensing.Floating.Client
{
    public class FloatingLicenseConsumer
    {
        private readonly FloatingLicenseServerClient _client;
        private Timer _timer;

        public FloatingLicenseConsumer(FloatingLicenseServerClient client,
            string productName,
            int? maxMajorVersion = null,
            int? maxMinorVersion = null)
        {
            if (string.IsNullOrWhiteSpace(productName))
            {
                throw new ArgumentNullException(nameof(productName));
            }

            _client = client ?? throw new ArgumentNullException(nameof(client));

            // The device id comes from a new MachineIdentificationService, while the client
            // validates returned licenses with the service it was given.
            FloatingLicenseRequest = new FloatingLicenseRequest(productName,
                new MachineIdentificationService().DeviceId,
                maxMajorVersion,
                maxMinorVersion);
        }

        public FloatingLicenseRequest FloatingLicenseRequest { get; }

        public bool IsConsumingFloatingLicense { get; private set; }

        public bool StartConsumingLicense(out string errorMessage)
        {
            var result = _client.CheckOutLicense(FloatingLicenseRequest, out errorMessage);

            // errorMessage holds only the transport error from the client, so a license rejected
            // by validation gives false with an empty message and starts no timer.
            if (result?.LicenseFile == null)
            {
                return false;
            }

            IsConsumingFloatingLicense = true;

            // An existing timer is kept, so a second successful start adds no second loop; the
            // first tick comes 20 seconds after start.
            _timer = _timer ?? new Timer(Loop, null, TimeSpan.FromSeconds(20), TimeSpan.FromSeconds(20));

            return true;
        }

        public void StopConsumingLicense()
        {
            _timer?.Dispose();
            _timer = null;

            _client.CheckInLicense(FloatingLicenseRequest, out _);
        }

        private async void Loop(object state)
        {
            var (result, _) = await _client.SendHeartbeatAsync(FloatingLicenseRequest);
            // A failed heartbeat triggers a fresh check-out, and the flag is cleared only when
            // that also returns no license file.
            if (!result)
            {
                var license = (await _client.CheckOutLicenseAsync(FloatingLicenseRequest)).LicenseFile;

                if (license == null)
                {
                    IsConsumingFloatingLicense = false;
                    return;
                }
            }

            IsConsumingFloatingLicense = true;
        }

    }
}
