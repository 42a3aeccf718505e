using System;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// A combo box that reports the item under the mouse while its list is open. The items are
/// drawn by the box itself: the list draws the item it highlights as selected, and that draw
/// raises the hover handlers with the item's index and bounds. Closing the list raises them once
/// more with no item.
/// </summary>
internal class CellComboBox : ComboBox
{
	internal delegate void DropDownHandler(object sender, DropDownEventArgs e);

	private DropDownHandler hoverHandlers;

	private int hoveredIndex = -1;

	internal CellComboBox()
	{
		DrawMode = DrawMode.OwnerDrawFixed;
	}

	internal void AddHoverHandler(DropDownHandler handler)
	{
		hoverHandlers += handler;
	}

	internal void RemoveHoverHandler(DropDownHandler handler)
	{
		hoverHandlers -= handler;
	}

	protected override void OnDrawItem(DrawItemEventArgs e)
	{
		e.DrawBackground();
		if (e.Index >= 0 && e.Index < Items.Count)
		{
			TextRenderer.DrawText(e.Graphics, GetItemText(Items[e.Index]), e.Font, e.Bounds, e.ForeColor, TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPrefix);
		}
		e.DrawFocusRectangle();
		// The box's own text area is drawn with the edit state; only list items count as hovered.
		if (DroppedDown && (e.State & DrawItemState.ComboBoxEdit) == 0 && (e.State & DrawItemState.Selected) != 0 && e.Index != hoveredIndex)
		{
			hoveredIndex = e.Index;
			// The list opens right below the box, so the item's screen area is its bounds moved
			// there; an item highlighted from the keyboard is not under the mouse.
			Rectangle screenBounds = e.Bounds;
			screenBounds.Offset(PointToScreen(new Point(0, Height)));
			RaiseHover(new DropDownEventArgs(e.Index, e.Bounds, e.Index < 0 || !screenBounds.Contains(Control.MousePosition)));
		}
		base.OnDrawItem(e);
	}

	protected override void OnDropDown(EventArgs e)
	{
		hoveredIndex = -1;
		base.OnDropDown(e);
	}

	protected override void OnDropDownClosed(EventArgs e)
	{
		hoveredIndex = -1;
		RaiseHover(new DropDownEventArgs(-1, Rectangle.Empty, true));
		base.OnDropDownClosed(e);
	}

	private void RaiseHover(DropDownEventArgs e)
	{
		if (hoverHandlers != null)
		{
			hoverHandlers(this, e);
		}
	}

	internal sealed class DropDownEventArgs : EventArgs
	{
		private readonly int index;

		private readonly Rectangle bounds;

		private readonly bool outside;

		internal DropDownEventArgs(int index, Rectangle bounds, bool outside)
		{
			this.index = index;
			this.bounds = bounds;
			this.outside = outside;
		}

		internal int GetIndex() { return index; }

		internal bool IsOutside() { return outside; }

		internal Rectangle GetBounds() { return bounds; }
	}
}
