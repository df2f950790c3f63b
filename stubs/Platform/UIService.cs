// Stand-in for the device's native dialogs (Dalrovik.Platform.UI): prints a dialog's title, message
// and buttons and reads the chosen button's index from standard input; a composed mail is printed.
using System;
using Dalrovik.Platform.Core;

namespace Dalrovik.Platform.UI
{
    public class UIService : IUIService
    {
        public ServiceResponse<UIResponseCode, int> ShowDialog(string title, string message, string[] buttons)
        {
            Console.WriteLine("[dialog] " + title + ": " + message);
            for (int i = 0; i < buttons.Length; i++)
            {
                Console.WriteLine("[dialog]   " + i + " " + buttons[i]);
            }
            // End of input, or a line that is no button's index, closes the dialog unanswered.
            string line = Console.In.ReadLine();
            int index;
            var h = new ServiceResponseHandle<UIResponseCode, int>();
            if (line != null && int.TryParse(line.Trim(), out index) && index >= 0 && index < buttons.Length)
            {
                h.Fulfill(UIResponseCode.Success, index);
            }
            else
            {
                h.Fulfill(UIResponseCode.Cancelled, -1);
            }
            return h.ServiceResponse;
        }

        public ServiceResponse<UIResponseCode, int> ShowRatingsDialog(string title, string message, string yes, string no)
        {
            return ShowDialog(title, message, new string[] { yes, no });
        }

        public ServiceResponse<UIResponseCode> ShowComposeMailDialog(ComposeMailParams mailParams)
        {
            Console.WriteLine("[mail] " + mailParams.m_body);
            var h = new ServiceResponseHandle<UIResponseCode>();
            h.Fulfill(UIResponseCode.Success);
            return h.ServiceResponse;
        }
    }
}
