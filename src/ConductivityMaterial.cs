using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using MelteTia;

/// <summary>
/// A calculation method as the editors show it in their combo boxes.
/// </summary>
internal interface ITextRenderer
{
	string GetText();
	string GenerateCalcGUI(Graphics g);
	List<string> GetProductNames();
	IEnumerable<ProductSelector> GetMethodItems();
}

internal sealed class ConductivityMaterial : ITextRenderer
{
	internal static ConductivityMaterial che(string text) { throw new NotImplementedException("FILL"); }
	public string GetText() { throw new NotImplementedException("FILL"); }
	public string GenerateCalcGUI(Graphics g) { throw new NotImplementedException("FILL"); }
	public List<string> GetProductNames() { throw new NotImplementedException("FILL"); }
	public IEnumerable<ProductSelector> GetMethodItems() { throw new NotImplementedException("FILL"); }
	internal int GetCalcResult(object[] args, ref object[] errorArgs) { throw new NotImplementedException("FILL"); }
	internal string bgd() { throw new NotImplementedException("FILL"); }
	internal int bgd(DataRow row, object[] args, ref object[] errorArgs) { throw new NotImplementedException("FILL"); }
}
