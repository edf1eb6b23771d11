// Stand-in for the phone's native dialog: it is printed and stays open until the host answers.
using System;

namespace pingak9
{
    public static class NativeDialog
    {
        static Action yes;
        static Action no;

        public static void OpenDialog(string title, string message, string yesButton, string noButton, Action yesAction, Action noAction)
        {
            Console.WriteLine("[" + title + "] " + message + " (" + yesButton + " / " + noButton + ")");
            yes = yesAction;
            no = noAction;
        }

        /// <summary>
        /// The host taps a button of the open dialog; false when none is open.
        /// </summary>
        public static bool Answer(bool yesButton)
        {
            Action action = yesButton ? yes : no;
            if (yes == null)
            {
                return false;
            }
            yes = null;
            no = null;
            action?.Invoke();
            return true;
        }
    }
}
