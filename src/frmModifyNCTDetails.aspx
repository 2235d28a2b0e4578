<%@ Page Language="C#" AutoEventWireup="true" CodeFile="frmModifyNCTDetails.aspx.cs" Inherits="frmModifyNCTDetails" %>
<%@ Register Src="ClientIdSearch.ascx" TagPrefix="uc" TagName="ClientIdSearch" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Modify NCT Details</title>
    <style type="text/css">
        .tcB { color: blue; }
        .tcR { color: red; }
    </style>
    <script type="text/javascript">
        // Shows the change-request cell while its edit box is ticked.
        function funcShowCR(strChkId, strTdId) {
            document.getElementById(strTdId).style.display = document.getElementById(strChkId).checked ? 'block' : 'none';
        }
        // Joint and Anyone holdings have second and third applicants; Single has none.
        function funcHoldingMode() {
            var rdoChecked = document.querySelector('#rdblHoldingMode input:checked');
            document.getElementById('divMFApplicantDetails1').style.display = rdoChecked && rdoChecked.value != 'SI' ? 'block' : 'none';
        }
        // nRow is the grid row's index plus 2, that is the table row's index plus 1 (row 0 is the header).
        function funcSetGridCheck(strGridId, nRow) {
            var rows = document.getElementById(strGridId).rows;
            for (var i = 1; i < rows.length; i++) {
                var inputs = rows[i].getElementsByTagName('input');
                for (var j = 0; j < inputs.length; j++) {
                    if (inputs[j].type == 'radio') inputs[j].checked = (i == nRow - 1);
                }
            }
        }
        function funcSetDefaultCheck(nRow) { funcSetGridCheck('gvBankDetails', nRow); }
        function funcSetDividentCheck(nRow) { funcSetGridCheck('gvUnitDetails', nRow); }
        function ConfDividendOption(strHasSysPlans) {
            var strMsg = 'Submit the change of dividend option?';
            if (strHasSysPlans == 'True') strMsg = 'Systematic plans are registered on this holding. ' + strMsg;
            return confirm(strMsg);
        }
    </script>
</head>
<body>
<form id="form1" runat="server">
    <input type="hidden" id="hdnNCTId" runat="server" />
    <input type="hidden" id="hdnIsMFAllowed" runat="server" />
    <input type="hidden" id="hdnDefaultBk" runat="server" />
    <input type="hidden" id="hidDate" runat="server" />
    <table>
        <tr>
            <td>Request Type <asp:DropDownList ID="ddlNCTType" runat="server" /></td>
            <td id="tdClientIdUC" runat="server" visible="false"><uc:ClientIdSearch ID="ClientIdSearchUC" runat="server" /> (<%= strGroupIdText %>)</td>
            <td id="tdClientIdSpace" runat="server" visible="false">&nbsp;</td>
            <td><asp:Button ID="btnSearch" runat="server" Text="Search" OnClick="btnSearch_Click" /></td>
        </tr>
    </table>
    <asp:Label ID="lblmessage" runat="server" CssClass="tcR" />
    <table id="tblExistClientId" runat="server" visible="false">
        <tr runat="server">
            <td runat="server">Client Id: <asp:Label ID="lblExisClientId" runat="server" /></td>
            <td id="td1" runat="server" visible="false"><asp:Label ID="lblHMMsg" runat="server" /></td>
        </tr>
    </table>
    <table>
        <tr id="trCRStatus" runat="server" style="display:none"><td runat="server">Status: <asp:Label ID="lblCRStatus" runat="server" /></td></tr>
        <tr id="trRejReason" runat="server" visible="false"><td runat="server">Reject Reason: <asp:Label ID="lblRejReason" runat="server" /></td></tr>
    </table>
    <asp:MultiView ID="mvNCTDetails" runat="server" Visible="false">
        <asp:View ID="vwHoldingMode" runat="server">
            <table>
                <tr><td>
                    Holding Mode: <asp:Label ID="lblExistHM" runat="server" />
                    <div id="divMFApplicantDetails" runat="server">
                        Second Applicant: <asp:Label ID="lblMFSecAppFName" runat="server" /> <asp:Label ID="lblMFSecAppLName" runat="server" />
                        PAN <asp:Label ID="lblMFSecAppPANNo" runat="server" /> Form60 <asp:Label ID="lblMFSecAppForm60" runat="server" /><br />
                        Third Applicant: <asp:Label ID="lblMFTrdAppFName" runat="server" /> <asp:Label ID="lblMFTrdAppLName" runat="server" />
                        PAN <asp:Label ID="lblMFTrdAppPANNo" runat="server" /> Form60 <asp:Label ID="lblMFTrdAppForm60" runat="server" />
                    </div>
                    <asp:CheckBox ID="chkEditHoldMode" runat="server" onclick="funcShowCR('chkEditHoldMode', 'tdCRHoldMode')" />
                </td></tr>
                <tr><td id="tdCRHoldMode" runat="server" style="display:none">
                    <asp:RadioButtonList ID="rdblHoldingMode" runat="server" RepeatDirection="Horizontal" onclick="funcHoldingMode()">
                        <asp:ListItem Value="SI" Text="Single" Selected="True" />
                        <asp:ListItem Value="JO" Text="Joint" />
                        <asp:ListItem Value="AS" Text="Anyone" />
                    </asp:RadioButtonList>
                    <div id="divMFApplicantDetails1" runat="server" style="display:none">
                        Second Applicant: First Name <asp:TextBox ID="txtMFSecAppFName" runat="server" /> Last Name <asp:TextBox ID="txtMFSecAppLName" runat="server" />
                        PAN <asp:TextBox ID="txtMFSecAppPANNo" runat="server" MaxLength="10" /> <asp:CheckBox ID="chkMFSecAppForm60" runat="server" Text="Form60" /><br />
                        Third Applicant: First Name <asp:TextBox ID="txtMFTrdAppFName" runat="server" /> Last Name <asp:TextBox ID="txtMFTrdAppLName" runat="server" />
                        PAN <asp:TextBox ID="txtMFTrdAppPANNo" runat="server" MaxLength="10" /> <asp:CheckBox ID="chkMFTrdAppForm60" runat="server" Text="Form60" />
                    </div>
                    <asp:Button ID="btnSubmitHM" runat="server" Text="Submit" OnClick="btnSubmitHM_Click" />
                </td></tr>
            </table>
        </asp:View>
        <asp:View ID="vwDividendOption" runat="server">
            <asp:GridView ID="gvNCTUnitHoldings" runat="server" AutoGenerateColumns="false" DataKeyNames="nSchemeCode,sAMCCode,sAMCSchemeCode,sOptionCode,SysCount"
                OnRowDataBound="gvNCTUnitHoldings_RowDataBound" OnRowCommand="gvNCTUnitHoldings_RowCommand">
                <Columns>
                    <asp:TemplateField><ItemTemplate><asp:LinkButton ID="lnkModify" runat="server" CommandName="Modify" Text="Modify" /></ItemTemplate></asp:TemplateField>
                    <asp:BoundField DataField="sAMCCode" HeaderText="AMCCode" />
                    <asp:BoundField DataField="sAMCSchemeCode" HeaderText="AMCSchemeCode" />
                    <asp:BoundField DataField="sSchemeName" HeaderText="SchemeName" />
                    <asp:BoundField DataField="nUnits" HeaderText="Units" />
                    <asp:BoundField DataField="SysCount" HeaderText="SysCount" />
                    <asp:BoundField DataField="sOption" HeaderText="DividendOption" />
                    <asp:BoundField DataField="sFolioNo" HeaderText="FolioNo" />
                </Columns>
            </asp:GridView>
            <div id="divUnitDetails" runat="server" visible="false">
                Scheme: <asp:Label ID="lblExisSchemeName" runat="server" /> Folio No: <asp:Label ID="lblExisFolioNo" runat="server" />
                Dividend Option: <asp:Label ID="lblDividendOption" runat="server" />
                <input type="hidden" id="hdnExisSchCode" runat="server" />
                <input type="hidden" id="hdnExisOpCode" runat="server" />
                <asp:GridView ID="gvUnitDetails" runat="server" AutoGenerateColumns="false" DataKeyNames="nSchemeCode" OnRowDataBound="gvUnitDetails_RowDataBound">
                    <Columns>
                        <asp:TemplateField><ItemTemplate><asp:RadioButton ID="rdblUnitOption" runat="server" /></ItemTemplate></asp:TemplateField>
                        <asp:BoundField DataField="sSchemeName" HeaderText="SchemeName" />
                        <asp:BoundField DataField="sOption" HeaderText="DividendOption" />
                    </Columns>
                </asp:GridView>
                <asp:Button ID="btnSubmitDiv" runat="server" Text="Submit" OnClick="btnSubmitDiv_Click" />
            </div>
        </asp:View>
        <asp:View ID="vwBankDetails" runat="server">
            Default Bank: <asp:Label ID="lblExistDefBank" runat="server" /><br />
            Product <asp:DropDownList ID="ddlProductType" runat="server" />
            <asp:Button ID="btnSubmitProductType" runat="server" Text="Go" OnClick="btnSubmitProductType_Click" />
            <asp:GridView ID="gvBankDetails" runat="server" AutoGenerateColumns="false" DataKeyNames="sBankId" OnRowDataBound="gvBankDetails_RowDataBound">
                <Columns>
                    <asp:TemplateField>
                        <ItemTemplate><asp:RadioButton ID="rdoDefaultBank" runat="server" /><input type="hidden" id="hidDefault" runat="server" value="false" /></ItemTemplate>
                    </asp:TemplateField>
                    <asp:BoundField DataField="sBankName" HeaderText="BankName" />
                    <asp:BoundField DataField="sBranch" HeaderText="Branch" />
                    <asp:BoundField DataField="sAccType" HeaderText="AccountType" />
                    <asp:BoundField DataField="sAccNo" HeaderText="AccountNo" />
                </Columns>
            </asp:GridView>
            <asp:Button ID="btnSubmitBkDet" runat="server" Text="Submit" OnClick="btnSubmitBkDet_Click" />
        </asp:View>
        <asp:View ID="vwNomineeDetails" runat="server">
            <table>
                <tr><td>
                    Nominee: <asp:Label ID="lblMFNomineeFName" runat="server" /> <asp:Label ID="lblMFNomineeLName" runat="server" />,
                    <asp:Label ID="lblMFNomineeAdd" runat="server" /> Date of Birth <asp:Label ID="lblMFNomineeDOB" runat="server" />
                    PAN <asp:Label ID="lblMFNomPANNo" runat="server" /> Relation <asp:Label ID="lblMFNomineeRelation" runat="server" />
                    Nomination Date <asp:Label ID="lblNomDate" runat="server" /><br />
                    Guardian: <asp:Label ID="lblMFGuardianFName" runat="server" /> <asp:Label ID="lblMFGuardianLName" runat="server" />,
                    <asp:Label ID="lblMFGuardianAdd" runat="server" /> PAN <asp:Label ID="lblMFGuardianPANNo" runat="server" />
                    Date of Birth <asp:Label ID="lblMFGuardianDOB" runat="server" /><br />
                    <asp:CheckBox ID="chkEditNomCR" runat="server" onclick="funcShowCR('chkEditNomCR', 'tdCRNom')" />
                </td></tr>
                <tr><td id="tdCRNom" runat="server" style="display:none">
                    Nominee: First Name <asp:TextBox ID="txtMFNomineeFName" runat="server" /> Last Name <asp:TextBox ID="txtMFNomineeLName" runat="server" />
                    Address <asp:TextBox ID="txtMFNomineeAdd" runat="server" /> Date of Birth (dd-mm-yyyy) <input type="text" id="txtMFNomineeDOB" runat="server" />
                    PAN <asp:TextBox ID="txtMFNomPANNo" runat="server" MaxLength="10" /> Relation <asp:TextBox ID="txtMFNomineeRelation" runat="server" />
                    Nomination Date (dd-mm-yyyy) <input type="text" id="txtNomDate" runat="server" /><br />
                    Guardian: First Name <asp:TextBox ID="txtMFGuardianFName" runat="server" /> Last Name <asp:TextBox ID="txtMFGuardianLName" runat="server" />
                    Address <asp:TextBox ID="txtMFGuardianAdd" runat="server" /> PAN <asp:TextBox ID="txtMFGuardianPANNo" runat="server" MaxLength="10" />
                    Date of Birth (dd-mm-yyyy) <input type="text" id="txtMFGuardianDOB" runat="server" />
                    <asp:Button ID="btnSubmitNomDet" runat="server" Text="Submit" OnClick="btnSubmitNomDet_Click" />
                </td></tr>
            </table>
        </asp:View>
        <asp:View ID="vwContactDetails" runat="server">
            <table>
                <tr><td>
                    Address: <asp:Label ID="lblAdd1" runat="server" />, <asp:Label ID="lblAdd2" runat="server" />, <asp:Label ID="lblAdd3" runat="server" />,
                    <asp:Label ID="lblCity" runat="server" />, <asp:Label ID="lblState" runat="server" /> <asp:Label ID="lblPinCode" runat="server" /><br />
                    E-mail <asp:Label ID="lblEmail" runat="server" /> Phone <asp:Label ID="lblPhoneNo" runat="server" />
                    Mobile <asp:Label ID="lblMobileNo" runat="server" /> Fax <asp:Label ID="lblFaxNo" runat="server" />
                    <asp:Label ID="lblExistingtaxStatus" runat="server" Text="Tax Status" />
                    <asp:Label ID="lblExistingtaxStatusVal" runat="server"><asp:Label ID="lblTaxStatus" runat="server" /></asp:Label><br />
                    <asp:CheckBox ID="chkEditContDetails" runat="server" onclick="funcShowCR('chkEditContDetails', 'tdCRCON')" />
                </td></tr>
                <tr><td id="tdCRCON" runat="server" style="display:none">
                    Address <asp:TextBox ID="txtAdd1" runat="server" />
                    <asp:RequiredFieldValidator ID="rfvAdd1" runat="server" ControlToValidate="txtAdd1" ErrorMessage="Please enter the address." ValidationGroup="Contact" />
                    <asp:TextBox ID="txtAdd2" runat="server" /> <asp:TextBox ID="txtAdd3" runat="server" />
                    City <asp:DropDownList ID="ddlCity" runat="server" /> State <asp:DropDownList ID="ddlState" runat="server" />
                    PIN <asp:TextBox ID="txtPINCode" runat="server" MaxLength="10" />
                    <asp:RequiredFieldValidator ID="rfvPINCode" runat="server" ControlToValidate="txtPINCode" ErrorMessage="Please enter the PIN code." ValidationGroup="Contact" /><br />
                    E-mail <asp:TextBox ID="txtEmail" runat="server" />
                    <asp:RegularExpressionValidator ID="revEmail" runat="server" ControlToValidate="txtEmail" ValidationExpression="[^@\s]+@[^@\s]+\.[^@\s]+"
                        ErrorMessage="Please enter a valid e-mail." ValidationGroup="Contact" />
                    Phone <asp:TextBox ID="txtPhone" runat="server" /> Mobile <asp:TextBox ID="txtMobileNo" runat="server" /> Fax <asp:TextBox ID="txtFax" runat="server" />
                    <asp:Label ID="lblModfiedtaxStatus" runat="server" Text="Tax Status" />
                    <asp:Label ID="lblModfiedtaxStatusVal" runat="server"><asp:DropDownList ID="ddlTaxStatus" runat="server" /></asp:Label>
                    <asp:Button ID="btnSubmitConDet" runat="server" Text="Submit" OnClick="btnSubmitConDet_Click" ValidationGroup="Contact" />
                </td></tr>
            </table>
        </asp:View>
    </asp:MultiView>
</form>
</body>
</html>
