<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ChartTest.aspx.cs" Inherits="IxtaBex.Sites.ChartTest" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><meta charset="utf-8" />
    <title>चार्ट</title>
    <style>
        body { font: 13px sans-serif; margin: 10px; }
        #Chart text { font-size: 11px; }
        .legend span { display: inline-block; width: 12px; height: 12px; margin: 0 4px 0 12px; vertical-align: middle; }
    </style>
</head>
<body>
<form id="form1" runat="server">
    <h3 id="ChartTitle"></h3>
    <div class="legend" id="Legend"></div>
    <svg id="Chart" width="900" height="420" xmlns="http://www.w3.org/2000/svg"></svg>
    <div id="Status"></div>
    <script src="/Resources/Scripts/Chart.js"></script>
    <script>
        // LN names the one series: the method answers [labels, values].
        drawChart('ChartTest.aspx/getChartData', [1], [new URLSearchParams(location.search).get('LN')]);
    </script>
</form>
</body>
</html>
