using System;
using System.Windows.Forms;

internal sealed class NumericKeyFilter
{
	internal void FilterSignedKeys(TextBox textBox, KeyEventArgs e, bool allowDecimal) { throw new NotImplementedException("FILL"); }
	internal void FilterDecimalPointKeys(TextBox textBox, KeyEventArgs e) { throw new NotImplementedException("FILL"); }
	internal void FilterIntegerKeys(TextBox textBox, KeyEventArgs e) { throw new NotImplementedException("FILL"); }
}
