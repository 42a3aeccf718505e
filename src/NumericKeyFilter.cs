using System;
using System.Windows.Forms;

/// <summary>
/// Key filters for the number boxes of AutoFixForm, called from their KeyDown handlers. A key that
/// may not go into the box is suppressed, so its character never reaches the text. Digits (without
/// Shift, or on the keypad), the editing keys and Ctrl shortcuts always pass.
/// </summary>
internal sealed class NumericKeyFilter
{
	/// <summary>
	/// A number that may be negative: one minus sign, typed at the start of the text, and with
	/// allowDecimal one decimal point.
	/// </summary>
	internal void FilterSignedKeys(TextBox textBox, KeyEventArgs e, bool allowDecimal)
	{
		if ((e.KeyCode == Keys.OemMinus && !e.Shift || e.KeyCode == Keys.Subtract) && textBox.SelectionStart == 0 && !textBox.Text.Contains("-"))
		{
			return;
		}
		if (allowDecimal)
		{
			FilterDecimalPointKeys(textBox, e);
		}
		else
		{
			FilterIntegerKeys(textBox, e);
		}
	}

	/// <summary>
	/// A positive number with at most one '.', the separator the multiplier is parsed with. The
	/// keypad's decimal key types the culture's separator, so it is not let through.
	/// </summary>
	internal void FilterDecimalPointKeys(TextBox textBox, KeyEventArgs e)
	{
		if (e.KeyCode == Keys.OemPeriod && !e.Shift && !textBox.Text.Contains("."))
		{
			return;
		}
		FilterIntegerKeys(textBox, e);
	}

	/// <summary>
	/// Digits only.
	/// </summary>
	internal void FilterIntegerKeys(TextBox textBox, KeyEventArgs e)
	{
		bool digit = e.KeyCode >= Keys.D0 && e.KeyCode <= Keys.D9 && !e.Shift || e.KeyCode >= Keys.NumPad0 && e.KeyCode <= Keys.NumPad9;
		bool editing = e.KeyCode == Keys.Back || e.KeyCode == Keys.Delete || e.KeyCode == Keys.Left || e.KeyCode == Keys.Right || e.KeyCode == Keys.Home || e.KeyCode == Keys.End || e.Control;
		if (!digit && !editing)
		{
			e.SuppressKeyPress = true;
		}
	}
}
