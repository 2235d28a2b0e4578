/*
 * Both sites are tested through Browser sessions: each signs in, posts form fields with a named
 * button, then reads spans, option lists and element presence from the returned page. Each Browser
 * keeps its page between calls, so a later post in a test builds on the earlier ones. Expected
 * message texts are read from the messages table through Db.
 */
using System.Collections.Generic;
using Xunit;

/// <summary>Opening the page on both sites, and the search.</summary>
public class SiteTests
{
    [Fact]
    public void ClientSiteOpensWithTheTypesTheClientsProductsAllow()
    {
        // An anonymous session is expected to be sent to the sign-in stub first, and an unknown
        // user id must be refused there.
        Browser anonymous = new Browser(Browser.Client);
        anonymous.Get(Browser.PagePath);
        Assert.Contains("/stubs/SignIn.aspx", anonymous.Url);
        anonymous.Post(new() { ["txtUserId"] = "NOSUCH", ["txtGroupId"] = "G1" }, "btnSignIn");
        Assert.Equal("No such user in that group.", anonymous.Span("lblMsg"));

        Browser mfClient = Browser.SignIn(Browser.Client, "C101", "G1");
        // C101 in G1 is expected to get every type value, while C107 in G2 below gets only 3 and
        // 5.
        Assert.Equal(new List<string> { "1", "2", "3", "4", "5" }, mfClient.Options("ddlNCTType"));
        mfClient.Post(new() { ["ddlNCTType"] = "5" }, "btnSearch");
        Assert.Equal(3, mfClient.Options("ddlState").Count);
        Assert.Equal(4, mfClient.Options("ddlCity").Count);
        Assert.Equal(3, mfClient.Options("ddlTaxStatus").Count);

        Browser otherClient = Browser.SignIn(Browser.Client, "C107", "G2");
        Assert.Equal(new List<string> { "3", "5" }, otherClient.Options("ddlNCTType"));
    }

    [Fact]
    public void AdminSiteShowsTheClientSearchAndHidesSubmitsWithoutACL82()
    {
        // The query string opens a client, group and type directly; the test name ties the submit
        // button being there for A01 but not for A02 to ACL82.
        Browser admin = Browser.SignIn(Browser.Admin, "A01", "G1", Browser.PagePath + "?UserId=C109&GroupId=G1&Type=5");
        Assert.Equal(new List<string> { "G1", "G2" }, admin.Options("ClientIdSearchUC_ddlGroupId"));
        Assert.Equal("C109", admin.Span("lblExisClientId"));
        Assert.Equal("12 MG ROAD", admin.Span("lblAdd1"));
        Assert.NotNull(admin.Element("btnSubmitConDet"));

        Browser readOnlyAdmin = Browser.SignIn(Browser.Admin, "A02", "G1", Browser.PagePath + "?UserId=C109&GroupId=G1&Type=5");
        Assert.Equal("12 MG ROAD", readOnlyAdmin.Span("lblAdd1"));
        Assert.Null(readOnlyAdmin.Element("btnSubmitConDet"));
        // Names containing $ are the posted names of controls inside ClientIdSearchUC, while ids
        // read back use an underscore.
        readOnlyAdmin.Post(new() { ["ddlNCTType"] = "2", ["ClientIdSearchUC$txtClientId"] = "C104" }, "btnSearch");
        Assert.Contains("Flexi Equity Fund - Growth", readOnlyAdmin.Html);
        Assert.DoesNotContain("lnkModify", readOnlyAdmin.Html);
    }

    [Fact]
    public void SearchChecksTheClientAndItsProductOnTheAdminSite()
    {
        Browser admin = Browser.SignIn(Browser.Admin, "A01", "G1");
        // C999 should give WA287 and no address panel; C107 asking for type 1 should give WA291,
        // since its type list holds only 3 and 5.
        admin.Post(new() { ["ddlNCTType"] = "5", ["ClientIdSearchUC$txtClientId"] = "C999", ["ClientIdSearchUC$ddlGroupId"] = "G1" }, "btnSearch");
        Assert.Equal(Db.Rows("SELECT sMsgText FROM messages WHERE sMsgCode = 'WA287'")[0][0], admin.Span("lblmessage"));
        Assert.Null(admin.Element("lblAdd1"));

        admin.Post(new() { ["ddlNCTType"] = "1", ["ClientIdSearchUC$txtClientId"] = "C107", ["ClientIdSearchUC$ddlGroupId"] = "G2" }, "btnSearch");
        Assert.Equal(Db.Rows("SELECT sMsgText FROM messages WHERE sMsgCode = 'WA291'")[0][0], admin.Span("lblmessage"));
        Assert.Null(admin.Element("lblExistHM"));

        // Only the type is posted here, so the assertions expect C107 and G2 from the previous
        // search to stay in the form.
        admin.Post(new() { ["ddlNCTType"] = "5" }, "btnSearch");
        Assert.Equal("", admin.Span("lblmessage"));
        Assert.Equal("C107", admin.Span("lblExisClientId"));
        Assert.Equal("bina@example.com", admin.Span("lblEmail"));

        Browser client = Browser.SignIn(Browser.Client, "C108", "G1");
        client.Post(new() { ["ddlNCTType"] = "4" }, "btnSearch");
        Assert.Equal("C108", client.Span("lblExisClientId"));
        Assert.Equal("MEERA", client.Span("lblMFNomineeFName"));
    }
}
