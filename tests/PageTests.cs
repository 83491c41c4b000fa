/*
 * SiteFixture starts the site with start.sh in a new session, polls the URL until it answers, and
 * kills the site's process group when disposed. Through IClassFixture, both PageTests share that
 * one running site. The first test checks that a plain GET lists each expected table heading and
 * typed column. The second posts the page's view state back with the designer's button field,
 * which asks for a new report, and checks that the same list appears again.
 */
using System;
using System.Collections.Specialized;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

// Starts the site as the README does and stops it by killing its process group.
public class SiteFixture : IDisposable
{
    public const string Url = "http://127.0.0.1:8080/";
    private Process site;

    public SiteFixture()
    {
        var root = AppDomain.CurrentDomain.BaseDirectory;
        while (!File.Exists(Path.Combine(root, "start.sh"))) root = Path.GetDirectoryName(root);
        // setsid runs start.sh in a new session, so the site and its children share one process
        // group that Dispose signals as a whole with "kill -- -Id".
        site = Process.Start(new ProcessStartInfo("setsid", "./start.sh") { WorkingDirectory = root, UseShellExecute = false });
        // The loop retries once a second: the 61st failed download (i == 60) rethrows, so startup
        // may take about a minute before the fixture fails.
        for (int i = 0; ; i++)
        {
            try { new WebClient().DownloadString(Url); return; }
            catch (WebException) { if (i == 60) throw; Thread.Sleep(1000); }
        }
    }

    public void Dispose()
    {
        Process.Start("kill", "-- -" + site.Id).WaitForExit();
    }
}

public class PageTests : IClassFixture<SiteFixture>
{
    private static readonly string[] Listed = { "<h3>Point Properties</h3>", "Present_Value (Decimal)",
        "Out_Of_Service (Boolean)", "Relinquish_Default (Decimal)", "Time_Delay (DateTime)", "Object_Name (String)" };

    [Fact]
    public void OpeningThePageListsThePointPropertiesWithTheirTypes()
    {
        var html = new WebClient().DownloadString(SiteFixture.Url);
        foreach (var text in Listed) Assert.Contains(text, html);
    }

    [Fact]
    public void NewReportListsThePointPropertiesAgain()
    {
        var html = new WebClient().DownloadString(SiteFixture.Url);
        // Reads the hidden __VIEWSTATE field out of the first response so the POST is accepted as
        // a post-back of that page.
        var viewState = Regex.Match(html, "id=\"__VIEWSTATE\" value=\"([^\"]*)\"").Groups[1].Value;
        // The field name StiMobileDesigner1 matches the designer's submit input, whose name is its
        // UniqueID, so ASP.NET treats the post as that control's post-back event.
        var form = new NameValueCollection { { "__VIEWSTATE", viewState }, { "StiMobileDesigner1", "New report" } };
        var reply = Encoding.UTF8.GetString(new WebClient().UploadValues(SiteFixture.Url, form));
        foreach (var text in Listed) Assert.Contains(text, reply);
    }
}
