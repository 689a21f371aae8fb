/*
 * Flashes a window through the Win32 FlashWindowEx call, combining tray flashing with flashing
 * until the window comes to the foreground. Any exception from the call is swallowed, so callers
 * never see one.
 */
namespace App.Ui;

using System;
using System.Runtime.InteropServices;

internal static class WindowFlasher
{
    private const uint FlashTray = 2u;
    private const uint FlashUntilForeground = 12u;

    [DllImport("user32.dll", EntryPoint = "FlashWindowEx")]
    private static extern bool FlashWindowEx(ref FlashInfo info);

    public static void Flash(nint hwnd)
    {
        try
        {
            FlashInfo info = default(FlashInfo);
            // FlashWindowEx requires the size field to hold the structure's byte size.
            info.Size = (uint)Marshal.SizeOf(typeof(FlashInfo));
            info.Hwnd = hwnd;
            info.Flags = FlashTray | FlashUntilForeground;
            info.Count = 5u;
            info.Timeout = 0u;
            FlashWindowEx(ref info);
        }
        catch (Exception)
        {
        }
    }

    private struct FlashInfo
    {
        public uint Size;
        public nint Hwnd;
        public uint Flags;
        public uint Count;
        public uint Timeout;
    }
}
