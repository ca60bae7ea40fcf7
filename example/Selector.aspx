<%@ Page Language="C#" %>
<!DOCTYPE html>
<script runat="server">
    // Shows the value the selector hands back.
    void Selector_ValueChanged(object sender, Telerik.Cms.Web.UI.ValueChangedEventArgs e)
    {
        chosen.Text = "Chosen feed: " + e.Value;
    }
</script>
<html>
<head runat="server">
    <title>Feed selector</title>
    <style>.selected { font-weight: bold; }</style>
</head>
<body>
    <form id="form" runat="server">
        <h1>Feed selector</h1>
        <rss:RssFeedSelector ID="selector" runat="server" OnValueChanged="Selector_ValueChanged" />
        <p><asp:Label ID="chosen" runat="server" /></p>
    </form>
</body>
</html>
