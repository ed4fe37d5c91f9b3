/*
 * Win32 and COM helpers for reaching a running application from outside it. GetAppByProcessId
 * walks the COM Running Object Table and returns the first registered object of type T whose
 * display name contains the process id and, optionally, a given name. The two-type overload wraps
 * that object in a SolidWorksObject subtype. CloseWindow and GetOpenWindows work on top-level
 * window handles.
 */
using System;
using System.Collections.Generic;
using System.Text;
using SolidWorks.Interop.sldworks;
using System.Runtime.InteropServices;
using System.Linq;

namespace PrivaLor.SolidWorks
{
    internal static class SystemUtils
    {
        private delegate bool EnumWindowsProc(IntPtr hWnd, int lParam);

        const uint WM_CLOSE = 0x0010;

        [DllImport("ole32.dll")]
        private static extern int CreateBindCtx(int reserved, out System.Runtime.InteropServices.ComTypes.IBindCtx ppbc);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern IntPtr SendMessage(IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll")]
        static extern bool EnumWindows(EnumWindowsProc enumFunc, int lParam);

        [DllImport("user32.dll")]
        static extern int GetWindowText(IntPtr hWnd, StringBuilder lpString, int nMaxCount);

        [DllImport("user32.dll")]
        static extern int GetWindowTextLength(IntPtr hWnd);

        [DllImport("user32.dll")]
        static extern bool IsWindowVisible(IntPtr hWnd);

        [DllImport("user32.dll")]
        private static extern IntPtr GetShellWindow();

        /// <summary>
        /// Returns null when no object is found. Otherwise it logs the object's type details and
        /// wraps the object through Helpers.CreateInstance.
        /// </summary>
        public static TResult GetAppByProcessId<T, TResult>(int processId, string objectName = "") where T : class where TResult : SolidWorksObject<T>
        {
            T retVal = GetAppByProcessId<T>(processId, objectName);

            if (retVal == null)
            {
                Diagnostics.Log("No object obtained from process");
                return default(TResult);
            }
            else
            {
                Type objectType = retVal.GetType();
                Diagnostics.Log("Object of type " + objectType + " obtained from process");
                Diagnostics.Log("Name: " + objectType.Name + $", FullName: {objectType.FullName}, Assembly: {objectType.Assembly}, Assembly qualified name: {objectType.AssemblyQualifiedName}, GUID: {objectType.GUID}, Reflected type: {objectType.ReflectedType}");

                return (Helpers.CreateInstance<T, TResult>(retVal));
            }
        }

        public static T GetAppByProcessId<T>(int processId, string objectName = "") where T : class
        {
            System.Runtime.InteropServices.ComTypes.IBindCtx bindCtx = null;
            System.Runtime.InteropServices.ComTypes.IRunningObjectTable runningObjectTable = null;
            System.Runtime.InteropServices.ComTypes.IEnumMoniker enumerator = null;

            try
            {
                // The bind context yields the Running Object Table, whose enumerator lists one
                // moniker per registered object. Reset starts the enumerator at the first entry.
                CreateBindCtx(0, out bindCtx);
                bindCtx.GetRunningObjectTable(out runningObjectTable);
                runningObjectTable.EnumRunning(out enumerator);
                enumerator.Reset();

                IntPtr fetched;
                fetched = IntPtr.Zero;
                System.Runtime.InteropServices.ComTypes.IMoniker[] moniker = new System.Runtime.InteropServices.ComTypes.IMoniker[1];

                // Next returns 0 while it fetches a moniker and a nonzero code at the end of the
                // table. The fetched-count pointer is zero, so the count is not reported.
                while (enumerator.Next(1, moniker, fetched) == 0)
                {
                    string objectDisplayName;
                    moniker[0].GetDisplayName(bindCtx, null, out objectDisplayName);
                    // The process id is looked for as decimal text anywhere in the display name.
                    // An empty objectName skips the name test; otherwise objectName is searched
                    // for in the lowercased display name.
                    if ((objectDisplayName.IndexOf(processId.ToString()) != -1) && (string.IsNullOrEmpty(objectName) || objectDisplayName.ToLower().Contains(objectName)))
                    {
                        object comObject;
                        runningObjectTable.GetObject(moniker[0], out comObject);

                        // A matching entry of another type is skipped, and the walk goes on.
                        if (comObject is T obj)
                            return obj;
                    }
                }
            }
            finally
            {
                // Runs on every exit, including the early return, and releases the enumerator, the
                // table and the bind context. Each is checked for null because an earlier step may
                // have failed.
                if (enumerator != null)
                    Marshal.ReleaseComObject(enumerator);

                if (runningObjectTable != null)
                    Marshal.ReleaseComObject(runningObjectTable);

                if (bindCtx != null)
                    Marshal.ReleaseComObject(bindCtx);
            }

            return default(T);
        }

        public static void CloseWindow(IntPtr hwnd)
        {
            // SendMessage waits until the window has processed WM_CLOSE. The window's own handler
            // decides whether it actually closes.
            SendMessage(hwnd, WM_CLOSE, IntPtr.Zero, IntPtr.Zero);
        }

        /// <summary>
        /// Lists visible top-level windows that have a title, skipping the desktop shell window.
        /// </summary>
        public static List<(IntPtr Handle, string Title)> GetOpenWindows()
        {
            IntPtr shellWindow = GetShellWindow();
            List<(IntPtr, string)> windows = new List<(IntPtr, string)>();

            EnumWindows(delegate (IntPtr hWnd, int lParam)
            {
                // Returning true tells EnumWindows to continue, so each rejected window is simply
                // skipped.
                if (hWnd == shellWindow)
                    return true;

                if (!IsWindowVisible(hWnd))
                    return true;

                int length = GetWindowTextLength(hWnd);
                if (length == 0)
                    return true;

                StringBuilder builder = new StringBuilder(length);
                // The count passed includes room for the terminating null character, so the whole
                // title of the measured length is copied.
                GetWindowText(hWnd, builder, length + 1);

                windows.Add((hWnd, builder.ToString()));
                return true;

            }, 0);

            return windows;
        }
    }
}
