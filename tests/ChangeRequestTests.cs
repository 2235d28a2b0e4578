/*
 * End-to-end tests that drive the client site (port 8080) and the admin site (port 8081) through
 * Browser, then read nct_request directly through Db. Each test signs in as a seeded client, picks
 * a request type in ddlNCTType and clicks btnSearch. It then posts form changes the way a browser
 * would and checks rendered labels, field values, disabled buttons and stored rows. The saved text
 * is expected in upper case, and the compressed contact columns are decoded with UnGzip before
 * they are compared.
 */
using System.Linq;
using Xunit;

/// <summary>The five change requests, each on a client of its own in the seed.</summary>
public class ChangeRequestTests
{
    /// <summary>
    /// strType is the request type id as text, "1" to "5", which becomes the selected value of
    /// ddlNCTType.
    /// </summary>
    private static Browser Search(string strUserId, string strGroupId, string strType)
    {
        Browser client = Browser.SignIn(Browser.Client, strUserId, strGroupId);
        client.Post(new() { ["ddlNCTType"] = strType }, "btnSearch");
        return client;
    }

    /// <summary>
    /// The posted key of a radio button is its name attribute, not its id, so the name is read from
    /// the rendered element.
    /// </summary>
    private static string RadioName(Browser b, string strId) => b.Element(strId)["name"];

    [Fact]
    public void HoldingModeRequestIsSavedThenEditedInPlaceByTheAdmin()
    {
        Browser client = Search("C101", "G1", "1");
        Assert.Equal("Single", client.Span("lblExistHM"));
        // A client with no request yet gets a hidden status row.
        Assert.Contains("display:none", client.Element("trCRStatus")["style"]);

        // chkEditHoldMode has to be ticked for the edit to go through. " ravi " is expected back
        // trimmed and upper-cased.
        client.Post(new() { ["chkEditHoldMode"] = "on", ["rdblHoldingMode"] = "JO", ["txtMFSecAppFName"] = " ravi ", ["txtMFSecAppLName"] = "kumar" }, "btnSubmitHM");
        Assert.Equal("Details saved successfully", client.Span("lblHMMsg"));
        Assert.Equal("Pending", client.Span("lblCRStatus"));
        var rows = Db.Rows("SELECT nStatus, sHoldingMode, sSecFName, sSecLName, sModifiedBy FROM nct_request WHERE sUserId = 'C101' AND nNCTTypeId = 1");
        // Status 0 is shown as "Pending", and sModifiedBy records the client's own id.
        Assert.Equal(new object[] { 0, "JO", "RAVI", "KUMAR", "C101" }, rows.Single());

        Browser admin = Browser.SignIn(Browser.Admin, "A01", "G1");
        // The admin picks the client through the ClientIdSearch control, whose posted field names
        // carry the "ClientIdSearchUC$" prefix.
        admin.Post(new() { ["ddlNCTType"] = "1", ["ClientIdSearchUC$txtClientId"] = "C101", ["ClientIdSearchUC$ddlGroupId"] = "G1" }, "btnSearch");
        // The admin's form is prefilled from the pending request rather than from the client's
        // current data.
        Assert.Equal("RAVI", admin.Fields()["txtMFSecAppFName"]);
        admin.Post(new() { ["txtMFSecAppFName"] = "mohan" }, "btnSubmitHM");
        Assert.Equal("Details saved successfully", admin.Span("lblHMMsg"));
        rows = Db.Rows("SELECT sSecFName, sModifiedBy FROM nct_request WHERE sUserId = 'C101' AND nNCTTypeId = 1");
        // Single proves the admin's save updated the existing request instead of adding one, and
        // sModifiedBy now holds the admin's id.
        Assert.Equal(new object[] { "MOHAN", "A01" }, rows.Single());
    }

    [Fact]
    public void RejectedHoldingModeRequestIsEditableAndExportedExternalOneIsLocked()
    {
        Browser rejected = Search("C102", "G1", "1");
        Assert.Equal("Rejected", rejected.Span("lblCRStatus"));
        Assert.Equal("PAN of the second applicant does not match", rejected.Span("lblRejReason"));
        Assert.Contains("Edit Rejected Request", rejected.Html);
        // A rejected request's values, not the current ones, fill the form.
        Assert.Equal("AS", rejected.Fields()["rdblHoldingMode"]);
        Assert.Equal("ABCPS9999K", rejected.Fields()["txtMFSecAppPANNo"]);
        Assert.False(rejected.Element("btnSubmitHM").ContainsKey("disabled"));

        Browser exported = Search("C103", "G1", "1");
        Assert.Equal("Pending", exported.Span("lblCRStatus"));
        // A pending request that has already been exported leaves the submit button disabled.
        Assert.True(exported.Element("btnSubmitHM").ContainsKey("disabled"));
    }

    [Fact]
    public void DividendOptionRequestSwitchesTheHoldingToAnotherOptionOfItsScheme()
    {
        Browser client = Search("C104", "G1", "2");
        Assert.Contains("href", client.Element("gvNCTUnitHoldings_ctl02_lnkModify").Keys);
        // Only the first holding's Modify link is active, while the second renders without href.
        Assert.DoesNotContain("href", client.Element("gvNCTUnitHoldings_ctl03_lnkModify").Keys);

        // With no button named, Post raises a __doPostBack of the link. ctl02 is the grid's first
        // data row.
        client.Post(new(), strTarget: "gvNCTUnitHoldings$ctl02$lnkModify");
        Assert.Equal("Flexi Equity Fund - Growth", client.Span("lblExisSchemeName"));
        Assert.Equal("F1001", client.Span("lblExisFolioNo"));
        Assert.Equal("Growth", client.Span("lblDividendOption"));
        Assert.Contains("Flexi Equity Fund - Dividend Payout", client.Html);
        // No ctl04 row shows that exactly two other options are offered.
        Assert.Null(client.Element("gvUnitDetails_ctl04_rdblUnitOption"));

        client.Post(new() { [RadioName(client, "gvUnitDetails_ctl03_rdblUnitOption")] = "rdblUnitOption" }, "btnSubmitDiv");
        Assert.Equal("Details saved successfully", client.Span("lblHMMsg"));
        var rows = Db.Rows("SELECT nModSchemeCode, nExisSchemeCode, nExchCode, sFolioNo FROM nct_request WHERE sUserId = 'C104' AND nNCTTypeId = 2");
        // 103 is the chosen option and 101 the holding's current scheme, and the folio is carried
        // over.
        Assert.Equal(new object[] { 103, 101, 1, "F1001" }, rows.Single());

        // Reopening the same holding shows the saved request as pending.
        client.Post(new(), strTarget: "gvNCTUnitHoldings$ctl02$lnkModify");
        Assert.Equal("Pending", client.Span("lblCRStatus"));
    }

    [Fact]
    public void BankRequestMakesAnotherAccountTheDefaultForTheProduct()
    {
        Browser client = Search("C105", "G1", "3");
        Assert.Equal(new[] { "1", "2" }, client.Options("ddlProductType"));
        client.Post(new() { ["ddlProductType"] = "2" }, "btnSubmitProductType");
        Assert.Equal("State Bank", client.Span("lblExistDefBank"));
        Assert.True(client.Element("gvBankDetails_ctl02_rdoDefaultBank").ContainsKey("checked"));
        Assert.Equal("New", client.Span("lblCRStatus"));

        // Setting the first radio's key to null removes it from the post, which unticks that
        // radio, and the second radio is ticked instead.
        client.Post(new() { [RadioName(client, "gvBankDetails_ctl02_rdoDefaultBank")] = null, [RadioName(client, "gvBankDetails_ctl03_rdoDefaultBank")] = "rdoDefaultBank" }, "btnSubmitBkDet");
        Assert.Equal("Details saved successfully", client.Span("lblHMMsg"));
        var rows = Db.Rows("SELECT sBankId, sAccNo, sProductType, nStatus FROM nct_request WHERE sUserId = 'C105' AND nNCTTypeId = 3");
        // The product type is stored as the text "2", and the new request starts at status 0.
        Assert.Equal(new object[] { "B2", "2222000022", "2", 0 }, rows.Single());

        client.Post(new() { ["ddlProductType"] = "2" }, "btnSubmitProductType");
        Assert.Equal("Pending", client.Span("lblCRStatus"));
        // After saving, the requested bank, not the current default, is shown as chosen.
        Assert.True(client.Element("gvBankDetails_ctl03_rdoDefaultBank").ContainsKey("checked"));
    }

    [Fact]
    public void BankRequestForTheRequestedBankIsRefusedAndASingleAccountCannotChange()
    {
        Browser client = Search("C106", "G1", "3");
        client.Post(new() { ["ddlProductType"] = "2" }, "btnSubmitProductType");
        Assert.True(client.Element("gvBankDetails_ctl03_rdoDefaultBank").ContainsKey("checked"));
        // Posting unchanged resubmits the bank that C106's existing request already asks for.
        client.Post(new(), "btnSubmitBkDet");
        Assert.Equal("Please select a different default bank.", client.Span("lblHMMsg"));
        // Single proves the refused save added no second row.
        Assert.Single(Db.Rows("SELECT 1 FROM nct_request WHERE sUserId = 'C106' AND nNCTTypeId = 3"));

        Browser singleAccount = Search("C107", "G2", "3");
        singleAccount.Post(new() { ["ddlProductType"] = "1" }, "btnSubmitProductType");
        // With only one account there is nothing to switch to, so the submit button is disabled.
        Assert.True(singleAccount.Element("btnSubmitBkDet").ContainsKey("disabled"));
    }

    [Fact]
    public void NomineeRequestIsSavedThenEditedInPlace()
    {
        Browser client = Search("C108", "G1", "4");
        Assert.Equal("MEERA", client.Span("lblMFNomineeFName"));
        Assert.Equal("MEERA", client.Fields()["txtMFNomineeFName"]);
        // Dates are entered and stored as dd-MM-yyyy text.
        Assert.Equal("01-02-1990", client.Fields()["txtMFNomineeDOB"]);

        client.Post(new() { ["chkEditNomCR"] = "on", ["txtMFNomineeFName"] = "sita", ["txtMFNomineeDOB"] = "05-05-1985" }, "btnSubmitNomDet");
        Assert.Equal("Details saved successfully", client.Span("lblHMMsg"));
        Assert.Equal("Pending", client.Span("lblCRStatus"));
        Assert.Equal("SITA", client.Fields()["txtMFNomineeFName"]);
        // This second save, without chkEditNomCR, edits the same request. The single row then
        // holds both changes and keeps the existing dtNomDate and sRelation.
        client.Post(new() { ["txtMFNomineeLName"] = "rao" }, "btnSubmitNomDet");
        var rows = Db.Rows("SELECT NomineeFName, NomineeLName, NomineeDOB, dtNomDate, sRelation FROM nct_request WHERE sUserId = 'C108' AND nNCTTypeId = 4");
        Assert.Equal(new object[] { "SITA", "RAO", "05-05-1985", "15-06-2020", "WIFE" }, rows.Single());
    }

    [Fact]
    public void ContactRequestIsSavedWithTheEmailCompressed()
    {
        Browser client = Search("C109", "G1", "5");
        Assert.Equal("anil@example.com", client.Span("lblEmail"));
        Assert.Equal("9820012345", client.Span("lblMobileNo"));
        var fields = client.Fields();
        // The city, state and tax status dropdowns come preselected with the client's codes.
        Assert.Equal(new[] { "12 MG ROAD", "MUM", "MH", "01" }, new[] { fields["txtAdd1"], fields["ddlCity"], fields["ddlState"], fields["ddlTaxStatus"] });

        client.Post(new() { ["chkEditContDetails"] = "on", ["txtAdd1"] = "7 hill road", ["txtEmail"] = "new@example.com" }, "btnSubmitConDet");
        Assert.Equal("Details saved successfully", client.Span("lblHMMsg"));
        Assert.Equal("Pending", client.Span("lblCRStatus"));
        Assert.Equal("7 HILL ROAD", client.Fields()["txtAdd1"]);
        var row = Db.Rows("SELECT sAddress1, sEmail, sPhoneNo FROM nct_request WHERE sUserId = 'C109' AND nNCTTypeId = 5").Single();
        Assert.Equal("7 HILL ROAD", row[0]);
        Assert.Equal("new@example.com", Db.UnGzip((byte[])row[1]));
        // The phone number was not changed, yet it is still stored compressed.
        Assert.Equal("0222345678", Db.UnGzip((byte[])row[2]));
    }

    [Fact]
    public void ContactRequestWithoutAddressIsRefused()
    {
        Browser client = Search("C107", "G2", "5");
        Assert.Null(client.Element("lblExistingtaxStatus"));
        // C107 renders neither tax status label.
        Assert.Null(client.Element("lblModfiedtaxStatusVal"));

        client.Post(new() { ["chkEditContDetails"] = "on", ["txtAdd1"] = "" }, "btnSubmitConDet");
        Assert.Contains("Please enter the address.", client.Html);
        Assert.Equal("", client.Span("lblHMMsg"));
        // Validation stops the save: the message appears on the page, lblHMMsg stays empty and no
        // row is written.
        Assert.Empty(Db.Rows("SELECT 1 FROM nct_request WHERE sUserId = 'C107' AND nNCTTypeId = 5"));
    }
}
