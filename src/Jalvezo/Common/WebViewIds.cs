/*
 * Fixed page ids for the in-app web view. WebViewManager.Open puts one into the id query of its
 * show URL, so for example legal_tos becomes id=legal_tos.
 */
namespace Jalvezo.Common
{
    public class WebViewIds
    {
        public static readonly string LegalTop = "legal_top";
        public static readonly string LegalTermsOfService = "legal_tos";
        public static readonly string LegalPrivacyPolicy = "legal_pp";
        public static readonly string HelpTop = "help_top";
        public static readonly string Credit = "credit";
        public static readonly string Copyright = "copyright";
        public static readonly string ContactUs = "help_2082";
        public static readonly string Refund = "refund";
    }
}
