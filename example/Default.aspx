<%@ Page Language="C#" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Example site</title>
</head>
<body>
    <form id="form" runat="server">
        <h1>Example site</h1>
        <p><rss:RssFeed ID="newsFeed" runat="server" NavigateUrl="~/news.rss" Text="Site news (RSS)" /></p>
        <p><a href="Admin.aspx">RSS admin panel</a> | <a href="Selector.aspx">Feed selector</a></p>
    </form>
</body>
</html>
