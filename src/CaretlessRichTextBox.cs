/*
 * A read-only, display-only rich text box that keeps hiding its Win32 caret. The constructor hooks
 * mouse, wheel, scroll and invalidation events, and the focus overrides handle focus and enter,
 * each calling HideCaret on the control's handle, because the caret can come back after any of
 * these. Reading Handle in the constructor forces the window to be created, so the first HideCaret
 * call already has a target.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Forms;

internal sealed class CaretlessRichTextBox : RichTextBox
{
    /// <summary>
    /// Win32 HideCaret; every caller here ignores its return value.
    /// </summary>
    [DllImport("user32.dll")]
    private static extern int HideCaret(IntPtr hwnd);

    public CaretlessRichTextBox()
    {
        this.MouseDown += this.OnMouseButtonHideCaret;
        this.MouseUp += this.OnMouseButtonHideCaret;
        this.MouseMove += this.OnMouseMoveHideCaret;
        this.MouseWheel += this.OnMouseWheelHideCaret;
        this.Invalidated += this.OnInvalidatedHideCaret;
        this.VScroll += this.OnScrollHideCaret;
        // With TabStop off, tabbing through the form skips this box, and ReadOnly keeps typed
        // input out.
        base.ReadOnly = true;
        base.TabStop = false;
        CaretlessRichTextBox.HideCaret(base.Handle);
    }

    private void OnScrollHideCaret(object a, EventArgs e)
    {
        CaretlessRichTextBox.HideCaret(base.Handle);
    }

    private void OnInvalidatedHideCaret(object a, InvalidateEventArgs e)
    {
        CaretlessRichTextBox.HideCaret(base.Handle);
    }

    private void OnMouseWheelHideCaret(object a, MouseEventArgs e)
    {
        CaretlessRichTextBox.HideCaret(base.Handle);
    }

    private void OnMouseMoveHideCaret(object a, MouseEventArgs e)
    {
        CaretlessRichTextBox.HideCaret(base.Handle);
    }

    /// <summary>
    /// Since base.OnGotFocus is not called, the GotFocus event of this control is not raised to
    /// subscribers.
    /// </summary>
    protected override void OnGotFocus(EventArgs a)
    {
        CaretlessRichTextBox.HideCaret(base.Handle);
    }

    /// <summary>
    /// Since base.OnEnter is not called, the Enter event of this control is not raised to
    /// subscribers.
    /// </summary>
    protected override void OnEnter(EventArgs a)
    {
        CaretlessRichTextBox.HideCaret(base.Handle);
    }

    /// <summary>
    /// Hides the base property when accessed through this type: the getter always returns true and
    /// the setter discards the value, so the base setting is not changed here.
    /// </summary>
    [DefaultValue(true)]
    public new bool ShowSelectionMargin
    {
        get
        {
            return true;
        }
        set
        {
        }
    }

    [DefaultValue(false)]
    public bool HideCaretOnFocus
    {
        get
        {
            return false;
        }
        set
        {
        }
    }

    private void OnMouseButtonHideCaret(object a, MouseEventArgs e)
    {
        CaretlessRichTextBox.HideCaret(base.Handle);
    }

    private void AttachResizeHandler()
    {
        this.Resize += this.OnResizeHideCaret;
    }

    private void OnResizeHideCaret(object a, EventArgs e)
    {
        CaretlessRichTextBox.HideCaret(base.Handle);
    }
}
