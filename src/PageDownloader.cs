using System.Net;
using System.Text;
using System.Windows.Forms;

internal static class PageDownloader
{
    /// <summary>
    /// Returns the body of the page at url, or an empty text when it can't be fetched; with showError
    /// the failure is shown to the user first. Like UpdateManager.FileDownload, the system proxy is
    /// bypassed and no Windows credentials are sent.
    /// </summary>
    internal static string Download(string url, bool showError)
    {
        try
        {
            WebClient webClient = new WebClient();
            webClient.Proxy = null;
            webClient.UseDefaultCredentials = false;
            webClient.Encoding = Encoding.UTF8;
            return webClient.DownloadString(url);
        }
        catch (WebException e)
        {
            if (showError)
            {
                MessageBox.Show(url + "\n\n" + e.Message, Localizer.Translate("Parametric Construction Office Update", null), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            return string.Empty;
        }
    }
}
