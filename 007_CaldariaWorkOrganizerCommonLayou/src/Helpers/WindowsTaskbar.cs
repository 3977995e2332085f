/*
 * Hides and shows the Windows taskbar through user32 calls. Each handle property looks up its
 * window again on every read, under one class name and then a second one when the first finds
 * nothing. Show and Hide then pass SW_SHOW or SW_HIDE to ShowWindow for the primary taskbar, the
 * start button and, when one is found, the second taskbar.
 */
using System.Runtime.InteropServices;

namespace Caldaria.WorkOrganizer.CommonLayout.Helpers
{
    public class WindowsTaskbar
    {
        /// <summary>
        /// These are the ShowWindow command values for hiding and showing a window.
        /// </summary>
        private const int SW_HIDE = 0x0;
        private const int SW_SHOW = 0x1;

        [DllImport("user32.dll", EntryPoint = "FindWindow")]
        private static extern int FindWindow(string className, string windowText);

        [DllImport("user32.dll", EntryPoint = "ShowWindow")]
        private static extern int ShowWindow(int hwnd, int command);

        [DllImport("user32.dll", EntryPoint = "FindWindowEx")]
        public static extern int FindWindowEx(int parentHandle, int childAfter, string className, int windowTitle);

        [DllImport("user32.dll", EntryPoint = "GetDesktopWindow")]
        private static extern int GetDesktopWindow();

        /// <summary>
        /// FindWindow returns 0 when no window matches, and that zero result is what triggers the
        /// second class name.
        /// </summary>
        protected static int HandleFirstMonitor
        {
            get
            {
                int firstWindowHandle = FindWindow("System_TrayWnd", null);
                if (firstWindowHandle == 0)
                {
                    firstWindowHandle = FindWindow("Shell_TrayWnd", null);
                }

                return firstWindowHandle;
            }
        }

        /// <summary>
        /// Always returns a value, with 0 when neither class name matches, so callers must test for
        /// 0 to skip the second taskbar.
        /// </summary>
        protected static int? HandleSecondMonitor
        {
            get
            {
                int secondWindowHandle = FindWindow("System_SecondaryTrayWnd", null);
                if (secondWindowHandle == 0)
                {
                    secondWindowHandle = FindWindow("Shell_SecondaryTrayWnd", null);
                }

                return secondWindowHandle;
            }
        }

        /// <summary>
        /// Takes the first child window of the desktop that has class "button".
        /// </summary>
        protected static int HandleOfStartButton
        {
            get
            {
                int hwndDesktop = GetDesktopWindow();
                int hwndStart = FindWindowEx(hwndDesktop, 0, "button", 0);
                return hwndStart;
            }
        }

        /// <summary>
        /// Private, so the class is only used through its static members.
        /// </summary>
        private WindowsTaskbar()
        {
        }

        /// <summary>
        /// Hide runs first, so each window is hidden and then shown again. The start button lookup
        /// runs again for the second taskbar and finds the same window as before.
        /// </summary>
        public static void Show()
        {
            Hide();
            ShowWindow(HandleFirstMonitor, SW_SHOW);
            ShowWindow(HandleOfStartButton, SW_SHOW);

            if (HandleSecondMonitor != null && HandleSecondMonitor != 0)
            {
                ShowWindow((int)HandleSecondMonitor, SW_SHOW);
                ShowWindow(HandleOfStartButton, SW_SHOW);
            }
        }

        /// <summary>
        /// Uses the same handle lookups and order as Show, but with SW_HIDE.
        /// </summary>
        public static void Hide()
        {
            ShowWindow(HandleFirstMonitor, SW_HIDE);
            ShowWindow(HandleOfStartButton, SW_HIDE);

            if (HandleSecondMonitor != null && HandleSecondMonitor != 0)
            {
                ShowWindow((int)HandleSecondMonitor, SW_HIDE);
                ShowWindow(HandleOfStartButton, SW_HIDE);
            }
        }
    }
}
