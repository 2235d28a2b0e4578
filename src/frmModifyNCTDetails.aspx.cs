/*
 * Lets a signed-in client, or an admin acting for a client picked in ClientIdSearchUC, view
 * existing account details and raise or edit change requests of the kind chosen in ddlNCTType:
 * holding mode, unit-holding dividend option, default bank, nominee or contact details. Page_Load
 * and btnSearch_Click resolve the client and call BindGeneralDetails, which switches the multiview
 * and calls the matching Bind method. Each Bind method fills labels from the first table of a
 * UserNCTDetails result and the inputs from the second table when it has rows. It stores the
 * request id through SetNCTId and maps the request status through GetNCTStatus, which also sets
 * the edit controls. Save methods send the inputs with that id and rebind on success. State
 * carried between postbacks lives in ViewState (NCTId, DivTransType), the session (NCTBankProduct)
 * and hidden fields (hdnIsMFAllowed, hdnDefaultBk, hdnExisSchCode).
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Resources;
using CommonFT;

using FT;
using FT.UserBL;
using FT.GenericBL;
using System.Collections.Generic;

public partial class frmModifyNCTDetails : FT.BasePage
{
    /// <summary>
    /// Copied from AdminConfigManager each time the page instance is created; nothing in this
    /// code-behind reads it.
    /// </summary>
    protected string strGroupIdText = AdminConfigManager.GROUPID_TEXT;

    #region LIST:: PRIVATE PORPERTIES

    /// <summary>
    /// Read from the session user on every access rather than cached, so each UserNCTDetails
    /// instance gets the connection string of whoever is signed in for the current request.
    /// </summary>
    private string _strConnString
    {
        get
        {
            return SessionManager.GetLoggedinUser.UserInfo.MFConString;
        }
    }

    /// <summary>
    /// The signed-in user. For admins this is the operator, not the client being edited, which is
    /// why the Save methods always use it for strModifiedBy but only use it as strUserId for
    /// non-admins.
    /// </summary>
    private string _strUserId
    {
        get
        {
            return SessionManager.GetLoggedinUser.UserId;
        }
    }

    private string _strGroupId
    {
        get
        {
            return SessionManager.GetLoggedinUser.GroupId;
        }
    }

    /// <summary>
    /// The change-request id used by every Save method. Convert.ToString turns a missing ViewState
    /// entry into "", so both a missing and an empty entry give -1. For example, "" gives -1, "57"
    /// gives 57 and "-1" gives -1. A non-numeric string makes Convert.ToInt32 throw.
    /// </summary>
    private int _nNCTId
    {
        get
        {
            string strNCTId = Convert.ToString(ViewState["NCTId"]);
            return strNCTId.Trim() != "" ? Convert.ToInt32(strNCTId) : -1;
        }
    }

    /// <summary>
    /// Writes the id to the hidden field and to ViewState together so the client-side and
    /// server-side copies agree. The Bind methods call this with "-1" when a request is Accepted,
    /// so the next save sends -1 while the checkbox caption reads "New Change Request".
    /// </summary>
    private void SetNCTId(string strNCTId)
    {
        hdnNCTId.Value = strNCTId;
        ViewState["NCTId"] = strNCTId;
    }
    #endregion



    #region LIST:: PRIVATE FUNCTIONS

    /// <summary>
    /// Runs only on the first load. The lists are bound with no leading item, so the first row of
    /// each source is selected by default. GetNCTTypes, called here, also hides the tax-status
    /// labels and sets hdnIsMFAllowed.
    /// </summary>
    private void PopulateDropDowns()
    {
        PopulateDropdownList(ddlNCTType, GetNCTTypes(), "sNCTType", "nNCTTypeId", null);
        PopulateDropdownList(ddlState, CacheManager.GetStateMasterFromCache(), "sStateDesc", "sStateCode", null);
        PopulateDropdownList(ddlCity, CacheManager.GetCityMasterFromCache(), "sCityDesc", "sCityCode", null);
        PopulateDropdownList(ddlTaxStatus, CacheManager.GetTaxStatusMasterFromCache(), "sTaxStatusDesc", "sTaxStatusCode", null);
    }

    /// <summary>
    /// Decides whether product "2" is allowed and, when it is not, drops change types 1, 2 and 4
    /// from the list. Admins are checked against the configured comma-separated string; for example
    /// "1,2,5" allows it but "1, 2" does not, because entries are not trimmed. For other users the
    /// session's ProductsAllowed must be a dictionary holding key "2"; an int value counts as not
    /// allowed. The result is also written to hdnIsMFAllowed as "True" or "False", which the Save
    /// methods parse back with Convert.ToBoolean.
    /// </summary>
    private DataTable GetNCTTypes()
    {
        UserNCTDetails userNCT = new UserNCTDetails(_strConnString);
        DataTable dtNCTTypes = userNCT.GetMasterNCTTypes().Tables[0];

        DataView dvNCT = new DataView(dtNCTTypes);
        bool blMF = false;
        if (GenericConfigManager.IsAdminUser)
        {
            string[] splProductsAllowed = GenericConfigManager.PRODUCTS_ALLOWED_STRING.Split(',');
            foreach (string strProduct in splProductsAllowed)
            {
                switch (strProduct)
                {
                    case "2":
                        blMF = true;
                        break;
                }
            }
        }
        else
        {
            object objProdAllowed = SessionManager.GetLoggedinUser.ProductsAllowed;
            // An int in ProductsAllowed carries no product keys, so only a non-int value is cast
            // to the dictionary and searched.
            if (objProdAllowed.GetType() != typeof(int))
            {
                Dictionary<string, string> dictProducts = (Dictionary<string, string>)objProdAllowed;
                if (dictProducts.ContainsKey("2"))
                {
                    blMF = true;
                }
            }
        }
        if (blMF == false)
        {
            lblExistingtaxStatus.Visible = false;
            lblExistingtaxStatusVal.Visible = false;
            lblModfiedtaxStatus.Visible = false;
            lblModfiedtaxStatusVal.Visible = false;
            // The filter applies to the view, and ToTable copies just the matching rows into a new
            // table, so the master table from GetMasterNCTTypes keeps every type.
            dvNCT.RowFilter = "nNCTTypeId not in (1,2,4)";
            dtNCTTypes = dvNCT.ToTable();
        }
        // Written for every user here; for admins btnSearch_Click overwrites it per client after
        // validating the product for that client.
        hdnIsMFAllowed.Value = blMF.ToString();
        return dtNCTTypes;
    }

    /// <summary>
    /// Shows the client-id search cell for admins and prepares the control by setting SelectReq to
    /// "N" and calling BindGroupId. It is called only from Page_Load on the first request.
    /// </summary>
    private void LoadClientIdControl()
    {
        tdClientIdUC.Visible = true;
        ClientIdSearchUC.SelectReq = "N";

        ClientIdSearchUC.BindGroupId();
    }

    /// <summary>
    /// Resets the message labels and the three edit checkboxes, then shows view nNCTValue - 1 and
    /// binds that change type. For example, type 3 shows view index 2 and calls BindBankDetails.
    /// Zero or a negative value such as the -1 from an empty query-string Type shows view 0, and
    /// any value outside 1 to 5 reaches the default branch, which forces view 0 and binds nothing.
    /// </summary>
    private void BindGeneralDetails(int nNCTValue, string strClientId)
    {
        mvNCTDetails.Visible = true;
        tblExistClientId.Visible = true;
        lblmessage.Text = string.Empty;
        lblHMMsg.Text = string.Empty;
        chkEditHoldMode.Checked = false;
        chkEditNomCR.Checked = false;
        chkEditContDetails.Checked = false;
        // Views are zero-based while the change types start at 1, hence the subtraction.
        mvNCTDetails.ActiveViewIndex = nNCTValue > 0 ? (nNCTValue - 1) : 0;

        lblExisClientId.Text = strClientId;

        td1.Visible = true;

        switch (nNCTValue)
        {
            case 1:
                #region Holding Mode Details
                BindHoldingModeDetails();
                #endregion
                break;
            case 2:
                #region New Unit Holdings
                BindNCTUnitHoldings();
                #endregion
                break;
            case 3:
                #region Bank Details
                BindBankDetails();
                #endregion
                break;
            case 4:
                #region NOminee Details
                BindNomineeDetails();
                #endregion
                break;
            case 5:
                #region Contact Details
                BindContactDetails();
                #endregion
                break;
            default:
                mvNCTDetails.ActiveViewIndex = 0;
                break;
        }
    }

    /// <summary>
    /// Binds a list to a table with the given text and value columns. The optional first item is
    /// inserted after DataBind, because binding replaces the whole item collection and would
    /// otherwise drop it. Exceptions are logged and swallowed, leaving the list in whatever state
    /// binding reached.
    /// </summary>
    private void PopulateDropdownList(DropDownList ddlTarget, DataTable dtSource, string strTextFieldName, string strValueFieldName, ListItem liFirstItem)
    {
        try
        {
            ddlTarget.DataSource = dtSource;
            ddlTarget.DataTextField = strTextFieldName;
            ddlTarget.DataValueField = strValueFieldName;
            ddlTarget.DataBind();

            // A null first item means the list holds only bound rows.
            if (liFirstItem != null)
            {
                ddlTarget.Items.Insert(0, liFirstItem);
            }
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("frmModifyNCTDetails.aspx", "PopulateDropdownList", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
        }
    }
    #region HOLDING MODE
    /// <summary>
    /// Saves the holding-mode request for the client chosen in the search control (admin) or the
    /// signed-in user, always recording the signed-in user as modifier. The stored request id
    /// decides which request the save applies to: -1 when there is none or the last one was
    /// accepted. Names and PAN numbers are trimmed and uppercased before sending. On success the
    /// tab is rebound, so the status, id and submit button reflect the saved request. The caller
    /// hides tdCRHoldMode again after this returns.
    /// </summary>
    private void SaveNCTHoldingMode()
    {
        UserNCTDetails userNCT = new UserNCTDetails(_strConnString);
        if (GenericConfigManager.IsAdminUser)
        {
            userNCT.strUserId = ClientIdSearchUC.ClientId;
            userNCT.strGroupId = ClientIdSearchUC.GroupId;
        }
        else
        {
            userNCT.strUserId = _strUserId;
            userNCT.strGroupId = _strGroupId;
        }
        userNCT.strModifiedBy = _strUserId;

        userNCT.nNCTId = _nNCTId;
        // The first argument is passed as the constant 0; the remaining arguments are the selected
        // mode followed by the second and third applicant fields, each with its Form60 flag.
        GenericResponse gResponse = userNCT.SaveHoldingMode(0, rdblHoldingMode.SelectedValue, txtMFSecAppFName.Text.Trim().ToUpper(), txtMFSecAppLName.Text.Trim().ToUpper(), txtMFSecAppPANNo.Text.Trim().ToUpper(), chkMFSecAppForm60.Checked, txtMFTrdAppFName.Text.Trim().ToUpper(), txtMFTrdAppLName.Text.Trim().ToUpper(), txtMFTrdAppPANNo.Text.Trim().ToUpper(), chkMFTrdAppForm60.Checked);

        if (gResponse.ResponseStatus == true)
        {
            BindHoldingModeDetails();
            lblHMMsg.CssClass = "tcB";
            lblHMMsg.Text = "Details saved successfully";
        }
        else
        {
            lblHMMsg.CssClass = "tcR";
            lblHMMsg.Text = "Error while saving details";
        }
        // Keeps the applicant block in step with the mode just submitted: it is shown for any mode
        // other than "SI" and hidden for "SI". The request cell is shown in both branches.
        if (rdblHoldingMode.SelectedValue != "SI")
        {
            tdCRHoldMode.Style.Add("display", "");
            divMFApplicantDetails1.Style.Add("display", "");
        }
        else
        {
            tdCRHoldMode.Style.Add("display", "");
            divMFApplicantDetails1.Style.Add("display", "none");
        }
    }

    /// <summary>
    /// Fills the holding-mode tab. The first table's first row feeds the read-only "existing"
    /// labels. The request row is the second table's first row, or the first table's row when the
    /// second has none. It feeds the editable inputs, status, remarks and request id. Submit stays
    /// enabled unless the request row has sExported "Y" with nStatus "2"; for example, "Y" with "4"
    /// still allows resubmitting. A null or table-less result just clears the inputs.
    /// </summary>
    private void BindHoldingModeDetails()
    {
        bool blTrdAppForm60 = false;
        bool blSecAppForm60 = false;
        UserNCTDetails userNCT = new UserNCTDetails(_strConnString);

        if (GenericConfigManager.IsAdminUser)
        {
            userNCT.strUserId = ClientIdSearchUC.ClientId;
            userNCT.strGroupId = ClientIdSearchUC.GroupId;
        }
        else
        {
            userNCT.strUserId = _strUserId;
            userNCT.strGroupId = _strGroupId;
        }
        userNCT.strModifiedBy = _strUserId;

        DataSet dsNCTModDet = userNCT.GetNCTHoldingModeDetails();

        if (dsNCTModDet != null && dsNCTModDet.Tables.Count > 0)
        {
            if (dsNCTModDet.Tables[0].Rows.Count > 0)
            {
                DataRow drExisHM = dsNCTModDet.Tables[0].Rows[0];
                // GetHoldingMode turns the stored code into display text, for example "JO" into
                // "Joint"; an unknown code shows as an empty label.
                lblExistHM.Text = GetHoldingMode(Convert.ToString(drExisHM["sHoldingMode"]));

                if (Convert.ToString(drExisHM["sHoldingMode"]) == "SI")
                {
                    divMFApplicantDetails.Style.Add("display", "none");
                }
                else
                {
                    divMFApplicantDetails.Style.Add("display", "block");
                    lblMFSecAppFName.Text = Convert.ToString(drExisHM["Second Applicant FName"]);
                    lblMFSecAppLName.Text = Convert.ToString(drExisHM["Second Applicant LName"]);
                    lblMFSecAppPANNo.Text = Convert.ToString(drExisHM["Second Applicant PAN"]);

                    // An empty Form60 value counts as false. Anything else goes through
                    // Convert.ToBoolean, which accepts a bool or the strings "True" and "False".
                    blSecAppForm60 = Convert.ToString(drExisHM["Second Applicant Form60"]) != "" ? Convert.ToBoolean(drExisHM["Second Applicant Form60"]) : false;
                    // The Yes/No text is written only when a second applicant name exists, so with
                    // no name the label keeps whatever text it already had.
                    if (lblMFSecAppFName.Text.Trim().Length > 0)
                    {
                        lblMFSecAppForm60.Text = blSecAppForm60 == true ? "Yes" : "No";
                    }

                    lblMFTrdAppFName.Text = Convert.ToString(drExisHM["Third Applicant FName"]);
                    lblMFTrdAppLName.Text = Convert.ToString(drExisHM["Third Applicant LName"]);
                    lblMFTrdAppPANNo.Text = Convert.ToString(drExisHM["Third Applicant PAN"]);

                    blTrdAppForm60 = Convert.ToString(drExisHM["Third Applicant Form60"]) != "" ? Convert.ToBoolean(drExisHM["Third Applicant Form60"]) : false;
                    if (lblMFTrdAppFName.Text.Trim().Length > 0)
                    {
                        lblMFTrdAppForm60.Text = blTrdAppForm60 == true ? "Yes" : "No";
                    }
                }
            }
            // Falling back to the first table means a client with no request row still has the
            // editable inputs prefilled from the existing details.
            DataRow drModHM = null;

            if (dsNCTModDet.Tables.Count > 1 && dsNCTModDet.Tables[1].Rows.Count > 0)
            {
                drModHM = dsNCTModDet.Tables[1].Rows[0];
            }
            else if (dsNCTModDet.Tables[0].Rows.Count > 0)
            {
                drModHM = dsNCTModDet.Tables[0].Rows[0];
            }
            else
            {
                // Neither the client's details nor a request were found, so there is nothing to fill.
                ClearHoldingModeDetails();
                return;
            }
            // nStatus is read as a string so the exported check below can compare it with "2", and
            // it is parsed to int only for status mapping.
            string strExported = Convert.ToString(drModHM["sExported"]);
            string strStatus = Convert.ToString(drModHM["nStatus"]);
            // Mapping comes before the inputs are filled because for New and Accepted GetNCTStatus
            // clears every tab, resetting the radio list to "SI"; filling afterwards keeps the
            // values read here.
            string strNCTStatus = GetNCTStatus(Convert.ToInt32(strStatus));

            rdblHoldingMode.SelectedValue = Convert.ToString(drModHM["sHoldingMode"]);
            lblCRStatus.Text = strNCTStatus;
            lblRejReason.Text = Convert.ToString(drModHM["Remarks"]);
            SetNCTId(Convert.ToString(drModHM["nNCTId"]));

            // Status 3 maps to Accepted. The stored id is replaced with -1 so the next save does
            // not send the id of the accepted request.
            if (strNCTStatus == "Accepted")
            {
                SetNCTId("-1");
            }
            if (rdblHoldingMode.SelectedValue == "SI")
            {
                divMFApplicantDetails1.Style.Add("display", "none");
            }
            else
            {
                divMFApplicantDetails1.Style.Add("display", "block");
                txtMFSecAppFName.Text = Convert.ToString(drModHM["Second Applicant FName"]);
                txtMFSecAppLName.Text = Convert.ToString(drModHM["Second Applicant LName"]);
                txtMFSecAppPANNo.Text = Convert.ToString(drModHM["Second Applicant PAN"]);
                chkMFSecAppForm60.Checked = Convert.ToString(drModHM["Second Applicant Form60"]) != "" ? Convert.ToBoolean(drModHM["Second Applicant Form60"]) : false;

                txtMFTrdAppFName.Text = Convert.ToString(drModHM["Third Applicant FName"]);
                txtMFTrdAppLName.Text = Convert.ToString(drModHM["Third Applicant LName"]);
                txtMFTrdAppPANNo.Text = Convert.ToString(drModHM["Third Applicant PAN"]);
                chkMFTrdAppForm60.Checked = Convert.ToString(drModHM["Third Applicant Form60"]) != "" ? Convert.ToBoolean(drModHM["Third Applicant Form60"]) : false;

            }
            // Only a request that is both exported and at status 2 locks the submit button; every
            // other combination, including a non-exported status 2, leaves it enabled.
            if (strExported == "Y")
            {
                if (strStatus == "2")
                {
                    btnSubmitHM.Enabled = false;
                }
                else
                {
                    btnSubmitHM.Enabled = true;
                }
            }
            else
            {
                btnSubmitHM.Enabled = true;
            }
        }

        else
        {
            ClearHoldingModeDetails();
        }
    }
    #endregion
    #region BANK DETAILS

    /// <summary>
    /// Loads the client's bank accounts and any pending default-bank request, and fills the product
    /// dropdown with the products those accounts belong to. The whole DataSet is kept in the
    /// session under "NCTBankProduct" because btnSubmitProductType_Click reads it on a later
    /// postback instead of querying again. The list is cleared first so the else branch leaves it
    /// empty rather than showing a previous client's products. Exceptions are logged and swallowed.
    /// </summary>
    private void BindBankDetails()
    {
        try
        {
            UserNCTDetails userNCT = new UserNCTDetails(_strConnString);

            if (GenericConfigManager.IsAdminUser)
            {
                userNCT.strUserId = ClientIdSearchUC.ClientId;
                userNCT.strGroupId = ClientIdSearchUC.GroupId;
            }
            else
            {
                userNCT.strUserId = _strUserId;
                userNCT.strGroupId = _strGroupId;
            }
            userNCT.strModifiedBy = _strUserId;
            ddlProductType.Items.Clear();

            DataSet dsNCTModDet = userNCT.GetNCTBankDetails();
            Session.Add("NCTBankProduct", dsNCTModDet);
            // At least two tables are required even here, because btnSubmitProductType_Click reads
            // the second table for the request row.
            if (dsNCTModDet != null && dsNCTModDet.Tables.Count > 1 && dsNCTModDet.Tables[0].Rows.Count > 0)
            {
                // The list starts with '0' so the IN clause is never empty. For example, account
                // rows with product types A and B build "'0','A','B'," and then lose the trailing
                // comma.
                string strProductTypes = "'0',";
                foreach (DataRow dr in dsNCTModDet.Tables[0].Rows)
                {
                    strProductTypes = strProductTypes + "'" + dr["sProductType"] + "',";

                }
                if (strProductTypes.EndsWith(","))
                {
                    strProductTypes = strProductTypes.Remove(strProductTypes.LastIndexOf(","), 1);
                }
                DataView dv;
                dv = AdminMaster.CreateProductMasterCache().Tables[0].DefaultView;
                // Only products of the client's accounts stay in the view, and ToTable copies
                // those rows for binding.
                dv.RowFilter = "sProductId in (" + strProductTypes + ")";
                PopulateDropdownList(ddlProductType, dv.ToTable(), "sProductName", "sProductId", null);
            }
            else
            {
                // With no accounts there is nothing to choose a default from, so saving is
                // disabled.
                btnSubmitBkDet.Enabled = false;
            }

        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("frmModifyNCTDetails.aspx", "BindBankDetails", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
        }
    }
    #region PRODUCT SPECIFIC
    /// <summary>
    /// Shows the client's bank accounts for the selected product, using the DataSet cached by
    /// BindBankDetails. When the second table has a request row, its status, remarks and id are
    /// loaded and its default bank is kept in hdnDefaultBk for row binding and for the submit
    /// check. Status is mapped before the grid is bound because New and Accepted clear
    /// lblExistDefBank, which gvBankDetails_RowDataBound then fills again during DataBind. With no
    /// request row nStatus stays -1, which maps to New.
    /// </summary>
    protected void btnSubmitProductType_Click(object sender, EventArgs e)
    {
        try
        {
            DataSet dsNCTModDet = (DataSet)Session["NCTBankProduct"];
            string strExported = string.Empty;
            int nStatus = -1;
            // Cleared first so a default bank from an earlier product or client is not applied
            // when the current DataSet has no request row.
            hdnDefaultBk.Value = "";
            if (dsNCTModDet != null && dsNCTModDet.Tables.Count > 1 && dsNCTModDet.Tables[0].Rows.Count > 0)
            {
                if (dsNCTModDet.Tables[1].Rows.Count > 0)
                {
                    strExported = Convert.ToString(dsNCTModDet.Tables[1].Rows[0]["sExported"]);
                    nStatus = Convert.ToInt32(dsNCTModDet.Tables[1].Rows[0]["nStatus"]);
                    lblRejReason.Text = Convert.ToString(dsNCTModDet.Tables[1].Rows[0]["Remarks"]);
                    SetNCTId(Convert.ToString(dsNCTModDet.Tables[1].Rows[0]["nNCTId"]));
                    // Status 3 is Accepted; such a request no longer decides which bank is
                    // preselected, so hdnDefaultBk stays empty and the existing default is used.
                    if (nStatus == 3)
                    {
                        SetNCTId("-1");
                    }
                    else
                    {
                        hdnDefaultBk.Value = Convert.ToString(dsNCTModDet.Tables[1].Rows[0]["DefBank"]);
                    }
                }
                DataView dv;
                dv = dsNCTModDet.Tables[0].DefaultView;
                // Filters the cached accounts to the product chosen in ddlProductType; ToTable
                // gives the grid its own copy of those rows.
                dv.RowFilter = "sProductType in ('" + ddlProductType.SelectedValue + "')";
                gvBankDetails.DataSource = dv.ToTable();

                // An exported request at status 2 blocks changes. So does a client with only one
                // account in the whole first table, counted across all products, because there is
                // no other bank to make default.
                if (strExported == "Y" && nStatus == 2)
                {
                    btnSubmitBkDet.Enabled = false;
                }
                else
                {
                    if (dsNCTModDet.Tables[0].Rows.Count == 1)
                    {
                        btnSubmitBkDet.Enabled = false;
                    }
                    else
                    {
                        btnSubmitBkDet.Enabled = true;
                    }
                }
            }
            else
            {
                btnSubmitBkDet.Enabled = false;
            }
            // With no request row this maps -1 to New; otherwise the loaded nStatus.
            lblCRStatus.Text = GetNCTStatus(nStatus);
            gvBankDetails.DataBind();
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("frmModifyNCTDetails.aspx", "btnSubmitProductType_Click", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
        }
    }
    #endregion
    #region DEFAULT MODE
    /// <summary>
    /// Sends a default-bank request for the chosen client and stores the signed-in user as
    /// modifier. nNCTStatus is 0 when product "2" is allowed ("True" in hdnIsMFAllowed) and 1
    /// otherwise, which GetNCTStatus later shows as Pending, or Internal for admins. On success
    /// BindBankDetails reloads the product list and the session DataSet; the account grid is not
    /// rebound here.
    /// </summary>
    private void SaveBankDetails(string strBankId, string strAccNo, int bDefault, string sProductType = "")
    {
        UserNCTDetails userNCT = new UserNCTDetails(_strConnString);
        if (GenericConfigManager.IsAdminUser)
        {
            userNCT.strUserId = ClientIdSearchUC.ClientId;
            userNCT.strGroupId = ClientIdSearchUC.GroupId;
        }
        else
        {
            userNCT.strUserId = _strUserId;
            userNCT.strGroupId = _strGroupId;
        }
        userNCT.strModifiedBy = _strUserId;
        userNCT.nNCTId = _nNCTId;

        // hdnIsMFAllowed holds the text of a bool ("True" or "False"), so Convert.ToBoolean reads
        // it back directly.
        userNCT.nNCTStatus = Convert.ToBoolean(hdnIsMFAllowed.Value) == true ? 0 : 1;
        GenericResponse gResponse = userNCT.SaveBankDefaultModeDetails(strBankId, strAccNo, bDefault, sProductType);
        if (gResponse.ResponseStatus)
        {
            BindBankDetails();
            lblHMMsg.CssClass = "tcB";
            lblHMMsg.Text = "Details saved successfully";
        }
        else
        {
            lblHMMsg.CssClass = "tcR";
            lblHMMsg.Text = "Error while saving details";
        }
    }
    #endregion
    #endregion
    #region NOMINATION DETAILS
    /// <summary>
    /// Saves the nominee request and then hides the request cell. The hide comes after
    /// SaveNCTNominationDetails, which sets the same cell to display:block.
    /// </summary>
    protected void btnSubmitNomDet_Click(object sender, EventArgs e)
    {
        try
        {
            SaveNCTNominationDetails();
            tdCRNom.Attributes.Add("style", "display:none;");
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("frmModifyNCTDetails.aspx", "btnSubmitNomDet_Click", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
        }
    }
    /// <summary>
    /// Fills the nominee tab. The first table's first row sets the read-only labels. The editing
    /// row comes from the second table when it has rows, otherwise from the first. When neither
    /// table has rows nothing is filled and the submit button keeps its current state. Submit is
    /// disabled only for a request that is exported ("Y") with status "2". An Accepted request
    /// resets the stored id to -1.
    /// </summary>
    private void BindNomineeDetails()
    {
        UserNCTDetails userNCT = new UserNCTDetails(_strConnString);

        if (GenericConfigManager.IsAdminUser)
        {
            userNCT.strUserId = ClientIdSearchUC.ClientId;
            userNCT.strGroupId = ClientIdSearchUC.GroupId;
        }
        else
        {
            userNCT.strUserId = _strUserId;
            userNCT.strGroupId = _strGroupId;
        }
        userNCT.strModifiedBy = _strUserId;
        DataSet dsNomDet = userNCT.GetNCTNomineeDetails();

        // A null result or one with no tables leaves every nominee control untouched.
        if (dsNomDet != null && dsNomDet.Tables.Count > 0)
        {

            DataTable dtNomDet = null;
            if (dsNomDet.Tables[0].Rows.Count > 0)
            {
                dtNomDet = dsNomDet.Tables[0];

                DataRow drExisNom = dtNomDet.Rows[0];
                lblMFNomineeFName.Text = Convert.ToString(drExisNom["NomineeFName"]);
                lblMFNomineeLName.Text = Convert.ToString(drExisNom["NomineeLName"]);
                lblMFNomineeAdd.Text = Convert.ToString(drExisNom["NomineeAddress"]);
                lblMFNomineeDOB.Text = Convert.ToString(drExisNom["NomineeDOB"]);
                lblMFNomPANNo.Text = Convert.ToString(drExisNom["NomineePANNo"]);
                lblMFNomineeRelation.Text = Convert.ToString(drExisNom["sRelation"]);
                lblNomDate.Text = Convert.ToString(drExisNom["dtNomDate"]);
                lblMFGuardianFName.Text = Convert.ToString(drExisNom["GuardianFName"]);
                lblMFGuardianLName.Text = Convert.ToString(drExisNom["GuardianLName"]);
                lblMFGuardianAdd.Text = Convert.ToString(drExisNom["GuardianAddress"]);
                lblMFGuardianPANNo.Text = Convert.ToString(drExisNom["GuardianPANNo"]);
                lblMFGuardianDOB.Text = Convert.ToString(drExisNom["GuardianDOB"]);
            }

            // The request table wins over existing details whenever it has at least one row.
            if (dsNomDet.Tables.Count > 1 && dsNomDet.Tables[1].Rows.Count > 0)
            {
                dtNomDet = dsNomDet.Tables[1];

            }
            else
            {
                dtNomDet = dsNomDet.Tables[0];
            }
            if (dtNomDet.Rows.Count > 0)
            {

                DataRow drModNom = dtNomDet.Rows[0];
                string strExported = Convert.ToString(drModNom["sExported"]);
                string strStatus = Convert.ToString(drModNom["nStatus"]);
                // Mapping the status also resets the checkbox and cell state through
                // ShowControlsByStatus, so it comes before the text boxes below are filled.
                string strNCTStatus = GetNCTStatus(Convert.ToInt32(strStatus));
                txtMFNomineeFName.Text = Convert.ToString(drModNom["NomineeFName"]);
                txtMFNomineeLName.Text = Convert.ToString(drModNom["NomineeLName"]);
                txtMFNomineeAdd.Text = Convert.ToString(drModNom["NomineeAddress"]);
                txtMFNomineeDOB.Value = Convert.ToString(drModNom["NomineeDOB"]);
                txtMFNomPANNo.Text = Convert.ToString(drModNom["NomineePANNo"]);
                txtMFNomineeRelation.Text = Convert.ToString(drModNom["sRelation"]);
                txtNomDate.Value = Convert.ToString(drModNom["dtNomDate"]);
                txtMFGuardianFName.Text = Convert.ToString(drModNom["GuardianFName"]);
                txtMFGuardianLName.Text = Convert.ToString(drModNom["GuardianLName"]);
                txtMFGuardianAdd.Text = Convert.ToString(drModNom["GuardianAddress"]);
                txtMFGuardianPANNo.Text = Convert.ToString(drModNom["GuardianPANNo"]);
                txtMFGuardianDOB.Value = Convert.ToString(drModNom["GuardianDOB"]);

                lblCRStatus.Text = strNCTStatus;
                lblRejReason.Text = Convert.ToString(drModNom["Remarks"]);
                SetNCTId(Convert.ToString(drModNom["nNCTId"]));

                if (strNCTStatus == "Accepted")
                {
                    SetNCTId("-1");
                }

                // Same lock rule as the other tabs: exported and at status 2 disables submit;
                // anything else enables it.
                if (strExported == "Y")
                {
                    if (strStatus == "2")
                    {
                        btnSubmitNomDet.Enabled = false;
                    }
                    else
                    {
                        btnSubmitNomDet.Enabled = true;
                    }
                }
                else
                {
                    btnSubmitNomDet.Enabled = true;
                }
            }
        }
    }

    /// <summary>
    /// Sends the nominee request for the chosen client, with the stored request id and with status
    /// 0 or 1 depending on whether product "2" is allowed. Text fields are trimmed and uppercased,
    /// while the date inputs (nominee DOB, nomination date and guardian DOB) are sent exactly as
    /// entered. On success the tab is rebound so the new status and id show.
    /// </summary>
    private void SaveNCTNominationDetails()
    {
        UserNCTDetails userNCT = new UserNCTDetails(_strConnString);
        if (GenericConfigManager.IsAdminUser)
        {
            userNCT.strUserId = ClientIdSearchUC.ClientId;
            userNCT.strGroupId = ClientIdSearchUC.GroupId;
        }
        else
        {
            userNCT.strUserId = _strUserId;
            userNCT.strGroupId = _strGroupId;
        }
        userNCT.strModifiedBy = _strUserId;
        userNCT.nNCTId = _nNCTId;
        userNCT.nNCTStatus = Convert.ToBoolean(hdnIsMFAllowed.Value) == true ? 0 : 1;

        GenericResponse gResponse = userNCT.SaveNCTNominationDetails(txtMFNomineeFName.Text.Trim().ToUpper(), txtMFNomineeLName.Text.Trim().ToUpper(), txtMFNomineeRelation.Text.Trim().ToUpper(),
            txtMFNomPANNo.Text.Trim().ToUpper(), txtMFNomineeDOB.Value, txtMFNomineeAdd.Text.Trim().ToUpper(), txtNomDate.Value,
            txtMFGuardianFName.Text.Trim().ToUpper(), txtMFGuardianLName.Text.Trim().ToUpper(), txtMFGuardianPANNo.Text.Trim().ToUpper(), txtMFGuardianDOB.Value,
            txtMFGuardianAdd.Text.Trim().ToUpper());


        if (gResponse.ResponseStatus == true)
        {
            BindNomineeDetails();
            lblHMMsg.CssClass = "tcB";
            lblHMMsg.Text = "Details saved successfully";
        }
        else
        {
            lblHMMsg.CssClass = "tcR";
            lblHMMsg.Text = "Error while saving details";
        }
        // Shown here so the result is visible, although btnSubmitNomDet_Click hides the cell again
        // straight after.
        tdCRNom.Style.Add("display", "block");
    }
    #endregion
    #region CONTACT DETAILS
    /// <summary>
    /// Fills the contact tab. Existing details from the first table go to labels and the request
    /// row, or the first table when no request exists, goes to the inputs and dropdowns. Email,
    /// phone and mobile are stored as byte arrays and turned back into text with
    /// GenericMethods.UnCompress, so those columns must hold byte[] values for the casts to
    /// succeed. Submit locking and the Accepted id reset follow the same rules as the other tabs.
    /// </summary>
    private void BindContactDetails()
    {
        UserNCTDetails userNCT = new UserNCTDetails(_strConnString);

        if (GenericConfigManager.IsAdminUser)
        {
            userNCT.strUserId = ClientIdSearchUC.ClientId;
            userNCT.strGroupId = ClientIdSearchUC.GroupId;
        }
        else
        {
            userNCT.strUserId = _strUserId;
            userNCT.strGroupId = _strGroupId;
        }
        userNCT.strModifiedBy = _strUserId;

        DataSet dsConDet = userNCT.GetNCTContactDetails();
        DataTable dtConDet;

        if (dsConDet != null && dsConDet.Tables.Count > 0)
        {
            if (dsConDet.Tables[0].Rows.Count > 0)
            {
                DataRow drExisCon = dsConDet.Tables[0].Rows[0];
                lblAdd1.Text = Convert.ToString(drExisCon["sAddress1"]);
                lblAdd2.Text = Convert.ToString(drExisCon["sAddress2"]);
                lblAdd3.Text = Convert.ToString(drExisCon["sAddress3"]);
                lblCity.Text = Convert.ToString(drExisCon["City"]);
                lblState.Text = Convert.ToString(drExisCon["State"]);
                lblPinCode.Text = Convert.ToString(drExisCon["sPIN"]);
                // Only these three columns go through UnCompress; the fax and address columns are
                // plain strings.
                lblEmail.Text = GenericMethods.UnCompress((byte[])drExisCon["sEmail"]);
                lblPhoneNo.Text = GenericMethods.UnCompress((byte[])drExisCon["sPhoneNo"]);
                lblMobileNo.Text = GenericMethods.UnCompress((byte[])drExisCon["sMobileNo"]);
                lblFaxNo.Text = Convert.ToString(drExisCon["sFax"]);
                lblTaxStatus.Text = Convert.ToString(drExisCon["sTaxStatus"]);
            }

            // When there is no request row, the first table supplies the prefilled input values as
            // well as the labels.
            if (dsConDet.Tables.Count > 1 && dsConDet.Tables[1].Rows.Count > 0)
            {
                dtConDet = dsConDet.Tables[1];
            }
            else
            {
                dtConDet = dsConDet.Tables[0];
            }
            if (dtConDet.Rows.Count > 0)
            {

                DataRow drModCon = dtConDet.Rows[0];
                string strExported = Convert.ToString(drModCon["sExported"]);
                string strStatus = Convert.ToString(drModCon["nStatus"]);
                // Mapped before the inputs are filled because New and Accepted clear the contact
                // inputs and dropdown selections; filling afterwards keeps the loaded values.
                string strNCTStatus = GetNCTStatus(Convert.ToInt32(strStatus));
                txtAdd1.Text = Convert.ToString(drModCon["sAddress1"]);
                txtAdd2.Text = Convert.ToString(drModCon["sAddress2"]);
                txtAdd3.Text = Convert.ToString(drModCon["sAddress3"]);
                // The dropdowns are selected by code (sCity, sState), while the labels above show
                // the City and State columns.
                ddlCity.SelectedValue = Convert.ToString(drModCon["sCity"]);
                ddlState.SelectedValue = Convert.ToString(drModCon["sState"]);
                txtPINCode.Text = Convert.ToString(drModCon["sPIN"]);
                txtEmail.Text = GenericMethods.UnCompress((byte[])drModCon["sEmail"]);
                txtPhone.Text = GenericMethods.UnCompress((byte[])drModCon["sPhoneNo"]);
                txtMobileNo.Text = GenericMethods.UnCompress((byte[])drModCon["sMobileNo"]);
                txtFax.Text = Convert.ToString(drModCon["sFax"]);
                // Trimmed because the stored tax-status id can carry padding that would not match
                // the dropdown's values.
                ddlTaxStatus.SelectedValue = Convert.ToString(drModCon["sTaxStatusId"]).Trim();

                lblCRStatus.Text = strNCTStatus;
                lblRejReason.Text = Convert.ToString(drModCon["Remarks"]);
                SetNCTId(Convert.ToString(drModCon["nNCTId"]));

                if (strNCTStatus == "Accepted")
                {
                    SetNCTId("-1");
                }

                if (strExported == "Y")
                {
                    if (strStatus == "2")
                    {
                        btnSubmitConDet.Enabled = false;
                    }
                    else
                    {
                        btnSubmitConDet.Enabled = true;
                    }
                }
                else
                {
                    btnSubmitConDet.Enabled = true;
                }
            }
        }
    }
    /// <summary>
    /// Runs only when all page validators pass; otherwise nothing is saved and no message is set.
    /// Address lines are trimmed and uppercased and email is only trimmed. Phone, PIN, mobile and
    /// fax are sent as typed, and city, state and tax status as their dropdown values. On success
    /// the tab is rebound so the new request's status and id show.
    /// </summary>
    private void SaveContactDetails()
    {
        if (Page.IsValid)
        {
            UserNCTDetails userNCT = new UserNCTDetails(_strConnString);
            if (GenericConfigManager.IsAdminUser)
            {
                userNCT.strUserId = ClientIdSearchUC.ClientId;
                userNCT.strGroupId = ClientIdSearchUC.GroupId;
            }
            else
            {
                userNCT.strUserId = _strUserId;
                userNCT.strGroupId = _strGroupId;
            }
            userNCT.strModifiedBy = _strUserId;
            userNCT.nNCTId = _nNCTId;
            userNCT.nNCTStatus = Convert.ToBoolean(hdnIsMFAllowed.Value) == true ? 0 : 1;

            GenericResponse gResponse = userNCT.SaveNCTContactDetails(txtAdd1.Text.Trim().ToUpper(), txtAdd2.Text.Trim().ToUpper(), txtAdd3.Text.Trim().ToUpper(), ddlCity.SelectedValue,
                ddlState.SelectedValue, txtPhone.Text, txtPINCode.Text, txtMobileNo.Text, txtEmail.Text.Trim(), txtFax.Text, ddlTaxStatus.SelectedValue);

            if (gResponse.ResponseStatus == true)
            {
                BindContactDetails();
                lblHMMsg.CssClass = "tcB";
                lblHMMsg.Text = "Details saved successfully";
            }
            else
            {
                lblHMMsg.CssClass = "tcR";
                lblHMMsg.Text = "Error while saving details";
            }
            // Shown only after a validated save; btnSubmitConDet_Click hides it again afterwards.
            tdCRCON.Style.Add("display", "block");
        }
    }
    #endregion
    #region New Dividend Option
    /// <summary>
    /// Lists the client's unit holdings in gvNCTUnitHoldings and hides the detail panel, which
    /// appears again only after a row's Modify command. The status label is emptied because no
    /// single request applies to the list as a whole.
    /// </summary>
    private void BindNCTUnitHoldings()
    {
        UserNCTDetails userNCT = new UserNCTDetails(_strConnString);
        if (GenericConfigManager.IsAdminUser)
        {
            userNCT.strUserId = ClientIdSearchUC.ClientId;
            userNCT.strGroupId = ClientIdSearchUC.GroupId;
        }
        else
        {
            userNCT.strUserId = _strUserId;
            userNCT.strGroupId = _strGroupId;
        }
        gvNCTUnitHoldings.DataSource = userNCT.GetNCTUnitHoldings();
        gvNCTUnitHoldings.DataBind();
        divUnitDetails.Visible = false;
        lblCRStatus.Text = string.Empty;
    }
    /// <summary>
    /// Shows the options available for one holding after a Modify command and loads any request
    /// already raised for it. The scheme code must parse as int. The confirmation script on the
    /// submit button gets "True" when the holding's SysCount, passed through ViewState by the row
    /// command, is above 0. For example, 3 gives ConfDividendOption('True') and 0 gives 'False'.
    /// The submit button is visible only when the detail grid has rows.
    /// </summary>
    private void BindNCTUnitHoldingDetail(string strSchemeCode, string strAMCCode, string strAMCSchCode, string strOptionCode)
    {
        UserNCTDetails userNCT = new UserNCTDetails(_strConnString);
        if (GenericConfigManager.IsAdminUser)
        {
            userNCT.strUserId = ClientIdSearchUC.ClientId;
            userNCT.strGroupId = ClientIdSearchUC.GroupId;
        }
        else
        {
            userNCT.strUserId = _strUserId;
            userNCT.strGroupId = _strGroupId;
        }

        DataSet dsUnitDet = userNCT.GetUnitHodlingDetail(Convert.ToInt32(strSchemeCode), strAMCCode, strAMCSchCode, strOptionCode);
        gvUnitDetails.DataSource = dsUnitDet;
        gvUnitDetails.DataBind();

        // The first row of the detail result carries the request status, remarks and id for this
        // holding.
        if (dsUnitDet.Tables.Count > 0 && dsUnitDet.Tables[0].Rows.Count > 0)
        {
            string strStatus = Convert.ToString(dsUnitDet.Tables[0].Rows[0]["nStatus"]);
            lblCRStatus.Text = GetNCTStatus(Convert.ToInt32(strStatus));
            lblRejReason.Text = Convert.ToString(dsUnitDet.Tables[0].Rows[0]["Remarks"]);
            SetNCTId(Convert.ToString(dsUnitDet.Tables[0].Rows[0]["nNCTId"]));

            // Same Accepted rule as the other tabs: the next save for this holding sends -1 as the
            // id.
            if (lblCRStatus.Text == "Accepted")
            {
                SetNCTId("-1");
            }
            bool blDivTransType = false;
            int nDivTran = 0;
            // DivTransType is set by gvNCTUnitHoldings_RowCommand just before this call. It is
            // removed after reading, so a later bind without a new Modify command starts from 0.
            // When the result has no rows this branch is skipped and the entry stays in ViewState.
            if (this.ViewState["DivTransType"] != null)
            {
                nDivTran = Convert.ToInt32(this.ViewState["DivTransType"]);
                this.ViewState.Remove("DivTransType");
            }
            blDivTransType = nDivTran > 0;

            // The bool is joined into the script as its .NET text, so the function receives 'True'
            // or 'False' with capital first letters.
            btnSubmitDiv.Attributes.Add("onclick", "javascript:return ConfDividendOption('" + blDivTransType + "')");
        }
        else
        {
            lblCRStatus.Text = string.Empty;
            lblRejReason.Text = string.Empty;
        }

        // When there are rows both the panel and the button are shown; with none only the button
        // is hidden, and the panel keeps the state BindNCTUnitHoldings left it in.
        if (gvUnitDetails.Rows.Count > 0)
        {
            divUnitDetails.Visible = true;
            btnSubmitDiv.Visible = true;
        }
        else
        {
            btnSubmitDiv.Visible = false;
        }
        gvUnitDetails.Focus();
    }
    /// <summary>
    /// Sends a dividend-option request that swaps the existing scheme for the one picked in
    /// gvUnitDetails. Status is always 0 here, unlike the other Save methods, which use
    /// hdnIsMFAllowed. The three codes must parse as int, and btnSubmitDiv_Click passes the
    /// exchange code as "1". The tab is not rebound afterwards, so the grids keep their current
    /// data.
    /// </summary>
    private void SaveNCTDividendOption(string strModSchemeCode, string strExisSchemeCode, string strExisExchCode, string strExisFolioNo)
    {
        UserNCTDetails userNCT = new UserNCTDetails(_strConnString);
        if (GenericConfigManager.IsAdminUser)
        {
            userNCT.strUserId = ClientIdSearchUC.ClientId;
            userNCT.strGroupId = ClientIdSearchUC.GroupId;
        }
        else
        {
            userNCT.strUserId = _strUserId;
            userNCT.strGroupId = _strGroupId;
        }
        userNCT.strModifiedBy = _strUserId;
        userNCT.nNCTId = _nNCTId;
        userNCT.nNCTStatus = 0;
        GenericResponse gResponse = userNCT.SaveNCTDividendDetails(Convert.ToInt32(strModSchemeCode), Convert.ToInt32(strExisSchemeCode), Convert.ToInt32(strExisExchCode),
            strExisFolioNo);

        if (gResponse.ResponseStatus == true)
        {
            lblHMMsg.CssClass = "tcB";
            lblHMMsg.Text = "Details saved successfully";
        }
        else
        {
            lblHMMsg.CssClass = "tcR";
            lblHMMsg.Text = "Error while saving details";
        }
    }
    #endregion
    #region LIST:: COMMON SCRIPTS

    /// <summary>
    /// Displays the Error message in customized popup
    /// </summary>
    /// <param name="strErrorMessage"></param>
    private void ShowCustomizedErrorMessage(string strErrorMessage)
    {
        try
        {
            // The message is placed inside single quotes in the script, so a message containing a
            // quote would end the string early.
            ScriptManager.RegisterClientScriptBlock(Page, GetType(), "Error", "showCustomizedModalPopup('NCTDetails', '" + strErrorMessage + "', window, false)", true);
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("frmModifyNCTDetails.aspx", "ShowCustomizedErrorMessage", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
        }
    }

    /// <summary>
    /// Turns a numeric request status into display text and, as a side effect, sets the edit
    /// controls through ShowControlsByStatus. Statuses 1 and 2 show as Internal and External only
    /// to admins; other users see Pending. For example, 2 gives "External" for an admin and
    /// "Pending" for a client. Any value outside 0 to 4, such as the -1 used when there is no
    /// request, gives "New".
    /// </summary>
    private string GetNCTStatus(int nNCTStatus)
    {
        string strStatus = string.Empty;
        bool blIsAdminUser = GenericConfigManager.IsAdminUser;
        switch (nNCTStatus)
        {
            case 0:
                strStatus = "Pending";
                break;
            case 1:
                strStatus = blIsAdminUser ? "Internal" : "Pending";
                break;
            case 2:
                strStatus = blIsAdminUser ? "External" : "Pending";
                break;
            case 3:
                strStatus = "Accepted";
                break;
            case 4:
                strStatus = "Rejected";
                break;
            default:
                strStatus = "New";
                break;
        }
        // Every caller that maps a status therefore also resets checkboxes and request cells, and
        // for New or Accepted it clears all tab inputs.
        ShowControlsByStatus(strStatus);
        return strStatus;
    }

    /// <summary>
    /// Sets the three edit checkboxes, the request cells, the status row and the rejection-reason
    /// row for the mapped status. Pending and Internal leave editing optional and the request cells
    /// hidden. External forces editing on and locks it. Rejected forces editing on but leaves it
    /// changeable and shows the rejection reason. Accepted and New clear all tabs and start a fresh
    /// request; the status row is hidden only for New. The three checkboxes always share the same
    /// caption.
    /// </summary>
    private void ShowControlsByStatus(string strNCTStatus)
    {
        string strTabName = string.Empty;
        if (strNCTStatus == "Pending" || strNCTStatus == "Internal")
        {
            trRejReason.Visible = false;
            strTabName = "Edit Change Request";
            chkEditHoldMode.Checked = false;
            chkEditNomCR.Checked = false;
            chkEditContDetails.Checked = false;
            chkEditHoldMode.Enabled = true;
            chkEditNomCR.Enabled = true;
            chkEditContDetails.Enabled = true;
            tdCRHoldMode.Style.Add("display", "none");
            tdCRCON.Style.Add("display", "none");
            tdCRNom.Style.Add("display", "none");
            trCRStatus.Style.Add("display", "block");
        }
        else if (strNCTStatus == "External")
        {
            // An External request can be viewed but the edit switches are locked on, so they
            // cannot be unticked.
            trRejReason.Visible = false;
            strTabName = "Edit Change Request";
            chkEditHoldMode.Checked = true;
            chkEditNomCR.Checked = true;
            chkEditContDetails.Checked = true;
            chkEditHoldMode.Enabled = false;
            chkEditNomCR.Enabled = false;
            chkEditContDetails.Enabled = false;
            tdCRHoldMode.Style.Add("display", "block");
            tdCRCON.Style.Add("display", "block");
            tdCRNom.Style.Add("display", "block");
            trCRStatus.Style.Add("display", "block");
        }
        else if (strNCTStatus == "Accepted" || strNCTStatus == "New")
        {
            // ClearTabDetails runs here, so callers fill inputs only after mapping the status.
            trRejReason.Visible = false;
            strTabName = "New Change Request";
            ClearTabDetails();
            chkEditHoldMode.Checked = false;
            chkEditNomCR.Checked = false;
            chkEditContDetails.Checked = false;
            chkEditHoldMode.Enabled = true;
            chkEditNomCR.Enabled = true;
            chkEditContDetails.Enabled = true;
            tdCRHoldMode.Style.Add("display", "none");
            tdCRCON.Style.Add("display", "none");
            tdCRNom.Style.Add("display", "none");
            // Accepted still shows the status row so the outcome is visible; New has no status to
            // show.
            if (strNCTStatus == "New")
            {
                trCRStatus.Style.Add("display", "none");
            }
            else
            {
                trCRStatus.Style.Add("display", "block");
            }
        }
        else if (strNCTStatus == "Rejected")
        {
            // A Rejected request reopens for editing with the remarks visible next to it.
            trRejReason.Visible = true;
            strTabName = "Edit Rejected Request";
            chkEditHoldMode.Checked = true;
            chkEditNomCR.Checked = true;
            chkEditContDetails.Checked = true;
            chkEditHoldMode.Enabled = true;
            chkEditNomCR.Enabled = true;
            chkEditContDetails.Enabled = true;
            tdCRHoldMode.Style.Add("display", "block");
            tdCRCON.Style.Add("display", "block");
            tdCRNom.Style.Add("display", "block");
            trCRStatus.Style.Add("display", "block");
        }
        // Any status string outside the handled ones leaves the caption empty; GetNCTStatus never
        // returns such a string.
        chkEditHoldMode.Text = chkEditNomCR.Text = chkEditContDetails.Text = strTabName;
    }

    private string GetHoldingMode(string strHM)
    {
        string strHoldingMode = string.Empty;
        // Only the three codes are mapped; any other code returns an empty string.
        switch (strHM)
        {
            case "SI":
                strHoldingMode = "Single";
                break;
            case "JO":
                strHoldingMode = "Joint";
                break;
            case "AS":
                strHoldingMode = "Anyone";
                break;
        }
        return strHoldingMode;
    }
    #endregion

    #region CLEAR
    /// <summary>
    /// Empties the message label and every tab's inputs. It is called through ShowControlsByStatus
    /// whenever a status maps to New or Accepted.
    /// </summary>
    private void ClearTabDetails()
    {
        lblHMMsg.Text = string.Empty;
        ClearHoldingModeDetails();
        ClearNominationDetails();
        ClearContactDetails();
        ClearBankDetails();
    }

    /// <summary>
    /// Only the existing-default-bank label is reset; the account grid is rebound separately.
    /// </summary>
    private void ClearBankDetails()
    {
        lblExistDefBank.Text = string.Empty;
    }

    /// <summary>
    /// Resets to the "SI" (Single) mode and re-enables submit, so a cleared tab can always start a
    /// new request.
    /// </summary>
    private void ClearHoldingModeDetails()
    {
        rdblHoldingMode.SelectedValue = "SI";
        txtMFSecAppFName.Text = string.Empty;
        txtMFSecAppLName.Text = string.Empty;
        txtMFSecAppPANNo.Text = string.Empty;
        chkMFSecAppForm60.Checked = false;
        txtMFTrdAppFName.Text = string.Empty;
        txtMFTrdAppLName.Text = string.Empty;
        txtMFTrdAppPANNo.Text = string.Empty;
        chkMFTrdAppForm60.Checked = false;
        btnSubmitHM.Enabled = true;
    }

    /// <summary>
    /// Empties the nominee and guardian inputs; the nomination date input is left as it is.
    /// </summary>
    private void ClearNominationDetails()
    {
        txtMFNomineeFName.Text = string.Empty;
        txtMFNomineeLName.Text = string.Empty;
        txtMFNomineeDOB.Value = string.Empty;
        txtMFNomPANNo.Text = string.Empty;
        txtMFNomineeAdd.Text = string.Empty;
        txtMFGuardianFName.Text = string.Empty;
        txtMFGuardianLName.Text = string.Empty;
        txtMFGuardianDOB.Value = string.Empty;
        txtMFGuardianPANNo.Text = string.Empty;
        txtMFGuardianAdd.Text = string.Empty;

        txtMFNomineeRelation.Text = string.Empty;
    }

    private void ClearContactDetails()
    {
        txtAdd1.Text = string.Empty;
        txtAdd2.Text = string.Empty;
        txtAdd3.Text = string.Empty;
        txtEmail.Text = string.Empty;
        txtFax.Text = string.Empty;
        // ClearSelection deselects every item, so the list falls back to showing its first item.
        ddlCity.ClearSelection();
        txtPINCode.Text = string.Empty;
        txtPhone.Text = string.Empty;
        txtMobileNo.Text = string.Empty;
        ddlState.ClearSelection();
        ddlTaxStatus.ClearSelection();
    }
    #endregion

    /// <summary>
    /// Hides every submit button and the first column of the holdings grid unless the signed-in
    /// user has ACL right 82. Page_Load calls it only for admins on the first load.
    /// </summary>
    private void SetACLRestrictions()
    {
        int nNearMF_ModifyNCT_ModifyAll = 82;
        bool blIsACLAllowed = ACLManager.IsACLAllowed(nNearMF_ModifyNCT_ModifyAll);
        if (blIsACLAllowed == false)
        {
            btnSubmitHM.Visible = false;
            btnSubmitBkDet.Visible = false;
            btnSubmitConDet.Visible = false;
            btnSubmitDiv.Visible = false;
            btnSubmitNomDet.Visible = false;
            // Hiding the first column removes the Modify link cells, so no dividend-option request
            // can be started.
            gvNCTUnitHoldings.Columns[0].Visible = false;
        }
    }
    #endregion

    #region LIST:: PAGE EVENTS

    /// <summary>
    /// This event is used to initialize the page and pageload event time
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void Page_Load(object sender, EventArgs e)
    {
        try
        {
            // First load only: dropdowns, today's date in hidDate as dd-MM-yyyy, view 0 and an
            // empty request id. An admin arriving with UserId, GroupId and Type in the query
            // string goes straight to that client's tab. An empty Type becomes -1, which
            // BindGeneralDetails sends to view 0 with nothing bound.
            if (!Page.IsPostBack)
            {
                PopulateDropDowns();
                ddlNCTType.Focus();
                hidDate.Value = DateTime.Now.ToString("dd-MM-yyyy");
                mvNCTDetails.ActiveViewIndex = 0;
                SetNCTId(string.Empty);
                if (GenericConfigManager.IsAdminUser)
                {
                    ClientIdSearchUC.TextFocus = "Y";
                    LoadClientIdControl();
                    SetACLRestrictions();
                    // All three keys must be present; with any missing the admin starts from the
                    // empty search form.
                    if (Request.QueryString.Count > 0 && Request.QueryString["UserId"] != null && Request.QueryString["GroupId"] != null && Request.QueryString["Type"] != null)
                    {
                        int nValue = Request.QueryString["Type"] != "" ? Convert.ToInt32(Request.QueryString["Type"]) : -1;
                        ClientIdSearchUC.ClientId = Request.QueryString["UserId"];
                        ClientIdSearchUC.GroupId = Request.QueryString["GroupId"];
                        ddlNCTType.SelectedValue = Request.QueryString["Type"];
                        BindGeneralDetails(nValue, Request.QueryString["UserId"]);
                    }
                }
            }
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("frmModifyNCTDetails", "Page_Load", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
        }
    }

    /// <summary>
    /// Starts a lookup for the change type chosen in ddlNCTType. For admins it first validates the
    /// typed client and group. The request is rejected with message WA287 when the client is
    /// invalid, and with WA291 when product "2" is not allowed for that client and the type is 1, 2
    /// or 4, the same three types GetNCTTypes hides from clients. Both rejections hide the tabs and
    /// the client-id table. Non-admins always use their own ids.
    /// </summary>
    protected void btnSearch_Click(object sender, EventArgs e)
    {
        try
        {
            int nValue = Convert.ToInt32(ddlNCTType.SelectedValue);
            lblHMMsg.Text = string.Empty;
            string strUserId = string.Empty;
            string strGroupId = string.Empty;
            bool blIsMFAllowed = false;
            if (GenericConfigManager.IsAdminUser)
            {
                strUserId = ClientIdSearchUC.ClientId.Trim();
                strGroupId = ClientIdSearchUC.GroupId.Trim();
                // Checked per client because admins can switch clients without reloading the page.
                // The result feeds both the type check and hdnIsMFAllowed.
                blIsMFAllowed = ClientIdSearchUC.ValidateProductAllowed(strUserId, strGroupId, 2);

                bool blIsValid = ClientIdSearchUC.ValidateClientId(strUserId, strGroupId);
                if (!blIsValid)
                {
                    lblmessage.Text = MsgManager.GetMsgCodeValue("WA287");
                    mvNCTDetails.Visible = false;
                    tblExistClientId.Visible = false;
                    return;
                }

                if (!blIsMFAllowed && (nValue == 1 || nValue == 2 || nValue == 4))
                {
                    lblmessage.Text = MsgManager.GetMsgCodeValue("WA291");
                    mvNCTDetails.Visible = false;
                    tblExistClientId.Visible = false;
                    return;
                }
                if (!blIsMFAllowed)
                {
                    lblExistingtaxStatus.Visible = false;
                    lblExistingtaxStatusVal.Visible = false;
                    lblModfiedtaxStatus.Visible = false;
                    lblModfiedtaxStatusVal.Visible = false;
                }
                else
                {
                    lblExistingtaxStatus.Visible = true;
                    lblExistingtaxStatusVal.Visible = true;
                    lblModfiedtaxStatus.Visible = true;
                    lblModfiedtaxStatusVal.Visible = true;
                }
                // Later Save methods read this to choose request status 0 or 1, so it must reflect
                // the client just validated.
                hdnIsMFAllowed.Value = blIsMFAllowed.ToString();
            }
            else
            {
                // Non-admins have no search control, so the spacer cell takes its place in the
                // layout.
                tdClientIdSpace.Visible = true;
                strUserId = _strUserId;
                strGroupId = _strGroupId;
            }
            BindGeneralDetails(nValue, strUserId);
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("frmModifyNCTDetails", "btnSearch_Click", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
        }
    }


    /// <summary>
    /// Saves the holding-mode request and then hides its request cell. SaveNCTHoldingMode had set
    /// that cell to display, so the hide must come last.
    /// </summary>
    protected void btnSubmitHM_Click(object sender, EventArgs e)
    {
        try
        {
            SaveNCTHoldingMode();
            tdCRHoldMode.Attributes.Add("style", "display:none;");
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("frmModifyNCTDetails.aspx", "btnSubmitHM_Click", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
        }
    }
    /// <summary>
    /// Sets each bank row's default radio. When hdnDefaultBk holds a requested bank, only the row
    /// with that sBankId is marked true and the others false. Otherwise rows with ExistingDefault
    /// true are marked and the rest keep the hidden field's markup value. Any row with a non-empty
    /// ExistingBank sets lblExistDefBank, so the last such row wins. Header texts are replaced with
    /// their culture-specific names.
    /// </summary>
    protected void gvBankDetails_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        HtmlInputHidden hfDefault = null;
        RadioButton rdo = null;
        try
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                DataRowView drv = (DataRowView)e.Row.DataItem;
                if (Convert.ToString(drv["ExistingBank"]) != "")
                {
                    lblExistDefBank.Text = Convert.ToString(drv["ExistingBank"]);
                }
                hfDefault = (HtmlInputHidden)e.Row.FindControl("hidDefault");
                // A requested default bank takes priority over the one currently on record.
                if (hdnDefaultBk.Value.Trim().Length > 0)
                {
                    if (Convert.ToString(drv["sBankId"]) == hdnDefaultBk.Value)
                    {
                        hfDefault.Value = "true";
                    }
                    else
                    {
                        hfDefault.Value = "false";
                    }
                }
                else if (Convert.ToBoolean(drv["ExistingDefault"]))
                {
                    hfDefault.Value = "true";
                }

                rdo = (RadioButton)e.Row.FindControl("rdoDefaultBank");
                // The row index is offset by 2 before going to the script; the first data row
                // passes '2'.
                rdo.Attributes.Add("onclick", "javascript:funcSetDefaultCheck('" + (e.Row.RowIndex + 2) + "');");

                // The hidden field is the single source for the radio state, so it must hold
                // "true" or "false" text by this point.
                if (Convert.ToBoolean(hfDefault.Value.Trim()))
                {
                    rdo.Checked = true;
                }
                else
                {
                    rdo.Checked = false;
                }

            }
            // Runs once for the header row, translating every cell's text through ResourceManager.
            if (e.Row.RowType == DataControlRowType.Header)
            {
                for (int i = 0; i < e.Row.Cells.Count; i++)
                {
                    string originaltext = ResourceManager.GetCultureSpecificNames(e.Row.Cells[i].Text);
                    e.Row.Cells[i].Text = originaltext;
                }
            }
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("frmModifyNCTDetails.aspx", "gvBankDetails_RowDataBound", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
        }
    }

    protected void gvUnitDetails_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        RadioButton rdoNormal = null;
        try
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                rdoNormal = (RadioButton)e.Row.FindControl("rdblUnitOption");
                // Same row-index offset as the bank grid: the first data row passes '2'.
                rdoNormal.Attributes.Add("onclick", "JavaScript:funcSetDividentCheck('" + (e.Row.RowIndex + 2) + "');");
            }

            if (e.Row.RowType == DataControlRowType.Header)
            {
                for (int i = 0; i < e.Row.Cells.Count; i++)
                {
                    string originaltext = ResourceManager.GetCultureSpecificNames(e.Row.Cells[i].Text);
                    e.Row.Cells[i].Text = originaltext;
                }
            }
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("frmModifyNCTDetails.aspx", "gvBankDetails_RowDataBound", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
        }
    }
    /// <summary>
    /// Saves the first checked bank row as the new default for the selected product. The row's
    /// DataKey is compared with hdnDefaultBk through object.Equals, so a match needs the key to be
    /// a string equal to the stored id. Choosing the bank already requested shows a message instead
    /// of saving. The account number is read from the fifth cell of the row.
    /// </summary>
    protected void btnSubmitBkDet_Click(object sender, EventArgs e)
    {
        try
        {
            string strSelectedProd = ddlProductType.SelectedValue.Trim();
            foreach (GridViewRow gridRow in gvBankDetails.Rows)
            {
                RadioButton rdbDef = (RadioButton)gridRow.FindControl("rdoDefaultBank");
                if (rdbDef.Checked == true)
                {
                    DataKey key = gvBankDetails.DataKeys[gridRow.RowIndex];
                    // Picking the same bank as the pending request would change nothing, so the
                    // user is asked to choose another.
                    if (!key.Value.Equals(hdnDefaultBk.Value))
                    {
                        // Cell index 4 must stay the account-number column for this to send the
                        // right value.
                        string strAccNo = gridRow.Cells[4].Text;
                        SaveBankDetails(Convert.ToString(key.Value), strAccNo, 1, strSelectedProd);
                        break;
                    }
                    else
                    {
                        lblHMMsg.CssClass = "tcR";
                        lblHMMsg.Text = "Please select a different default bank.";
                        break;
                    }
                }
            }
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("frmModifyNCTDetails.aspx", "btnSubmitBkDet_Click", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
        }
    }
    /// <summary>
    /// Shows the scheme name as the View link text and enables Modify only when DivCount is above
    /// 0. An empty or DBNull DivCount becomes "" through Convert.ToString and then counts as 0. For
    /// example, DivCount 2 enables the link and DBNull disables it. The row index goes into
    /// CommandArgument for gvNCTUnitHoldings_RowCommand to look the row up again.
    /// </summary>
    protected void gvNCTUnitHoldings_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        try
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                DataRowView drv = (DataRowView)e.Row.DataItem;
                LinkButton lnkViewUserDetails = (LinkButton)e.Row.FindControl("lnkView");
                LinkButton lnkModifyUserDetails = (LinkButton)e.Row.FindControl("lnkModify");
                if (lnkViewUserDetails != null)
                {
                    lnkViewUserDetails.Text = Convert.ToString(drv["sSchemeName"]);
                }
                if (lnkModifyUserDetails != null)
                {
                    if (drv["DivCount"] != null)
                    {
                        // DBNull is not null, so the null check above passes for it and this
                        // conversion is what maps it to 0.
                        int nCount = Convert.ToInt32(Convert.ToString(drv["DivCount"]) != "" ? drv["DivCount"] : 0);
                        if (nCount > 0)
                        {
                            lnkModifyUserDetails.Enabled = true;
                        }
                        else
                        {
                            lnkModifyUserDetails.Enabled = false;
                        }
                    }
                    lnkModifyUserDetails.CommandArgument = e.Row.RowIndex.ToString();
                }
            }

            if (e.Row.RowType == DataControlRowType.Header)
            {
                for (int i = 0; i < e.Row.Cells.Count; i++)
                {
                    string originaltext = ResourceManager.GetCultureSpecificNames(e.Row.Cells[i].Text);
                    e.Row.Cells[i].Text = originaltext;
                }
            }
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("frmModifyNCTDetails.aspx", "gvNCTUnitHoldings_RowDataBound", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
        }
    }
    /// <summary>
    /// Handles Modify on a holding row. It reads the row's keys and the scheme name, folio and
    /// dividend-option texts from cells 3, 7 and 6, then keeps the scheme and option codes in
    /// hidden fields for btnSubmitDiv_Click. SysCount goes through ViewState as DivTransType, which
    /// BindNCTUnitHoldingDetail reads once when building the confirmation script.
    /// </summary>
    protected void gvNCTUnitHoldings_RowCommand(object sender, GridViewCommandEventArgs e)
    {
        try
        {
            if (e.CommandName == "Modify")
            {
                // CommandArgument is the row index written in gvNCTUnitHoldings_RowDataBound, so
                // it indexes both DataKeys and Rows.
                string strSchCode = Convert.ToString(gvNCTUnitHoldings.DataKeys[Convert.ToInt32(e.CommandArgument)].Values["nSchemeCode"]);
                string strAMCCode = Convert.ToString(gvNCTUnitHoldings.DataKeys[Convert.ToInt32(e.CommandArgument)].Values["sAMCCode"]);
                string strAMCSchCode = Convert.ToString(gvNCTUnitHoldings.DataKeys[Convert.ToInt32(e.CommandArgument)].Values["sAMCSchemeCode"]);
                string strOptCode = Convert.ToString(gvNCTUnitHoldings.DataKeys[Convert.ToInt32(e.CommandArgument)].Values["sOptionCode"]);
                string strExisSchName = gvNCTUnitHoldings.Rows[Convert.ToInt32(e.CommandArgument)].Cells[3].Text;
                string strExisFolioNo = gvNCTUnitHoldings.Rows[Convert.ToInt32(e.CommandArgument)].Cells[7].Text;
                string strExisDivOpt = gvNCTUnitHoldings.Rows[Convert.ToInt32(e.CommandArgument)].Cells[6].Text;
                hdnExisSchCode.Value = strSchCode;
                hdnExisOpCode.Value = strOptCode;
                lblExisSchemeName.Text = strExisSchName;
                lblExisFolioNo.Text = strExisFolioNo;
                lblDividendOption.Text = strExisDivOpt;

                string strSysCount = Convert.ToString(gvNCTUnitHoldings.DataKeys[Convert.ToInt32(e.CommandArgument)].Values["SysCount"]);

                // An empty SysCount counts as 0, which later gives the confirmation script
                // 'False'.
                int nCount = 0;
                if (strSysCount.Trim() != "")
                {
                    nCount = Convert.ToInt32(strSysCount);
                }
                // Must be stored before the detail bind because that method reads and removes it.
                ViewState.Add("DivTransType", nCount);
                BindNCTUnitHoldingDetail(strSchCode, strAMCCode, strAMCSchCode, strOptCode);
            }
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("frmModifyNCTDetails.aspx", "gvNCTUnitHoldings_RowCommand", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
        }
    }
    /// <summary>
    /// Saves the first checked option row as the new scheme. The existing scheme comes from the
    /// hidden field set by the Modify command, the folio from its label, and the exchange code is
    /// the constant "1". With no row checked nothing is saved and no message is shown.
    /// </summary>
    protected void btnSubmitDiv_Click(object sender, EventArgs e)
    {
        try
        {
            string strModSchCode;
            RadioButton rdblUnitOption;
            foreach (GridViewRow gridRow in gvUnitDetails.Rows)
            {
                strModSchCode = Convert.ToString(gvUnitDetails.DataKeys[gridRow.RowIndex].Values["nSchemeCode"]);
                rdblUnitOption = (RadioButton)gridRow.FindControl("rdblUnitOption");
                if (rdblUnitOption.Checked == true)
                {
                    SaveNCTDividendOption(strModSchCode, hdnExisSchCode.Value, "1", lblExisFolioNo.Text.Trim());
                    break;
                }
            }
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("frmModifyNCTDetails.aspx", "btnSubmitDiv_Click", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
        }
    }
    #region CONTACT DETAILS
    /// <summary>
    /// Saves the contact request and then hides its request cell. This runs even when validation
    /// failed and nothing was saved.
    /// </summary>
    protected void btnSubmitConDet_Click(object sender, EventArgs e)
    {
        try
        {
            SaveContactDetails();
            tdCRCON.Attributes.Add("style", "display:none;");
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("frmModifyNCTDetails.aspx", "btnSubmitConDet_Click", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
        }
    }
    #endregion
    #endregion
}
