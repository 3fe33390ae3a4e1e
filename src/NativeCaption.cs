/*
 * Recolors a WPF window's native title bar through the Desktop Window Manager. Apply gets the
 * window's handle and sets the caption, caption-text and border colors. Any failure is swallowed,
 * so the window keeps its default frame.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;

namespace Win11Debloater
{
    internal static class NativeCaption
    {
        private const int DwmwaBorderColor = 34;
        private const int DwmwaCaptionColor = 35;
        private const int DwmwaTextColor = 36;

        private static readonly uint InkNavy = ColorRef(10, 50, 98);
        private static readonly uint CaptionText = ColorRef(242, 244, 248);

        [DllImport("dwmapi.dll")]
        private static extern int DwmSetWindowAttribute(IntPtr hwnd, int attr, ref uint value, int size);

        public static void Apply(Window window)
        {
            try
            {
                // EnsureHandle creates the native window if it does not exist yet, so Apply works
                // even before the window is shown.
                var hwnd = new WindowInteropHelper(window).EnsureHandle();
                if (hwnd == IntPtr.Zero)
                {
                    return;
                }

                var caption = InkNavy;
                var text = CaptionText;
                var border = InkNavy;
                DwmSetWindowAttribute(hwnd, DwmwaCaptionColor, ref caption, sizeof(uint));
                DwmSetWindowAttribute(hwnd, DwmwaTextColor, ref text, sizeof(uint));
                DwmSetWindowAttribute(hwnd, DwmwaBorderColor, ref border, sizeof(uint));
            }
            catch
            {
            }
        }

        /// <summary>
        /// Packs RGB into a Win32 COLORREF with red in the low byte: ColorRef(10, 50, 98) gives
        /// 0x0062320A.
        /// </summary>
        private static uint ColorRef(byte r, byte g, byte b)
        {
            return r | ((uint)g << 8) | ((uint)b << 16);
        }
    }
}
