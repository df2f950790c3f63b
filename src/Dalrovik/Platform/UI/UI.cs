using Dalrovik.Platform.Core;

namespace Dalrovik.Platform.UI
{
    /// <summary>
    /// -1 unset, 0 success, positive for failures.
    /// </summary>
    public enum UIResponseCode
    {
        Invalid = -1,
        Success = 0,
        ServiceNotInitialized = 1,
        Cancelled = 3,
    }

    public class ComposeMailParams
    {
        public string m_body;
    }

    public interface IUIService
    {
        /// <summary>
        /// The value is the index of the chosen button.
        /// </summary>
        ServiceResponse<UIResponseCode, int> ShowDialog(string title, string message, string[] buttons);
        ServiceResponse<UIResponseCode, int> ShowRatingsDialog(string title, string message, string yes, string no);
        ServiceResponse<UIResponseCode> ShowComposeMailDialog(ComposeMailParams mailParams);
    }
}
