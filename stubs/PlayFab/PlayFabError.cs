// Stand-in for PlayFab's client SDK errors (PlayFab): what the error callbacks receive.
using System.Collections.Generic;
using System.Linq;

namespace PlayFab
{
    /// <summary>
    /// These members carry other numbers than the real codes, where AccountNotFound is 1001.
    /// </summary>
    public enum PlayFabErrorCode { Unknown, InvalidParams, AccountNotFound, NotAuthenticated, InvalidFacebookToken, ServiceUnavailable }

    public class PlayFabError
    {
        public int HttpCode;
        public string HttpStatus;
        public PlayFabErrorCode Error;
        public string ErrorMessage;
        public Dictionary<string, List<string>> ErrorDetails;
        public object CustomData;

        public string GenerateErrorReport()
        {
            var report = ErrorMessage ?? "";
            if (ErrorDetails != null)
                foreach (var kv in ErrorDetails) report += "\n" + kv.Key + ": " + string.Join(", ", kv.Value);
            return report;
        }

        public override string ToString() => Error + " (" + HttpCode + "): " + GenerateErrorReport();
    }
}
