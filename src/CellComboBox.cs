using System;
using System.Drawing;
using System.Windows.Forms;

internal class CellComboBox : ComboBox
{
	internal delegate void DropDownHandler(object sender, DropDownEventArgs e);

	internal void afn(DropDownHandler handler) { throw new NotImplementedException("FILL"); }
	internal void afo(DropDownHandler handler) { throw new NotImplementedException("FILL"); }

	internal sealed class DropDownEventArgs : EventArgs
	{
		internal int afs() { throw new NotImplementedException("FILL"); }
		internal bool ccu() { throw new NotImplementedException("FILL"); }
		internal Rectangle cct() { throw new NotImplementedException("FILL"); }
	}
}
