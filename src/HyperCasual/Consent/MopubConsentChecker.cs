/*
 * Lazily created singleton, reachable only through Instance because the constructor is private,
 * which stores a timeout passed to SetTimeout. SetupForDebug accepts a region flag.
 */
using System;

namespace HyperCasual.Consent
{
    public class MopubConsentChecker : ConsentChecker
    {
        private static MopubConsentChecker instance;

        private const string KeyForSensitivity = "MopubSensitivity";

        private const string KeyForConsent = "MopubConsent";

        private DateTime waited;

        private TimeSpan timeout;

        private Action<bool> finished;

        MopubConsentChecker() { }

        public static MopubConsentChecker Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new MopubConsentChecker();
                }

                return instance;
            }
        }

        public void SetTimeout(TimeSpan timeout)
        {
            this.timeout = timeout;
        }

        public void SetupForDebug(bool isSensitiveRegionForDebug)
        {
        }
    }
}
