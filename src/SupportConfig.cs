/*
 * Central constants for the support, donation, store and update-check endpoints and the support
 * mailbox, plus a prebuilt licensing mail link and two flags telling callers whether the donation
 * and store links are set.
 */
using System;

namespace Win11Debloater
{
    public static class SupportConfig
    {
        /// <summary>
        /// Settable at runtime; it stays false until something sets it.
        /// </summary>
        public static bool TipPromptEnabled { get; set; }

        public const string SupportDonationUrl = "https://product-site.example/#support-dev";

        public const string SupportDonationTierUrl = "https://buy.stripe.com/PAYMENT_LINK_ID_TIP";

        public const string SupportSiteUrl = "https://product-site.example";

        public const string SupportSiteRelativePath = "website/index.html";

        public const string UpdateCheckUrl = "https://product-site.example/update-check";

        public const string ProStoreUrl = "https://buy.stripe.com/PAYMENT_LINK_ID_PRO";

        /// <summary>Mail address for bug reports and support.</summary>
        public const string BugReportEmail = "support@product-site.example";

        /// <summary>
        /// Same mailbox as bug reports. It is used to build EnterpriseLicensingMailto, whose
        /// subject and body go through EscapeDataString so spaces and newlines arrive
        /// percent-encoded, for example a newline as %0A.
        /// </summary>
        public const string EnterpriseLicensingEmail = "support@product-site.example";

        /// <summary>Pre-filled mailto for enterprise / volume licensing requests.</summary>
        public static string EnterpriseLicensingMailto =>
            "mailto:" + EnterpriseLicensingEmail +
            "?subject=" + Uri.EscapeDataString("WinBaseline enterprise licensing") +
            "&body=" + Uri.EscapeDataString(
                "Hello support team,\n\n" +
                "I am interested in enterprise / volume licensing for WinBaseline.\n\n" +
                "Organization:\n" +
                "Approximate seat count:\n" +
                "Use case (kiosk / fleet / other):\n\n" +
                "Thanks,\n");

        /// <summary>
        /// Blank checks let callers hide the donation or store actions if a constant is emptied;
        /// with the current values both evaluate to true.
        /// </summary>
        public static bool HasDonationUrl => !string.IsNullOrWhiteSpace(SupportDonationUrl);

        public static bool HasProStoreUrl => !string.IsNullOrWhiteSpace(ProStoreUrl);
    }
}
