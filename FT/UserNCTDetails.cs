/*
 * Reads and writes a client's change requests in nct_request. Each kind of request has a fixed
 * type id: 1 holding mode, 2 dividend option, 3 default bank, 4 nominee, 5 contact. The caller
 * supplies the connection string to the constructor and sets the public fields before calling. The
 * GET methods return the client's current data and the latest request of the type as separate
 * tables, so a page can show both. The SAVE methods pass a type id and a column list to
 * SaveRequest. SaveRequest builds an INSERT or an UPDATE from them and reports success only when
 * exactly one row changed.
 */
using System;
using System.Data;
using CommonFT;
using FT.GenericBL;

namespace FT.UserBL
{
    /// <summary>
    /// A client's change requests (NCT). strUserId/strGroupId name the client, strModifiedBy the
    /// signed-in user; nNCTId -1 makes a save start a new request, any other id edits that one.
    /// </summary>
    public class UserNCTDetails
    {
        public string strUserId;
        public string strGroupId;
        public string strModifiedBy;
        /// <summary>
        /// -1 is also the nNCTId placeholder that GetCurrentAndRequest puts in its current-data
        /// table, so a value read from either table can be assigned here.
        /// </summary>
        public int nNCTId = -1;
        /// <summary>
        /// Written as the status by the saves of types 2 to 5. SaveHoldingMode takes its status as
        /// an argument instead.
        /// </summary>
        public int nNCTStatus;

        /// <summary>
        /// The quoted aliases give the DataTable columns names with spaces, such as "Second
        /// Applicant FName". The alias u is used for both users and nct_request, so both tables
        /// must have every listed column.
        /// </summary>
        private const string HOLDING_MODE_COLUMNS = "u.sHoldingMode, u.sSecFName AS \"Second Applicant FName\", u.sSecLName AS \"Second Applicant LName\", "
            + "u.sSecPAN AS \"Second Applicant PAN\", u.bSecForm60 AS \"Second Applicant Form60\", u.sTrdFName AS \"Third Applicant FName\", "
            + "u.sTrdLName AS \"Third Applicant LName\", u.sTrdPAN AS \"Third Applicant PAN\", u.bTrdForm60 AS \"Third Applicant Form60\"";
        private const string NOMINEE_COLUMNS = "u.NomineeFName, u.NomineeLName, u.NomineeAddress, u.NomineeDOB, u.NomineePANNo, u.sRelation, u.dtNomDate, "
            + "u.GuardianFName, u.GuardianLName, u.GuardianAddress, u.GuardianPANNo, u.GuardianDOB";
        /// <summary>
        /// City, State and sTaxStatus are descriptions taken from the joined master tables, next to
        /// the raw codes.
        /// </summary>
        private const string CONTACT_COLUMNS = "u.sAddress1, u.sAddress2, u.sAddress3, u.sCity, c.sCityDesc AS City, u.sState, s.sStateDesc AS State, u.sPIN, "
            + "u.sEmail, u.sPhoneNo, u.sMobileNo, u.sFax, u.sTaxStatusId, t.sTaxStatusDesc AS sTaxStatus";
        /// <summary>
        /// LEFT JOIN keeps the client row when a code has no master entry; the description is then
        /// null. trim lets a padded tax status code match, so '01 ' joins to '01'.
        /// </summary>
        private const string CONTACT_JOINS = "LEFT JOIN city_master c ON c.sCityCode = u.sCity LEFT JOIN state_master s ON s.sStateCode = u.sState "
            + "LEFT JOIN tax_status_master t ON t.sTaxStatusCode = trim(u.sTaxStatusId)";

        private string _strConnString;

        public UserNCTDetails(string strConnString)
        {
            _strConnString = strConnString;
        }

        public DataSet GetMasterNCTTypes()
        {
            return DBHelper.GetDataSet(_strConnString, "SELECT nNCTTypeId, sNCTType FROM nct_types ORDER BY nNCTTypeId");
        }

        #region GET
        public DataSet GetNCTHoldingModeDetails()
        {
            return GetCurrentAndRequest(HOLDING_MODE_COLUMNS, string.Empty, 1);
        }

        public DataSet GetNCTNomineeDetails()
        {
            return GetCurrentAndRequest(NOMINEE_COLUMNS, string.Empty, 4);
        }

        public DataSet GetNCTContactDetails()
        {
            return GetCurrentAndRequest(CONTACT_COLUMNS, CONTACT_JOINS, 5);
        }

        /// <summary>
        /// Table 0: the client's current row, with the no-request values sExported '', nStatus -1,
        /// Remarks '', nNCTId -1. Table 1: the client's latest request of the type, if any.
        /// </summary>
        private DataSet GetCurrentAndRequest(string strColumns, string strJoins, int nNCTTypeId)
        {
            // The first SELECT pads the current row with constants so that both tables have the
            // same columns in the same order. Table 1 holds at most one row, the one with the
            // highest nNCTId; if the client has requests 7 and 12 of the type, only 12 is
            // returned. Table 0 is empty when the user and group pair does not exist.
            string strSql = "SELECT " + strColumns + ", '' AS sExported, -1 AS nStatus, '' AS Remarks, -1 AS nNCTId FROM users u " + strJoins
                + " WHERE u.sUserId = @p0 AND u.sGroupId = @p1; "
                + "SELECT " + strColumns + ", u.sExported, u.nStatus, u.sRemarks AS Remarks, u.nNCTId FROM nct_request u " + strJoins
                + " WHERE u.sUserId = @p0 AND u.sGroupId = @p1 AND u.nNCTTypeId = @p2 ORDER BY u.nNCTId DESC LIMIT 1";
            // @p2 is used only by the second statement; the first reads just @p0 and @p1.
            return DBHelper.GetDataSet(_strConnString, strSql, strUserId, strGroupId, nNCTTypeId);
        }

        public DataSet GetNCTBankDetails()
        {
            // Table 0 lists every account for each product type, and ExistingBank is filled only
            // on the default rows. Table 1 is the latest type 3 request, with the requested bank
            // id under DefBank.
            return DBHelper.GetDataSet(_strConnString,
                "SELECT sBankId, sBankName, sBranch, sAccType, sAccNo, sProductType, bDefault AS ExistingDefault, "
                + "CASE WHEN bDefault THEN sBankName ELSE '' END AS ExistingBank FROM client_banks WHERE sUserId = @p0 AND sGroupId = @p1 ORDER BY sBankId, sProductType; "
                + "SELECT sExported, nStatus, sRemarks AS Remarks, nNCTId, sBankId AS DefBank FROM nct_request "
                + "WHERE sUserId = @p0 AND sGroupId = @p1 AND nNCTTypeId = 3 ORDER BY nNCTId DESC LIMIT 1",
                strUserId, strGroupId);
        }

        public DataSet GetNCTUnitHoldings()
        {
            // DivCount counts the other options of the same AMC scheme. A Growth holding whose
            // scheme also has Payout and Reinvest options gets 2; a result of 0 means there is no
            // option to switch to.
            return DBHelper.GetDataSet(_strConnString,
                "SELECT h.nSchemeCode, s.sAMCCode, s.sAMCSchemeCode, s.sOptionCode, h.nSysPlans AS SysCount, "
                + "(SELECT count(*) FROM schemes o WHERE o.sAMCCode = s.sAMCCode AND o.sAMCSchemeCode = s.sAMCSchemeCode AND o.sOptionCode <> s.sOptionCode) AS DivCount, "
                + "s.sSchemeName, s.sOption, h.sFolioNo, h.nUnits FROM unit_holdings h JOIN schemes s ON s.nSchemeCode = h.nSchemeCode "
                + "WHERE h.sUserId = @p0 AND h.sGroupId = @p1 ORDER BY h.nSchemeCode",
                strUserId, strGroupId);
        }

        /// <summary>
        /// The other options of the holding's AMC scheme, each with the client's latest dividend
        /// request on that holding.
        /// </summary>
        public DataSet GetUnitHodlingDetail(int nSchemeCode, string sAMCCode, string sAMCSchemeCode, string sOptionCode)
        {
            // The subquery picks the single latest type 2 request on this holding's scheme code,
            // and LEFT JOIN ... ON true attaches it to every option row. All rows therefore show
            // the same request, or -1, '' and -1 when there is none. @p5 leaves out the holding's
            // own option.
            return DBHelper.GetDataSet(_strConnString,
                "SELECT s.nSchemeCode, s.sSchemeName, s.sOption, COALESCE(r.nStatus, -1) AS nStatus, COALESCE(r.sRemarks, '') AS Remarks, COALESCE(r.nNCTId, -1) AS nNCTId "
                + "FROM schemes s LEFT JOIN (SELECT nStatus, sRemarks, nNCTId FROM nct_request WHERE sUserId = @p0 AND sGroupId = @p1 AND nNCTTypeId = 2 "
                + "AND nExisSchemeCode = @p2 ORDER BY nNCTId DESC LIMIT 1) r ON true "
                + "WHERE s.sAMCCode = @p3 AND s.sAMCSchemeCode = @p4 AND s.sOptionCode <> @p5 ORDER BY s.nSchemeCode",
                strUserId, strGroupId, nSchemeCode, sAMCCode, sAMCSchemeCode, sOptionCode);
        }
        #endregion

        #region SAVE
        public GenericResponse SaveHoldingMode(int nStatus, string strHoldingMode, string strSecFName, string strSecLName, string strSecPAN, bool blSecForm60,
            string strTrdFName, string strTrdLName, string strTrdPAN, bool blTrdForm60)
        {
            // Value order must follow the column list: strHoldingMode fills sHoldingMode,
            // strSecFName fills sSecFName, and so on.
            return SaveRequest(1, nStatus, "sHoldingMode, sSecFName, sSecLName, sSecPAN, bSecForm60, sTrdFName, sTrdLName, sTrdPAN, bTrdForm60",
                strHoldingMode, strSecFName, strSecLName, strSecPAN, blSecForm60, strTrdFName, strTrdLName, strTrdPAN, blTrdForm60);
        }

        public GenericResponse SaveNCTDividendDetails(int nModSchemeCode, int nExisSchemeCode, int nExchCode, string strFolioNo)
        {
            return SaveRequest(2, nNCTStatus, "nModSchemeCode, nExisSchemeCode, nExchCode, sFolioNo", nModSchemeCode, nExisSchemeCode, nExchCode, strFolioNo);
        }

        public GenericResponse SaveBankDefaultModeDetails(string strBankId, string strAccNo, int bDefault, string sProductType)
        {
            // The int bDefault argument is written to the nDefault column.
            return SaveRequest(3, nNCTStatus, "sBankId, sAccNo, nDefault, sProductType", strBankId, strAccNo, bDefault, sProductType);
        }

        public GenericResponse SaveNCTNominationDetails(string strFName, string strLName, string strRelation, string strPAN, string strDOB, string strAddress,
            string strNomDate, string strGuardianFName, string strGuardianLName, string strGuardianPAN, string strGuardianDOB, string strGuardianAddress)
        {
            return SaveRequest(4, nNCTStatus, "NomineeFName, NomineeLName, sRelation, NomineePANNo, NomineeDOB, NomineeAddress, dtNomDate, "
                + "GuardianFName, GuardianLName, GuardianPANNo, GuardianDOB, GuardianAddress",
                strFName, strLName, strRelation, strPAN, strDOB, strAddress, strNomDate, strGuardianFName, strGuardianLName, strGuardianPAN, strGuardianDOB, strGuardianAddress);
        }

        /// <summary>
        /// E-mail, phone and mobile are stored compressed.
        /// </summary>
        public GenericResponse SaveNCTContactDetails(string strAddress1, string strAddress2, string strAddress3, string strCity, string strState, string strPhoneNo,
            string strPIN, string strMobileNo, string strEmail, string strFax, string strTaxStatus)
        {
            // Compress returns byte[], which the driver sends as binary. A null or empty phone
            // number is stored as the compressed empty text, not as NULL.
            return SaveRequest(5, nNCTStatus, "sAddress1, sAddress2, sAddress3, sCity, sState, sPhoneNo, sPIN, sMobileNo, sEmail, sFax, sTaxStatusId",
                strAddress1, strAddress2, strAddress3, strCity, strState, GenericMethods.Compress(strPhoneNo), strPIN, GenericMethods.Compress(strMobileNo),
                GenericMethods.Compress(strEmail), strFax, strTaxStatus);
        }

        /// <summary>
        /// Inserts a request of the type when nNCTId is -1, else updates that request of this client
        /// and type. The column values follow the common ones as @p6, @p7, ...
        /// </summary>
        private GenericResponse SaveRequest(int nNCTTypeId, int nStatus, string strColumns, params object[] objColumnValues)
        {
            // Names are trimmed only when building the UPDATE assignments. The INSERT reuses
            // strColumns as given, where the spaces after the commas are harmless.
            string[] strColumnNames = strColumns.Split(',');
            string[] strParams = new string[strColumnNames.Length];
            string[] strAssignments = new string[strColumnNames.Length];
            for (int i = 0; i < strColumnNames.Length; i++)
            {
                // @p0 to @p5 are taken by user, group, type, status, modifier and request id, so
                // column values start at @p6. With three columns the placeholders are @p6, @p7 and
                // @p8, and the first assignment reads "col = @p6".
                strParams[i] = "@p" + (i + 6);
                strAssignments[i] = strColumnNames[i].Trim() + " = " + strParams[i];
            }
            // The INSERT never refers to @p5. The UPDATE also matches client and type, so a
            // request id belonging to another client or type changes no row. Only an UPDATE sets
            // dtModified.
            string strSql = nNCTId == -1
                ? "INSERT INTO nct_request (sUserId, sGroupId, nNCTTypeId, nStatus, sModifiedBy, " + strColumns + ") VALUES (@p0, @p1, @p2, @p3, @p4, " + string.Join(", ", strParams) + ")"
                : "UPDATE nct_request SET nStatus = @p3, sModifiedBy = @p4, dtModified = now(), " + string.Join(", ", strAssignments)
                    + " WHERE nNCTId = @p5 AND sUserId = @p0 AND sGroupId = @p1 AND nNCTTypeId = @p2";

            // The common values fill slots 0 to 5 and the column values follow; four columns give
            // ten values.
            object[] objValues = new object[6 + objColumnValues.Length];
            new object[] { strUserId, strGroupId, nNCTTypeId, nStatus, strModifiedBy, nNCTId }.CopyTo(objValues, 0);
            objColumnValues.CopyTo(objValues, 6);

            GenericResponse gResponse = new GenericResponse();
            // An UPDATE that matches no row returns 0, so ResponseStatus is false. Database errors
            // are not caught here and reach the caller.
            gResponse.ResponseStatus = DBHelper.ExecuteNonQuery(_strConnString, strSql, objValues) == 1;
            return gResponse;
        }
        #endregion
    }
}
