// Stand-in for the Standard.Licensing library (not served by NuGet here): the validation chain
// SolidQueue's licensing code calls. Every validator runs, in order, as the failures are enumerated.
namespace Standard.Licensing.Validation
{
    public interface IValidationFailure
    {
        string Message { get; set; }
        string HowToResolve { get; set; }
    }

    public class LicenseExpiredValidationFailure : IValidationFailure
    {
        public string Message { get; set; }
        public string HowToResolve { get; set; }
    }

    public class InvalidSignatureValidationFailure : IValidationFailure
    {
        public string Message { get; set; }
        public string HowToResolve { get; set; }
    }

    public interface IStartValidationChain
    {
    }

    public interface IValidationChain
    {
        IStartValidationChain And();
        IEnumerable<IValidationFailure> AssertValidLicense();
    }

    internal class ValidationChain : IStartValidationChain, IValidationChain
    {
        private readonly License _license;
        private readonly List<(Predicate<License> Passes, IValidationFailure Failure)> _validators = new();

        internal ValidationChain(License license)
        {
            _license = license;
        }

        internal IValidationChain Add(Predicate<License> passes, IValidationFailure failure)
        {
            _validators.Add((passes, failure));
            return this;
        }

        public IStartValidationChain And() => this;

        /// <summary>
        /// This stub runs every validator again on each enumeration. The library dequeues its
        /// validators as it runs them, so enumerating its result a second time yields nothing.
        /// </summary>
        public IEnumerable<IValidationFailure> AssertValidLicense()
        {
            foreach (var (passes, failure) in _validators)
            {
                if (!passes(_license))
                {
                    yield return failure;
                }
            }
        }
    }

    public static class LicenseValidationExtensions
    {
        public static IStartValidationChain Validate(this License license)
        {
            return new ValidationChain(license);
        }

        public static IValidationChain ExpirationDate(this IStartValidationChain validationChain)
        {
            return ((ValidationChain)validationChain).Add(
                license => license.Expiration > DateTime.UtcNow,
                new LicenseExpiredValidationFailure
                {
                    Message = "The licence has expired",
                    HowToResolve = "Renew the licence"
                });
        }

        public static IValidationChain AssertThat(this IStartValidationChain validationChain, Predicate<License> predicate, IValidationFailure failure)
        {
            return ((ValidationChain)validationChain).Add(predicate, failure);
        }

        public static IValidationChain Signature(this IStartValidationChain validationChain, string publicKey)
        {
            return ((ValidationChain)validationChain).Add(
                license => license.VerifySignature(publicKey),
                new InvalidSignatureValidationFailure
                {
                    Message = "The licence signature does not verify",
                    HowToResolve = "Use an unaltered licence issued for this product"
                });
        }
    }
}
