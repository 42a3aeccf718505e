/*
 * Holds report settings in static fields and hands them to a ReportExporter when a report is
 * exported. The ShowReport overloads and InitializeReport fill in defaults for empty arguments and
 * store the values, and ExportReport reads them back through the getters. Because the state is
 * static, every caller shares one set of settings. The parent form given to the ShowReport
 * variants is what ExportReport attaches to the exporter, so those calls are expected before an
 * export.
 */
using System.IO;

using System.Windows.Forms;

internal sealed class ReportLauncher
{
    #region Fields: Static

    /// <summary>
    /// Set only by ShowReportWithOptions and passed to the exporter as its ParentForm.
    /// </summary>
    private static Form s_parent_form;
    private static string save_directory;
    private static string report_name;
    private static System.Drawing.Icon report_icon;
    private static string app_title;
    private static string product_name;
    private static string default_file_name;
    private static string report_file_name;
    private static string output_path;

    #endregion

    #region Constructors, Destructors

    /// <summary>
    /// Runs once before first use. The output path starts null, so ExportReport falls back to its
    /// own default, and the default file name starts as Default.
    /// </summary>
    static ReportLauncher()
    {
        save_directory = string.Empty;
        output_path = null;
        SetDefaultFileName("Default");
    }

    #endregion

    #region Methods: Static

    internal static string GetReportName()
    {
        return report_name;
    }

    internal static void SetReportName(string value)
    {
        report_name = value;
    }

    public static System.Drawing.Icon GetReportIcon()
    {
        return report_icon;
    }

    public static void SetReportIcon(System.Drawing.Icon value)
    {
        report_icon = value;
    }

    internal static string GetAppTitle()
    {
        return app_title;
    }

    internal static void SetAppTitle(string value)
    {
        app_title = value;
    }

    internal static string GetProductName()
    {
        return product_name;
    }

    internal static void SetProductName(string value)
    {
        product_name = value;
    }

    public static string GetDefaultFileName()
    {
        return default_file_name;
    }

    public static void SetDefaultFileName(string value)
    {
        default_file_name = value;
    }

    internal static string GetReportFileName()
    {
        return report_file_name;
    }

    internal static void SetReportFileName(string value)
    {
        report_file_name = value;
    }

    internal static string GetOutputPath()
    {
        return output_path;
    }

    internal static void SetOutputPath(string value)
    {
        output_path = value;
    }

    #endregion

    #region Methods2

    /// <summary>
    /// Both shorter overloads pass empty strings, so ShowReportWithOptions substitutes its defaults
    /// for the missing values.
    /// </summary>
    public static void ShowReport(Form parent_form, string directory_SAVE_TO, string parent_form_name)
    {
        ShowReportWithOptions(parent_form, directory_SAVE_TO, parent_form_name, string.Empty, string.Empty, string.Empty);
    }

    public static void ShowReportWithTitle(Form parent_form, string directory_SAVE_TO, string parent_form_name, string productName)
    {
        ShowReportWithOptions(parent_form, directory_SAVE_TO, parent_form_name, productName, string.Empty, string.Empty);
    }

    public static void ShowReportWithOptions(Form form_parent, string directory_SAVE_TO, string parent_form_name, string productName, string reportFileName, string outputPath)
    {
        // Empty or null arguments are replaced: the product name with the application's
        // ProductName, and the file name and output path with text built from parent_form_name.
        // For example, a form name Orders gives the output path please specify Orders.
        if (string.IsNullOrEmpty(productName))
        {
            productName = System.Windows.Forms.Application.ProductName;
        }
        if (string.IsNullOrEmpty(reportFileName))
        {
            reportFileName = "Here\x27s the current " + parent_form_name;
        }
        if (string.IsNullOrEmpty(outputPath))
        {
            outputPath = "please specify " + parent_form_name;
        }
        SetProductName(productName);
        SetReportFileName(reportFileName);
        SetOutputPath(outputPath);
        s_parent_form = form_parent;
        save_directory = directory_SAVE_TO;
        SetReportName(parent_form_name);
    }

    /// <summary>
    /// Unlike ShowReportWithOptions, this also sets the app title to the resolved product name and
    /// stores the icon and the default file name. It leaves the parent form and the report file
    /// name untouched, and it stores defaultFileName even when that is empty.
    /// </summary>
    internal static void InitializeReport(string reportName, string productName, string defaultFileName, string outputPath, System.Drawing.Icon reportIcon)
    {
        if (string.IsNullOrEmpty(productName))
        {
            productName = System.Windows.Forms.Application.ProductName;
        }

        if (string.IsNullOrEmpty(outputPath))
        {
            outputPath = "Here\x27s the " + "report " + reportName;
        }
        SetProductName(productName);
        SetAppTitle(productName);
        SetOutputPath(outputPath);
        SetReportName(reportName);
        SetReportIcon(reportIcon);
        SetDefaultFileName(defaultFileName);
    }

    /// <summary>
    /// The report name is stored first because the output-path fallback below is built from it.
    /// </summary>
    public static void ExportReport(string report_Name, bool outputReportForRawPrint, bool sendLogFile, bool appendLogTextToEmailBody)
    {
        SetReportName(report_Name);

        ReportExporter exporter = new ReportExporter();
        exporter.ParentForm = s_parent_form;

        // GetTempPath already ends with a separator, so this yields a Report subfolder path that
        // ends in a backslash.
        string directory = System.IO.Path.GetTempPath() + "Report\\";

        RegistrySettings.GetBasePath();

        if (string.IsNullOrEmpty(GetOutputPath()))
        {
            SetOutputPath("please specify " + GetReportName());
        }
        exporter.OnPromptToSendEmailEx(GetOutputPath(), directory, outputReportForRawPrint, sendLogFile, appendLogTextToEmailBody);
    }

    #endregion
}
