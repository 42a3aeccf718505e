/*
 * Runs the region model's product, thickness and error rules against the example region the
 * constructor loads, on rows built by Row and read back through Result. Most facts call
 * ApplyProductRow or ResolveProductName and compare the columns they write. Others check
 * ConductivityMaterial parsing and text, the private error builder reached by reflection, the
 * method dialog, ThicknessSelectorControl, and the registry of recent methods keyed by a system's
 * shown path. Some facts change the loaded configuration, the general sizes or the document
 * ValueResolver uses, in place.
 */
using System.Data;
using System.Linq;
using System.Reflection;
using MelteTia.Data;
using Xunit;

// The region rules on the shipped example region (src/S1999532737/Example.xml). Rows carry the
// token columns the rules read and write, with the values of the pipes and ducts of
// example/model.txt.
public class RegionRulesTests
{
    private const string Pipes = "S1999527546", Ducts = "S1999527449", Straight = "S1999515172";
    private const string DomesticHotWater = "S1999527546S1999535166DomesticHotWater";

    /// <summary>
    /// Row fills these by position, so their order decides which argument lands in which column;
    /// the columns after the eleventh get no value from Row.
    /// </summary>
    private static readonly string[] Columns = {
        "S1999535666", "S1999535274", "S1999536117", "S1999536098", "S1999536084", "S1999507353", "S1999531333",
        "S1999528712", "S1999505853", "S1999531435", "S1999504297", "S1999507547", "S1999554395", "S1999554373", "S1999507440", "S1999507344",
        "S1999510779", "S1999510972", "S1999510674", "S1999535678" };

    /// <summary>
    /// xUnit makes a new instance for each fact, so the region model is cleared, the configuration
    /// file is loaded again and a new ColumnMapper is set before every fact.
    /// </summary>
    public RegionRulesTests()
    {
        AppState.SetRegionModel(null);
        InsulationCommand.LoadConfigurationFile();
        AppState.SetColumnMapper(new ColumnMapper(null));
    }

    private static DataRow Row(string kind, string classification, string classificationText, string size, string system, string shape, string partType, string diameter)
    {
        var table = new DataTable();
        foreach (string column in Columns) table.Columns.Add(column);
        DataRow row = table.NewRow();
        // In Columns order: kind, classification, its text, size, system, shape, part type and
        // diameter; then S1999505853 empty, the size again in S1999531435, and 0 in S1999504297,
        // the column the facts read as the result code.
        row.ItemArray = new object[] { kind, classification, classificationText, size, system, shape, partType, diameter, string.Empty, size, 0 };
        table.Rows.Add(row);
        return row;
    }

    /// <summary>
    /// The translated name of the default family entry, the family that takes its values from the
    /// configuration.
    /// </summary>
    private static string DefaultFamily => Localizer.Translate(StringTable.ra(-1999527690), null);

    // Family, product, method, inner diameter and thickness as ApplyProductRow writes them.
    private static object[] Result(DataRow row) => new[] { row["S1999554395"], row["S1999554373"], row["S1999507547"], row["S1999507440"], row["S1999505853"] };

    /// <summary>
    /// The diameter column holds a token rather than a number, and the results show it passed
    /// through unchanged as the inner diameter.
    /// </summary>
    private static DataRow RoundDuct() => Row(Ducts, "SupplyAir", "Supply Air", "250ø", "Mechanical Supply Air 1", "Round", Straight, "S1999531488");

    /// <summary>
    /// TryBuildCalcError is private, so it is invoked by reflection. Its last parameter is out, and
    /// reflection writes it back into the array, which is why the builder is read from
    /// parameters[3].
    /// </summary>
    private static ErrorMessageBuilder CalcError(int value, ConductivityMaterial method, object[] args)
    {
        var parameters = new object[] { value, method, args, null };
        bool isError = (bool)typeof(RegionModel).GetMethod("TryBuildCalcError", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(AppState.GetRegionModel(), parameters);
        Assert.True(isError);
        return (ErrorMessageBuilder)parameters[3];
    }

    // The editor's path: the default family entry takes family and method from the configuration
    // of the row's system path, and the method's extended table reads the row's columns.
    [Fact]
    public void PipesAndDuctsOfTheExampleModelGetProductAndThicknessWithTheDefaultFamily()
    {
        Assert.Equal("Example Region", AppState.GetRegionModel().GetRegionName());
        var configurations = AppState.GetRegionRepository().GetRegionConfigurations(AppState.GetRegion());
        Assert.Equal(new[] { "Economy", "Standard" }, configurations.Select(c => c.Name));
        Assert.Equal("PIPE-CLASS;50", configurations[0].GetCalculationMethods()[DomesticHotWater]);
        DataRow pipe = Row(Pipes, "DomesticHotWater", "Domestic Hot Water", "15 mmø", "Domestic Hot Water 1", "Round", Straight, "18");
        DataRow roundDuct = RoundDuct();
        DataRow rectangularDuct = Row(Ducts, "SupplyAir", "Supply Air", "400x200", "Mechanical Supply Air 1", "Rectangular", Straight, "S1999531488");

        // Each row passes no method, so family and method come from the configuration. The code
        // column stays 0 here, whereas the failing rows further down get codes such as 107.
        foreach (DataRow row in new[] { pipe, roundDuct, rectangularDuct })
        {
            AppState.GetRegionModel().ApplyProductRow(row, DefaultFamily, null);
            Assert.Equal("0", row["S1999504297"].ToString());
        }

        // The round and rectangular ducts share one system but get different families by shape:
        // Duct Wrap at 25 and Duct Board at 50. The pipe's inner diameter 18 is echoed, and its
        // thickness is 20.
        Assert.Equal(new object[] { "Foam Tube", "Foam Tube Straight", "PIPE-CLASS;100", "18", "20" }, Result(pipe));
        Assert.Equal(new object[] { "Duct Wrap", "Duct Wrap Mat", "DUCT-AIR", "S1999531488", "25" }, Result(roundDuct));
        Assert.Equal(new object[] { "Duct Board", "Duct Board", "DUCT-AIR", "S1999531488", "50" }, Result(rectangularDuct));
    }

    [Fact]
    public void AChosenFamilyAndMethodReplaceTheDefaultsAndADuctWithoutMethodGetsTheProductDefault()
    {
        DataRow pipe = Row(Pipes, "DomesticHotWater", "Domestic Hot Water", "15 mmø", "Domestic Hot Water 1", "Round", Straight, "46");
        // A chosen family and method are used as given: Wool Shell with PIPE-CLASS;50 at diameter
        // 46 gives 20. A duct given a family but no method keeps an empty method and gets
        // thickness 40.
        AppState.GetRegionModel().ApplyProductRow(pipe, "Wool Shell", ConductivityMaterial.Parse("PIPE-CLASS;50"));
        Assert.Equal(new object[] { "Wool Shell", "Wool Shell", "PIPE-CLASS;50", "46", "20" }, Result(pipe));

        DataRow duct = RoundDuct();
        AppState.GetRegionModel().ApplyProductRow(duct, "Duct Wrap", null);
        Assert.Equal("0", duct["S1999504297"].ToString());
        Assert.Equal(new object[] { "Duct Wrap", "Duct Wrap Mat", string.Empty, "S1999531488", "40" }, Result(duct));
    }

    // A path configured without a method: the default family gives the duct its configured
    // default thickness, and an earlier error on the row is cleared.
    [Fact]
    public void ADuctWithTheDefaultFamilyAndNoMethodGetsTheDefaultThicknessAndNoOldError()
    {
        // Sets the supply-air path's method to the token that ConductivityMaterial.Parse reads as
        // no method, as MethodTextReadsBackAsTheSameMethod shows. The first call, with Foam Tube
        // on a duct, leaves the error values FailuresGiveTheirCodesAndTexts checks for the same
        // call, and the second call, with the default family, must overwrite them.
        AppState.GetRegionModel().RegionConfig.GetCalculationMethods()["S1999527449S1999535166SupplyAir"] = "S1999531488";
        DataRow duct = RoundDuct();
        AppState.GetRegionModel().ApplyProductRow(duct, "Foam Tube", null);
        AppState.GetRegionModel().ApplyProductRow(duct, DefaultFamily, null);
        Assert.Equal(new object[] { "Duct Wrap", "Duct Wrap Mat", string.Empty, "S1999531488", "40" }, Result(duct));
        Assert.Equal(new object[] { "0", string.Empty, string.Empty }, new[] { duct["S1999504297"].ToString(), duct["S1999510779"], duct["S1999510674"] });
    }

    [Fact]
    public void StraightPiecesAndFittingsGetTheProductOfTheirPartType()
    {
        RegionModel model = AppState.GetRegionModel();
        int code = 0;
        ErrorSink sink = null;
        // A straight piece and an elbow get the family's product for their part type and leave the
        // code at 0. The code is passed by ref, so it is reset after the Tee's 108, and the Wye's
        // assert then sees only its own 106.
        Assert.Equal("Foam Tube Straight", model.ResolveProductName(Row(Pipes, "DomesticHotWater", "Domestic Hot Water", "15 mmø", "Domestic Hot Water 1", "Round", Straight, "18"), "Foam Tube", ref code, ref sink));
        Assert.Equal("Foam Tube Elbow", model.ResolveProductName(Row(Pipes, "DomesticHotWater", "Domestic Hot Water", "15 mmø", "Domestic Hot Water 1", "Round", "Elbow", "18"), "Foam Tube", ref code, ref sink));
        Assert.Equal(0, code);

        model.ResolveProductName(Row(Pipes, "DomesticHotWater", "Domestic Hot Water", "15 mmø", "Domestic Hot Water 1", "Round", "Tee", "18"), "Foam Tube", ref code, ref sink);
        Assert.Equal(108, code);
        code = 0;
        model.ResolveProductName(Row(Pipes, "DomesticHotWater", "Domestic Hot Water", "15 mmø", "Domestic Hot Water 1", "Round", "Wye", "18"), "Foam Tube", ref code, ref sink);
        Assert.Equal(106, code);
    }

    // The table row of the nearest bound at or above the row's diameter: a diameter on a bound
    // takes that bound's row, not the next one.
    [Fact]
    public void ADiameterOnARowsBoundTakesThatRow()
    {
        ConductivityMaterial method = ConductivityMaterial.Parse(AppState.GetRegionModel().RegionConfig.GetCalculationMethods()[DomesticHotWater]);
        object[] errorArgs = null;
        DataRow pipe = Row(Pipes, "DomesticHotWater", "Domestic Hot Water", "15 mmø", "Domestic Hot Water 1", "Round", Straight, "22");
        // 22 lies on a bound of the example table, and 20 is the thickness of that bound's own
        // row.
        Assert.Equal(20, method.GetCalcResult(pipe, new object[] { "Foam Tube Straight", string.Empty }, ref errorArgs));
    }

    [Fact]
    public void FailuresGiveTheirCodesAndTexts()
    {
        DataRow row = RoundDuct();
        // The round duct with Foam Tube and no method records code 107, a token in the thickness
        // column and token texts in the message columns.
        AppState.GetRegionModel().ApplyProductRow(row, "Foam Tube", null);
        Assert.Equal("107", row["S1999504297"].ToString());
        Assert.Equal("S1999529070", row["S1999505853"]);
        Assert.EndsWith("S1999524796", row["S1999507344"].ToString());
        Assert.Equal("S1999506364", row["S1999510779"]);
        Assert.Equal("S1999533068", row["S1999510674"]);

        ConductivityMaterial method = ConductivityMaterial.Parse("PIPE-CLASS;50");
        row = Row(Pipes, "DomesticHotWater", "Domestic Hot Water", "15 mmø", "Domestic Hot Water 1", "Round", Straight, "150");
        // With PIPE-CLASS;50, diameter 150 records 111 with thickness 0, and diameter 12 records
        // 116 with a message that no insulation is needed.
        AppState.GetRegionModel().ApplyProductRow(row, "Foam Tube", method);
        Assert.Equal("111", row["S1999504297"].ToString());
        Assert.Equal("0", row["S1999505853"]);
        Assert.EndsWith("S1999533387", row["S1999507344"].ToString());

        row = Row(Pipes, "DomesticHotWater", "Domestic Hot Water", "15 mmø", "Domestic Hot Water 1", "Round", Straight, "12");
        AppState.GetRegionModel().ApplyProductRow(row, "Foam Tube", method);
        Assert.Equal("116", row["S1999504297"].ToString());
        Assert.EndsWith("No insulation is needed for this size.", row["S1999507344"].ToString());

        method = ConductivityMaterial.Parse("PIPE-CLASS;100");
        // Each AppState result value goes through the private builder to its own code: NotFound to
        // 196, NoValue to 199 and NoFormula to 104.
        Assert.Equal(196, CalcError(AppState.NotFound, method, null).GetCode());
        Assert.Equal(199, CalcError(AppState.NoValue, method, null).GetCode());
        Assert.Equal(104, CalcError(AppState.NoFormula, method, null).GetCode());
    }

    [Fact]
    public void MethodTextReadsBackAsTheSameMethod()
    {
        // Two alternatives joined by | come back unchanged through a parse, GetText and a second
        // parse, and GetProductNames lists the products of both in order. Parse gives null for
        // that bare token and for whitespace.
        ConductivityMaterial method = ConductivityMaterial.Parse("PIPE-CLASS;50|DUCT-AIR");
        Assert.Equal("PIPE-CLASS;50|DUCT-AIR", ConductivityMaterial.Parse(method.GetText()).GetText());
        Assert.Equal(new[] { "Foam Tube", "Wool Shell", "Duct Wrap", "Duct Board" }, method.GetProductNames());
        Assert.Null(ConductivityMaterial.Parse("S1999531488"));
        Assert.Null(ConductivityMaterial.Parse(" "));
    }

    // A listed, non-numeric parameter is written as its position among the values the dialog
    // offers and read back as the value at that position.
    [Fact]
    public void AListedParameterIsKeptAsItsPositionInTheOfferedValues()
    {
        // Marks the first parameter of PIPE-CLASS as non-numeric on the loaded model, so the 1 in
        // the method text is read as a position. GetText keeps it as 1, while ToString shows 100,
        // the value at that position.
        AppState.GetRegionModel().GeneralSizes.Single(s => s.SelectionId == "PIPE-CLASS").NumericFlags[0] = false;
        ConductivityMaterial method = ConductivityMaterial.Parse("PIPE-CLASS;1");
        Assert.Equal("PIPE-CLASS;1", method.GetText());
        Assert.Contains("S1999513228100", method.ToString());
    }

    // The calculation-method dialog the editors open: the method given is checked with its
    // class, and OK gives back a method with the class picked in the dialog.
    [Fact]
    public void TheMethodDialogShowsTheGivenMethodAndReturnsThePickedOne()
    {
        // Show creates the form's controls, and the selector is the first control of the form's
        // single FlowLayoutPanel. The preselected method marks the selector as selected with 50 on
        // its first level; changing that level to 100 and pressing the accept button makes
        // GetResult give PIPE-CLASS;100.
        IToggleable dialog = ProductDialogFactory.Create(Product.SystemType.Pipes);
        var form = (System.Windows.Forms.Form)dialog;
        dialog.SetEditing(true);
        dialog.SelectMethods(ConductivityMaterial.Parse("PIPE-CLASS;50"));
        form.Show();
        var selector = (ThicknessSelectorControl)form.Controls.OfType<System.Windows.Forms.FlowLayoutPanel>().Single().Controls[0];
        Assert.True(selector.IsSelected());
        Assert.Equal("50", selector.LevelComboBoxes[0].SelectedItem);

        selector.LevelComboBoxes[0].SelectedItem = "100";
        ((System.Windows.Forms.IButtonControl)form.AcceptButton).PerformClick();
        form.Close();

        Assert.Equal("PIPE-CLASS;100", dialog.GetResult().GetText());
    }

    // A four-level method on the example pipe table: the second level lists 99, which no row has.
    // Picking it leaves the third level without a value; the fourth can still be changed, and then
    // offers what is left: nothing.
    [Fact]
    public void ALaterLevelCanBeChangedAfterARefillLeftALevelWithoutValue()
    {
        var selector = new ThicknessSelectorControl();
        // Values gives each level's starting choice. With those choices, the fourth level first
        // offers 10 and 22 from the example pipe table.
        selector.LoadThickness(new ProductSelector
        {
            SelectionId = "PIPE-CLASS",
            ParameterNames = new[] { "Inner", "Thickness", "Class", "Diameter" },
            ColumnHeaders = new[] { "Inner", "Thickness", "Param4", "S1999532322" },
            ColumnValues = new object[] { "0", "20\",\"99", "50\",\"100", string.Empty },
            Values = new[] { "0", "20", "100", string.Empty },
            NumericFlags = new[] { true, true, true, true }
        });
        Assert.Equal(new object[] { "10", "22" }, selector.LevelComboBoxes[3].Items.Cast<object>());

        selector.LevelComboBoxes[1].SelectedItem = "99";
        Assert.Null(selector.LevelComboBoxes[2].SelectedItem);
        selector.LevelComboBoxes[3].SelectedItem = "22";

        Assert.Empty(selector.LevelComboBoxes[3].Items);
    }

    // The editors list a system's recent methods by its shown path: the localized category and
    // the classification text of the document. The method the configuration names is listed there.
    [Fact]
    public void TheMethodAConfigurationNamesIsListedUnderTheSystemsShownPath()
    {
        // An English document with one hot-water piping system type named Domestic Hot Water
        // supplies the classification's shown text. ReloadConfigurations(false) rebuilds the
        // registry once ValueResolver has the document.
        var document = new Autodesk.Revit.DB.Document("Rules.rvt", new Autodesk.Revit.ApplicationServices.Application(Autodesk.Revit.ApplicationServices.LanguageType.English_USA));
        document.AddElement(new Autodesk.Revit.DB.Plumbing.PipingSystemType("Domestic Hot Water", Autodesk.Revit.DB.MEPSystemClassification.DomesticHotWater));
        ValueResolver.SetDocument(document);
        AppState.GetRegionModel().ReloadConfigurations(false);

        // NormalizeKeyFamily turns the internal key into the shown path: the translated Pipes
        // token, then S1999535166, then the document's text for the classification.
        string path = RegionModel.NormalizeKeyFamily(DomesticHotWater, null);
        Assert.StartsWith(Localizer.Translate(Pipes, null) + "S1999535166Domestic Hot Water", path);
        Assert.Contains(AppState.GetRegionModel().ConfigRegistry.GetItems(path), method => method.GetText() == "PIPE-CLASS;100");
    }
}
