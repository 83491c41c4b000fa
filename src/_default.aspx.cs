/*
 * Hosts a Stimulsoft mobile report designer and supplies its data schema. On a non-postback load,
 * and when the designer's create-report handler runs, SetDataToReport reads a JSON list of
 * properties and turns it into an empty table inside a DataSet. It then registers that DataSet
 * with the report and synchronizes the report dictionary. A static helper returns the body of an
 * HTTP GET, and a private helper copies the request's cookies into a CookieContainer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Stimulsoft.Report.MobileDesign;
using Stimulsoft.Report;
using System.IO;
using Newtonsoft.Json.Linq;
using System.Net;
using System.Data;

namespace QuateTec
{
    public class _default : System.Web.UI.Page
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected StiMobileDesigner StiMobileDesigner1;

        /// <summary>
        /// Gives a report created in the designer the same schema as the one built in Page_Load.
        /// </summary>
        protected void StiMobileDesigner1_GetDataSetOnCreate(object sender, StiMobileDesigner.StiCreateReportEventArgs e)
        {
            SetDataToReport(e.Report);
        }
        
        private void SetDataToReport(StiReport report)
        {
            // The path is the physical folder of the current request plus
            // Data\propertiesEnum.json, and a missing file throws before any schema is built.
            var fileContent = File.ReadAllText(Server.MapPath(string.Empty) + "\\Data\\propertiesEnum.json");

            DataSet DS = new DataSet("Standard Point Report");
            DataTable DT = new DataTable("Point Properties");

            try
            {
                var properties = JArray.Parse(fileContent);
                foreach (var property in properties)
                {
                    string name = (string)property["name"];
                    // Spaces become underscores, so "Set Point" gives the column Set_Point, and
                    // two names that match after this make Columns.Add throw.
                    name = name.Replace(" ", "_");
                    string valueType = (string)property["valueType"];
                    // Float and undetermined map to decimal, MinSec to DateTime and Bool to bool,
                    // while any other or missing valueType gives a string column.
                    switch (valueType)
                    {
                        case "Float":
                            DT.Columns.Add(name, typeof(decimal));
                            break;
                        case "Bool":
                            DT.Columns.Add(name, typeof(bool));
                            break;
                        case "undetermined":
                            DT.Columns.Add(name, typeof(decimal));
                            break;
                        case "MinSec":
                            DT.Columns.Add(name, typeof(DateTime));
                            break;
                        default:
                            DT.Columns.Add(name);
                            break;
                    }
                }

                // The table gets columns only and never any rows.
                DS.Tables.Add(DT);
            }
            catch (Exception ex) { throw ex; }

            // Register data 
            report.RegData(DS);
            // Brings the report dictionary in line with the registered DataSet, so the designer
            // can list the table and its columns.
            report.Dictionary.Synchronize();
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // Create a new report
            if (Page == null || !Page.IsPostBack)
            {
                var report = new StiReport();
                this.SetDataToReport(report);
                this.StiMobileDesigner1.Report = report;
            }
        }

        /// <summary>
        /// Each call uses its own request. Returns "" when the body contains "No mrt file found",
        /// else the raw body.
        /// </summary>
        public static string PointProperties(string url)
        {
            var httpWebRequest = (HttpWebRequest)WebRequest.Create(url);
            httpWebRequest.ContentType = "application/json";
            httpWebRequest.Method = "GET";

            string result = string.Empty;
            HttpWebResponse httpResponse = (HttpWebResponse)httpWebRequest.GetResponse();

            using (StreamReader streamReader = new StreamReader(httpResponse.GetResponseStream()))
            {
                result = streamReader.ReadToEnd();
            }

            // A body holding this marker text counts as no content and becomes an empty string.
            if (result.Contains("No mrt file found"))
            {
                httpResponse.Close();
                httpWebRequest.Abort();
                return "";
            }
            return result;
        }

        private CookieContainer GetCookieContainer()
        {
            var result = new CookieContainer();
            var url = HttpContext.Current.Request.Url;

            for (int i = 0; i < Request.Cookies.Count; i++)
            {
                var hcookie = Request.Cookies[i];
                var cookie = new Cookie(hcookie.Name, hcookie.Value);
                // CookieContainer.Add rejects a cookie without a domain, so the request host is
                // used when none is set.
                cookie.Domain = hcookie.Domain == null ? url.Host : hcookie.Domain;
                result.Add(cookie);
            }

            return result;
        }
    }
}
