<%@ Page Language="C#" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>RSS admin</title>
    <style>.error { color: #b00; } .message { color: #070; } .feed { border-top: 1px solid #ccc; }</style>
</head>
<body>
    <form id="form" runat="server">
        <h1><%= HttpUtility.HtmlEncode(panel.Title) %></h1>
        <rss:ControlPanel ID="panel" runat="server" />
    </form>
</body>
</html>
