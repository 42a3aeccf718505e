/*
 * Plain data holder with two strings and two string lists, and no behaviour.
 */
using System.Collections.Generic;

internal sealed class ValueEntry
{
	public ValueEntry()
	{
	}

	internal string TemplateName;

	internal string Caption;

	internal List<string> ColumnNames;

	internal List<string> RowValues;
}
