/*
 * Declares a callback delegate type taking two pointer-sized unsigned integers and returning
 * nothing.
 */
using System;

namespace POS.ViewModel.DLL
{
    public delegate void RFIDLIB_EVENT_CALLBACK(UIntPtr wparam, UIntPtr lparam);
}
