<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="_default.aspx.cs" Inherits="QuateTec._default" %>
<%@ Register Assembly="Stimulsoft" Namespace="Stimulsoft.Report.MobileDesign" TagPrefix="cc1" %>
<form id="form1" runat="server">
    <cc1:StiMobileDesigner ID="StiMobileDesigner1" runat="server" OnCreateReport="StiMobileDesigner1_GetDataSetOnCreate" />
</form>
