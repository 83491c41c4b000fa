// Stand-in for the report designer library, which no registry serves here: it keeps registered data
// and renders the report dictionary's data sources and columns as plain HTML.
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Stimulsoft.Report
{
    public class StiReport
    {
        internal List<DataSet> DataSets = new List<DataSet>();
        public StiDictionary Dictionary { get; private set; }

        public StiReport()
        {
            Dictionary = new StiDictionary(this);
        }

        public void RegData(DataSet dataSet)
        {
            DataSets.Add(dataSet);
        }
    }

    public class StiDictionary
    {
        private StiReport report;
        public List<DataTable> DataSources = new List<DataTable>();

        internal StiDictionary(StiReport report)
        {
            this.report = report;
        }

        public void Synchronize()
        {
            foreach (var dataSet in report.DataSets)
                foreach (DataTable table in dataSet.Tables)
                    if (!DataSources.Contains(table)) DataSources.Add(table);
        }
    }
}

namespace Stimulsoft.Report.MobileDesign
{
    public class StiMobileDesigner : WebControl, IPostBackEventHandler
    {
        public class StiCreateReportEventArgs : EventArgs
        {
            public StiReport Report { get; set; }
        }

        public StiReport Report { get; set; }
        public event EventHandler<StiCreateReportEventArgs> CreateReport;

        public void RaisePostBackEvent(string eventArgument)
        {
            var e = new StiCreateReportEventArgs { Report = new StiReport() };
            if (CreateReport != null) CreateReport(this, e);
            Report = e.Report;
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            writer.Write("<input type=\"submit\" name=\"" + UniqueID + "\" value=\"New report\" />");
            if (Report == null) return;
            foreach (var table in Report.Dictionary.DataSources)
            {
                writer.Write("<h3>" + HttpUtility.HtmlEncode(table.TableName) + "</h3><ul>");
                foreach (DataColumn column in table.Columns)
                    writer.Write("<li>" + HttpUtility.HtmlEncode(column.ColumnName + " (" + column.DataType.Name + ")") + "</li>");
                writer.Write("</ul>");
            }
        }
    }
}
