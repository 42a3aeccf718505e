/*
 * Wraps a raw window handle as IWin32Window, so it can be passed where WinForms expects an owner
 * window.
 */
using System;
using System.Windows.Forms;

internal sealed class WindowHandleWrapper : IWin32Window
{
    private IntPtr handle;

    public WindowHandleWrapper(IntPtr handle) { this.handle = handle; }

    public IntPtr Handle
    {
        get { return this.handle; }
    }
}
