/*
 * Simulates one key press for the on-screen number pad through user32's keybd_event, sending key
 * down and then key up to the focused control.
 */
using System;
using System.Runtime.InteropServices;

namespace POS.ViewModel.Mapping
{
    /// <summary>
    /// 屏幕数字键盘用的按键模拟
    /// </summary>
    public class Win32API
    {
        private const uint KEYEVENTF_KEYUP = 0x0002;

        [DllImport("user32.dll")]
        private static extern void keybd_event(byte bVk, byte bScan, uint dwFlags, UIntPtr dwExtraInfo);

        /// <summary>
        /// 按下并松开一个虚拟键，送往有焦点的输入框，如 8 退格、96-105 小键盘 0-9、110 小数点
        /// </summary>
        public void SendKey(int keyCode)
        {
            // The cast keeps only the low byte, so 264 would send 8.
            keybd_event((byte)keyCode, 0, 0, UIntPtr.Zero);
            keybd_event((byte)keyCode, 0, KEYEVENTF_KEYUP, UIntPtr.Zero);
        }
    }
}
