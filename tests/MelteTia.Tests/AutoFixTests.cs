/*
 * Drives the insulation editor's fix rules end to end. One fact fills in AutoFixForm through its
 * private controls to make a value rule, reloads that rule from the saved file with a fresh
 * AutoFixManager, and applies it to new rows. The other facts check rule matching, the choice
 * between rule types, rule removal and the form's raw-value sum. EditorRow and Rule give every
 * fact the same one-row table and target field, and the constructor puts that field into
 * AppState.FieldFlags before EditorRow reads it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Plumbing;
using MelteTia;
using Xunit;
using static MelteTia.Data.Product;

/// <summary>
/// Auto-fix and manual fix of the insulation editor. The rows carry the editor's token columns
/// and, beside them, the literal columns AutoFixManager reads (the same columns under their hidden
/// names), holding the same values.
/// </summary>
public class AutoFixTests
{
	/// <summary>
	/// The one field every rule and row here targets; it also binds the grid column and keys
	/// AppState.FieldFlags.
	/// </summary>
	private static readonly string Field = StringTable.ra(-1999528712);
	private static readonly string Unit = Localizer.Translate(StringTable.ra(-1999523046), null);

	/// <summary>
	/// Each call makes its own table, so rows never share state. The field starts at 20 and its
	/// Original column holds the same, so later asserts can tell an applied rule (40) from an
	/// untouched or restored row (20).
	/// </summary>
	private static DataRow EditorRow(string family, string partType, string size)
	{
		var table = new DataTable();
		foreach (string column in new[] { StringTable.Get(-1999505137), StringTable.Get(-1999535666), StringTable.ra(-1999531445), StringTable.ra(-1999531435),
			StringTable.ra(-1999531333), StringTable.ra(-1999531517), StringTable.ra(-1999528722), Field, Field + "Original",
			"SystemAbbreviation", "PartType", "ProductCode", "MetaBits", "MetaBits2" })
			table.Columns.Add(column);
		DataRow row = table.NewRow();
		row[StringTable.Get(-1999535666)] = StringTable.Get(-1999527546);
		row[StringTable.ra(-1999531445)] = row["SystemAbbreviation"] = family;
		row[StringTable.ra(-1999531333)] = row["PartType"] = partType;
		row[StringTable.ra(-1999531435)] = row["ProductCode"] = size;
		row[StringTable.ra(-1999531517)] = "50 " + Unit;
		row[Field] = row[Field + "Original"] = "20 " + Unit;
		// MetaBits starts clear and MetaBits2 holds the field's flag; once a rule applies, the
		// first fact expects the two swapped.
		row["MetaBits"] = 0;
		row["MetaBits2"] = AppState.FieldFlags[Field];
		table.Rows.Add(row);
		return row;
	}

	/// <summary>
	/// A UseValue rule for Field whose Symbol is matched against the row's size column, as the DN50
	/// and DN80 rows show.
	/// </summary>
	private static AutoFixRule Rule(SystemType system, string family, string partType, string symbol, string value)
	{
		return new AutoFixRule { Type = AutoFixRule.RuleType.UseValue, System = system, Family = family, PartType = partType, Symbol = symbol, FieldName = Field, Value = value };
	}

	/// <summary>
	/// Reads a private instance field of the form by name; a wrong name makes GetField return null
	/// and the call fail with NullReferenceException.
	/// </summary>
	private static T Get<T>(object form, string name)
	{
		return (T)form.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
	}

	/// <summary>
	/// xUnit builds a new instance for each fact, so this runs before every one; a flag that is
	/// already set keeps its value.
	/// </summary>
	public AutoFixTests()
	{
		if (!AppState.FieldFlags.ContainsKey(Field))
			AppState.FieldFlags[Field] = 4;
	}

	[Fact]
	public void ValueRuleMadeInTheDialogIsSavedBesideTheAddInAndAppliedToRowsOfTheSameSize()
	{
		// The dialog saves auto_fix.xml beside the add-in assembly. Deleting it first means the
		// reload below can only find the rule made here, and the finally block deletes it again.
		string file = Path.Combine(Path.GetDirectoryName(typeof(App).Assembly.Location), "auto_fix.xml");
		File.Delete(file);
		var document = new Document("model.rvt");
		ElementId id = document.AddElement(new Pipe());
		// The row's element id points at the pipe in this document, which goes into
		// InsulationCommand's private static field while the form runs and is cleared afterwards.
		FieldInfo staticDocument = typeof(InsulationCommand).GetField("r_Document", BindingFlags.NonPublic | BindingFlags.Static);
		staticDocument.SetValue(null, document);
		try
		{
			DataRow edited = EditorRow("Fam", "Pipe", "DN50");
			edited[StringTable.Get(-1999505137)] = id.Value;
			var grid = new DataGridView();
			grid.Columns.Add(new DataGridViewTextBoxColumn { DataPropertyName = Field, HeaderText = "{0}" });
			grid.Rows.Add();
			Exception failure = null;
			var form = new AutoFixForm(edited, grid.Rows[0].Cells[0]);
			// ShowDialog blocks until the form closes, so the controls are set and OK is clicked
			// from the Shown handler. An exception there is kept and the form closed, so the test
			// fails on Assert.Null instead of hanging.
			form.Shown += delegate
			{
				try
				{
					Get<RadioButton>(form, "iRadUse").Checked = true;
					Get<TextBox>(form, "iTxtValue").Text = "40";
					Get<Button>(form, "iButtonOK").PerformClick();
				}
				catch (Exception e)
				{
					failure = e;
					form.Close();
				}
			};
			DialogResult result = form.ShowDialog();
			Assert.Null(failure);
			Assert.Equal(DialogResult.OK, result);
			Assert.Equal("DN50", form.GetOverrideRule().Symbol);

			// A fresh manager with a null folder reads the file the dialog wrote, and
			// Assert.Single proves exactly one rule was saved.
			var manager = new AutoFixManager();
			manager.LoadConfiguration(null);
			AutoFixRule saved = Assert.Single(manager.Configuration.AutoFixRules);
			Assert.Equal(AutoFixRule.RuleType.UseValue, saved.Type);
			Assert.Equal("40", saved.Value);
			Assert.Equal(Field, saved.FieldName);

			DataRow same = EditorRow("Fam", "Pipe", "DN50");
			DataRow other = EditorRow("Fam", "Pipe", "DN80");
			// ApplyRulesToRow returns how many rules it applied: the DN50 row takes the rule and
			// becomes 40 with the unit, while the DN80 row keeps its 20.
			Assert.Equal(1, manager.ApplyRulesToRow(same));
			Assert.StartsWith("40 ", same[Field].ToString());
			Assert.EndsWith(Unit, same[Field].ToString());
			Assert.Equal(AppState.FieldFlags[Field], Convert.ToInt32(same["MetaBits"]));
			Assert.Equal(0, Convert.ToInt32(same["MetaBits2"]));
			Assert.Equal(0, manager.ApplyRulesToRow(other));
			Assert.Equal("20 " + Unit, other[Field]);
			// With a bare 50 in that column instead of 50 and the unit, the applied value is
			// expected to read 40 mm.
			DataRow noUnit = EditorRow("Fam", "Pipe", "DN50");
			noUnit[StringTable.ra(-1999531517)] = "50";
			Assert.Equal(1, manager.ApplyRulesToRow(noUnit));
			Assert.Equal("40 mm", noUnit[Field]);
		}
		finally
		{
			staticDocument.SetValue(null, null);
			File.Delete(file);
		}
	}

	[Fact]
	public void RulesMatchBySystemFamilyOrWildcardAndPartTypeOrByFieldName()
	{
		string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
		Directory.CreateDirectory(folder);
		try
		{
			var manager = new AutoFixManager();
			// A new, empty folder loads no rules. The rules are then saved and loaded again, so
			// matching runs on what comes back from the file.
			manager.LoadConfiguration(folder);
			Assert.Empty(manager.Configuration.AutoFixRules);
			manager.AddRule(Rule(SystemType.Pipes, "Fam", "Pipe", "DN50", "exact"));
			manager.AddRule(Rule(SystemType.Pipes, "*", "*", "DN50", "wildcards"));
			manager.AddRule(Rule(SystemType.Ducts, "Fam", "Pipe", "DN50", "other system"));
			manager.AddRule(Rule(SystemType.Pipes, "Other", "Pipe", "DN50", "other family"));
			manager.AddRule(Rule(SystemType.Pipes, "Fam", "Elbow", "DN50", "other part type"));
			AutoFixRule otherField = Rule(SystemType.Pipes, "Fam", "Pipe", "DN50", "other field");
			otherField.FieldName = StringTable.ra(-1999528722);
			manager.AddRule(otherField);
			AutoFixManager.SaveConfiguration(manager.Configuration, folder);
			manager.LoadConfiguration(folder);

			DataRow row = EditorRow("Fam", "Pipe", "DN50");
			// Without a field name, system, family (or *) and part type (or *) must all match, so
			// the other-system, other-family and other-part-type rules drop out. With Field given,
			// the part type is no longer required but the field name is, so the Elbow rule stays
			// and the other-field rule drops.
			Assert.Equal(new[] { "exact", "wildcards", "other field" }, manager.GetMatchingRules(row, null).ConvertAll(r => r.Value));
			Assert.Equal(new[] { "exact", "wildcards", "other part type" }, manager.GetMatchingRules(row, Field).ConvertAll(r => r.Value));
		}
		finally
		{
			Directory.Delete(folder, true);
		}
	}

	[Fact]
	public void PropertyRulesAreTheDefaultAndValueRulesTheActiveOnes()
	{
		AutoFixRule value = Rule(SystemType.Pipes, "Fam", "Pipe", "DN50", "40");
		AutoFixRule property = Rule(SystemType.Pipes, "Fam", "Pipe", null, null);
		property.Type = AutoFixRule.RuleType.UseProperty;
		var rules = new List<AutoFixRule> { value, property };
		var manager = new AutoFixManager();
		// Although it is listed second, the UseProperty rule is the one FindFirstRule returns.
		// SelectActiveRules keeps only the UseValue rule, and FindRuleByName finds that rule by
		// its Symbol DN50.
		Assert.Same(property, manager.FindFirstRule(rules));
		Assert.Same(value, Assert.Single(manager.SelectActiveRules(rules)));
		Assert.Same(value, manager.FindRuleByName(rules, "DN50"));
	}

	[Fact]
	public void RemovingARuleRestoresTheOriginalValue()
	{
		var manager = new AutoFixManager();
		// A path under the temp folder named by a new GUID, so no earlier rules load.
		manager.LoadConfiguration(Path.GetTempPath() + Guid.NewGuid());
		AutoFixRule rule = Rule(SystemType.Pipes, "Fam", "Pipe", "DN50", "40");
		manager.AddRule(rule);
		DataRow row = EditorRow("Fam", "Pipe", "DN50");
		// Puts the row into the state an applied rule leaves. RemoveRule returns true, writes back
		// the Original value 20 and drops the rule from the configuration.
		row[Field] = "40 mm";
		Assert.True(manager.RemoveRule(rule, row));
		Assert.Equal("20 " + Unit, row[Field]);
		Assert.Empty(manager.Configuration.AutoFixRules);
	}

	[Fact]
	public void PropertyValueIsTheParameterInMillimetresTimesTheMultiplierPlusTheAddition()
	{
		var table = new DataTable();
		table.Columns.Add(StringTable.ra(-1999528772), typeof(double));
		// The parameter is stored in feet, and 50 / 304.8 ft is 50 mm. With multiplier 2 and
		// addition 10 that gives 50 * 2 + 10 = 110, with 1.1 it gives 55 + 10 = 65, and an empty
		// multiplier throws ArgumentNullException.
		DataRow row = table.Rows.Add(50 / 304.8);
		Assert.Equal(110, AutoFixForm.ComputeRawValue(row, "2", "10"));
		Assert.Equal(65, AutoFixForm.ComputeRawValue(row, "1.1", "10"));
		Assert.Throws<ArgumentNullException>(() => AutoFixForm.ComputeRawValue(row, "", "10"));
	}
}
