using System;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;
using CommonFT;

/// <summary>
/// The admin's client search: a client id and the group it belongs to.
/// </summary>
public partial class ClientIdSearch : UserControl
{
    /// <summary>
    /// "Y" puts a "Select" item first in the group list.
    /// </summary>
    public string SelectReq;

    /// <summary>
    /// "Y" focuses the client id box.
    /// </summary>
    public string TextFocus;

    public string ClientId
    {
        get { return txtClientId.Text; }
        set { txtClientId.Text = value; }
    }

    public string GroupId
    {
        get { return ddlGroupId.SelectedValue; }
        set { ddlGroupId.SelectedValue = value; }
    }

    private string _strConnString
    {
        get { return SessionManager.GetLoggedinUser.UserInfo.MFConString; }
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        if (TextFocus == "Y")
        {
            txtClientId.Focus();
        }
    }

    public void BindGroupId()
    {
        ddlGroupId.DataSource = DBHelper.GetDataSet(_strConnString, "SELECT sGroupId, sGroupName FROM groups ORDER BY sGroupId");
        ddlGroupId.DataTextField = "sGroupName";
        ddlGroupId.DataValueField = "sGroupId";
        ddlGroupId.DataBind();
        if (SelectReq == "Y")
        {
            ddlGroupId.Items.Insert(0, new ListItem("Select", ""));
        }
    }

    /// <summary>
    /// Whether the client exists in the group.
    /// </summary>
    public bool ValidateClientId(string strUserId, string strGroupId)
    {
        return DBHelper.GetDataSet(_strConnString, "SELECT 1 FROM users WHERE sUserId = @p0 AND sGroupId = @p1", strUserId, strGroupId).Tables[0].Rows.Count > 0;
    }

    /// <summary>
    /// Whether the client holds the product.
    /// </summary>
    public bool ValidateProductAllowed(string strUserId, string strGroupId, int nProductId)
    {
        return DBHelper.GetDataSet(_strConnString, "SELECT 1 FROM user_products WHERE sUserId = @p0 AND sGroupId = @p1 AND sProductId = @p2",
            strUserId, strGroupId, nProductId.ToString()).Tables[0].Rows.Count > 0;
    }
}
