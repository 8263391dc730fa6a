/*
 * Removes the system menu, and with it the title-bar close button, from a WPF window by editing
 * its Win32 window style. DisableSystemMenu gets the native handle, reads the style, clears the
 * WS_SYSMENU bit and writes the style back. GetWindowLong and SetWindowLong pick the 32-bit or
 * pointer-sized user32 entry point by process bitness. DisableSystemMenu, GetWindowLong and
 * SetWindowLong do nothing when the handle is zero.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;

namespace MultiProjectionAutoAlignment.Utilities
{
    /// <summary>
    /// Win32APIへのアクセスを行うクラス
    /// </summary>
    public static class Win32Api
    {
        /// <summary>
        /// Index passed to GetWindowLong and SetWindowLong to address the window style.
        /// </summary>
        public const int GWL_STYLE = -16;
        /// <summary>
        /// Window style bit for the system menu; without it the title bar also shows no minimize,
        /// maximize or close buttons.
        /// </summary>
        public const int WS_SYSMENU = 0x80000;

        /// <summary>
        /// Windowのタイトルバーの閉じるボタンを非活性にする
        /// </summary>
        /// <param name="window">対象とするWindow</param>
        public static void DisableSystemMenu(Window window)
        {
            if (window == null) { throw new ArgumentNullException(nameof(window)); }

            var hwnd = Win32Api.GetWindowHandle(window);
            // WindowInteropHelper gives a zero handle until the native window exists, so a call
            // before then has no effect. After this, the mask ~WS_SYSMENU is a negative int that
            // sign-extends to long, so only that one bit is cleared.
            if (hwnd == IntPtr.Zero) { return; }

            // 現在のウィンドウのスタイルを取得する
            var currentStyle = Win32Api.GetWindowLong(hwnd, Win32Api.GWL_STYLE);

            // WS_SYSMENUの部分だけ0にする
            var newStyle = new IntPtr(currentStyle.ToInt64() & ~WS_SYSMENU);

            // 新しいスタイルを設定する
            Win32Api.SetWindowLong(hwnd, Win32Api.GWL_STYLE, newStyle);
        }


        /// <summary>
        /// Windowのハンドルを取得する
        /// </summary>
        /// <param name="window">対象のWindow</param>
        /// <returns>取得したハンドル</returns>
        public static IntPtr GetWindowHandle(Window window)
        {
            if (window == null) { return IntPtr.Zero; }

            // Creating the helper does not create the native window; Handle stays zero until WPF
            // has made it.
            var windowInteropHelper = new WindowInteropHelper(window);
            return windowInteropHelper.Handle;
        }

        /// <summary>
        /// ウインドウに関する情報を取得する
        /// </summary>
        /// <param name="hwnd">ウインドウのハンドル</param>
        /// <param name="nindex">取得する値</param>
        /// <returns></returns>
        public static IntPtr GetWindowLong(IntPtr hwnd, int nindex)
        {
            if (hwnd == IntPtr.Zero) { return IntPtr.Zero; }

            // A pointer size under 8 means a 32-bit process, where user32.dll exports only
            // GetWindowLong; a 64-bit process needs GetWindowLongPtr for the full value.
            if (IntPtr.Size < 8)
            {
                // The 32-bit int result is widened into an IntPtr.
                return new IntPtr(NativeMethods.GetWindowLong(hwnd, nindex));
            }

            return NativeMethods.GetWindowLongPtr(hwnd, nindex);
        }

        /// <summary>
        /// ウインドウに関する情報を設定する
        /// </summary>
        /// <param name="hwnd">ウインドウのハンドル</param>
        /// <param name="nindex">設定する値のオフセット</param>
        /// <param name="dwnewlong">設定する情報</param>
        /// <returns>設定された情報</returns>
        public static IntPtr SetWindowLong(IntPtr hwnd, int nindex, IntPtr dwnewlong)
        {
            if (hwnd == IntPtr.Zero) { return IntPtr.Zero; }

            if (IntPtr.Size < 8)
            {
                // In a 32-bit process the IntPtr holds a 32-bit value, so ToInt32 loses nothing.
                return new IntPtr(NativeMethods.SetWindowLong(hwnd, nindex, dwnewlong.ToInt32()));
            }

            // Returns the previous value of the slot, as the native call does.
            return NativeMethods.SetWindowLongPtr(hwnd, nindex, dwnewlong);
        }

        /// <summary>
        /// Win32APIへのアクセスを行うクラス
        /// </summary>
        private static class NativeMethods
        {
            /// <summary>
            /// ウインドウに関する情報を取得する
            /// </summary>
            /// <param name="hwnd">ウインドウのハンドル</param>
            /// <param name="nindex">取得する値</param>
            [DllImport("user32.dll", EntryPoint = "GetWindowLong")]
            internal static extern int GetWindowLong(IntPtr hwnd, int nindex);

            /// <summary>
            /// ウインドウに関する情報を取得する
            /// </summary>
            /// <param name="hwnd">ウインドウのハンドル</param>
            /// <param name="nindex">取得する値</param>
            [DllImport("user32.dll", EntryPoint = "GetWindowLongPtr")]
            internal static extern IntPtr GetWindowLongPtr(IntPtr hwnd, int nindex);

            /// <summary>
            /// ウインドウに関する情報を設定する
            /// </summary>
            /// <param name="hwnd">ウインドウのハンドル</param>
            /// <param name="nindex">設定する値のオフセット</param>
            /// <param name="dwnewlong">設定する情報</param>
            /// <returns>設定された情報</returns>
            [DllImport("user32.dll", EntryPoint = "SetWindowLong")]
            internal static extern int SetWindowLong(IntPtr hwnd, int nindex, int dwnewlong);

            /// <summary>
            /// ウインドウに関する情報を設定する
            /// </summary>
            /// <param name="hwnd">ウインドウのハンドル</param>
            /// <param name="nindex">設定する値のオフセット</param>
            /// <param name="dwnewlong">設定する情報</param>
            /// <returns>設定された情報</returns>
            [DllImport("user32.dll", EntryPoint = "SetWindowLongPtr")]
            internal static extern IntPtr SetWindowLongPtr(IntPtr hwnd, int nindex, IntPtr dwnewlong);
        }
    }
}
