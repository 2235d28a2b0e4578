/*
 * Shared plumbing for the web pages: reads of appSettings and connection strings, PostgreSQL
 * access, the signed-in user kept in session state, master tables in the application cache, a log
 * file, ACL checks and message texts. Every query goes through DBHelper, which opens its own
 * connection per call and binds the given values by position as p0, p1, ..., so callers write @p0,
 * @p1 in their SQL. LoadLoggedinUser has to run before GetLoggedinUser returns a user. ACLManager
 * takes its connection string from that stored user, while the other lookups read it from
 * configuration each time.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.IO;
using System.Web;
using Npgsql;

namespace CommonFT
{
    /// <summary>
    /// Settings of web.config's appSettings and connection strings.
    /// </summary>
    public static class GenericConfigManager
    {
        public static bool IsAdminUser
        {
            // Convert.ToBoolean turns a missing key (null) into false. Any text other than "true"
            // or "false", in any letter case, throws FormatException.
            get { return Convert.ToBoolean(ConfigurationManager.AppSettings["IsAdminUser"]); }
        }

        public static string PRODUCTS_ALLOWED_STRING
        {
            get { return ConfigurationManager.AppSettings["PRODUCTS_ALLOWED_STRING"]; }
        }

        public static bool EXCEPTION_STACKTRACE_STATUS
        {
            get { return Convert.ToBoolean(ConfigurationManager.AppSettings["EXCEPTION_STACKTRACE_STATUS"]); }
        }

        public static string SIGNIN_URL
        {
            get { return ConfigurationManager.AppSettings["SIGNIN_URL"]; }
        }

        public static string ERRORLOG_FILE
        {
            get { return ConfigurationManager.AppSettings["ERRORLOG_FILE"]; }
        }

        public static string MFConString
        {
            // When no connection string has this name, the indexer returns null and reading
            // ConnectionString throws NullReferenceException.
            get { return ConfigurationManager.ConnectionStrings["MFConString"].ConnectionString; }
        }
    }

    public static class AdminConfigManager
    {
        public static string GROUPID_TEXT
        {
            get { return ConfigurationManager.AppSettings["GROUPID_TEXT"]; }
        }
    }

    /// <summary>
    /// Runs SQL on PostgreSQL. The values are sent as the parameters @p0, @p1, ... in order.
    /// </summary>
    public static class DBHelper
    {
        /// <summary>
        /// The adapter opens and closes the connection itself during Fill. Each statement of a
        /// multi-statement SQL becomes its own table, so callers read the results as Tables[0],
        /// Tables[1] and so on in statement order.
        /// </summary>
        public static DataSet GetDataSet(string strConnString, string strSql, params object[] objValues)
        {
            DataSet ds = new DataSet();
            using (NpgsqlConnection con = new NpgsqlConnection(strConnString))
            using (NpgsqlDataAdapter da = new NpgsqlDataAdapter(CreateCommand(con, strSql, objValues)))
            {
                da.Fill(ds);
            }
            return ds;
        }

        public static int ExecuteNonQuery(string strConnString, string strSql, params object[] objValues)
        {
            using (NpgsqlConnection con = new NpgsqlConnection(strConnString))
            {
                con.Open();
                // Returns the driver's count of affected rows. The connection is disposed only
                // after that count has been read.
                return CreateCommand(con, strSql, objValues).ExecuteNonQuery();
            }
        }

        private static NpgsqlCommand CreateCommand(NpgsqlConnection con, string strSql, object[] objValues)
        {
            NpgsqlCommand cmd = new NpgsqlCommand(strSql, con);
            for (int i = 0; i < objValues.Length; i++)
            {
                cmd.Parameters.AddWithValue("p" + i, objValues[i] ?? DBNull.Value);
            }
            return cmd;
        }
    }

    public class UserInfo
    {
        public string MFConString;
    }

    /// <summary>
    /// The signed-in user. ProductsAllowed is a Dictionary of product id to name, or the int 0 when
    /// the user holds no product.
    /// </summary>
    public class LoggedinUser
    {
        public string UserId;
        public string GroupId;
        /// <summary>
        /// The field is typed object, so a reader must test for Dictionary&lt;string, string&gt;
        /// before casting. A cast on the 0 case throws InvalidCastException.
        /// </summary>
        public object ProductsAllowed;
        /// <summary>
        /// Holds the connection string that ACLManager uses for its queries.
        /// </summary>
        public UserInfo UserInfo;
    }

    public static class SessionManager
    {
        public static LoggedinUser GetLoggedinUser
        {
            // Returns null when nothing is stored under the key. Outside a request that has
            // session state, HttpContext.Current or Session is null and this getter throws.
            get { return (LoggedinUser)HttpContext.Current.Session["LoggedinUser"]; }
        }

        /// <summary>
        /// Loads the user and its products from the database into the session; false when there is
        /// no such user.
        /// </summary>
        public static bool LoadLoggedinUser(string strUserId, string strGroupId)
        {
            // Both statements run in one round trip and reuse the same @p0 and @p1 values. Table 0
            // proves the user exists in the group, and table 1 lists that user's products.
            DataSet dsUser = DBHelper.GetDataSet(GenericConfigManager.MFConString,
                "SELECT sUserId FROM users WHERE sUserId = @p0 AND sGroupId = @p1; " +
                "SELECT p.sProductId, p.sProductName FROM user_products u JOIN product_master p ON p.sProductId = u.sProductId WHERE u.sUserId = @p0 AND u.sGroupId = @p1",
                strUserId, strGroupId);
            // An unknown user and group pair returns before anything is written, so the session
            // keeps whatever it held before.
            if (dsUser.Tables[0].Rows.Count == 0)
            {
                return false;
            }
            Dictionary<string, string> dictProducts = new Dictionary<string, string>();
            foreach (DataRow dr in dsUser.Tables[1].Rows)
            {
                // Dictionary.Add throws ArgumentException if the join returns the same product id
                // twice for this user.
                dictProducts.Add(Convert.ToString(dr["sProductId"]), Convert.ToString(dr["sProductName"]));
            }
            LoggedinUser user = new LoggedinUser();
            user.UserId = strUserId;
            user.GroupId = strGroupId;
            // An empty product list is stored as a boxed int 0 rather than an empty dictionary.
            user.ProductsAllowed = dictProducts.Count > 0 ? (object)dictProducts : 0;
            user.UserInfo = new UserInfo();
            user.UserInfo.MFConString = GenericConfigManager.MFConString;
            HttpContext.Current.Session["LoggedinUser"] = user;
            return true;
        }
    }

    /// <summary>
    /// Master tables, read once and kept in the ASP.NET cache.
    /// </summary>
    public static class CacheManager
    {
        public static DataTable GetStateMasterFromCache()
        {
            // Every caller receives the same cached DataTable instance, so any change one caller
            // makes to it is seen by all the others.
            return GetMasterFromCache("StateMaster", "SELECT sStateDesc, sStateCode FROM state_master ORDER BY sStateDesc").Tables[0];
        }

        public static DataTable GetCityMasterFromCache()
        {
            return GetMasterFromCache("CityMaster", "SELECT sCityDesc, sCityCode FROM city_master ORDER BY sCityDesc").Tables[0];
        }

        public static DataTable GetTaxStatusMasterFromCache()
        {
            return GetMasterFromCache("TaxStatusMaster", "SELECT sTaxStatusDesc, sTaxStatusCode FROM tax_status_master ORDER BY sTaxStatusCode").Tables[0];
        }

        internal static DataSet GetMasterFromCache(string strKey, string strSql)
        {
            // A value of some other type stored under the same key would make this cast throw.
            DataSet dsMaster = (DataSet)HttpRuntime.Cache[strKey];
            if (dsMaster == null)
            {
                dsMaster = DBHelper.GetDataSet(GenericConfigManager.MFConString, strSql);
                // Insert with no expiry or dependency keeps the entry until the cache evicts it or
                // the application restarts. It replaces any entry already stored under the key.
                HttpRuntime.Cache.Insert(strKey, dsMaster);
            }
            return dsMaster;
        }
    }

    public static class ErrorLog
    {
        /// <summary>
        /// Appends a dated line to the log file of web.config, with the stack trace when asked.
        /// </summary>
        public static void WriteLog(string strPage, string strMethod, bool blStackTrace, Exception ex)
        {
            // The line starts with the server's local time on a 24-hour clock. A null ex throws
            // NullReferenceException here.
            string strLine = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + strPage + " " + strMethod + ": " + ex.Message
                + (blStackTrace ? Environment.NewLine + ex.StackTrace : "") + Environment.NewLine;
            // The configured name is resolved against the application root. AppendAllText creates
            // the file if it is missing, but not its directory.
            File.AppendAllText(Path.Combine(HttpRuntime.AppDomainAppPath, GenericConfigManager.ERRORLOG_FILE), strLine);
        }
    }

    public static class ACLManager
    {
        /// <summary>
        /// Whether the signed-in user holds the ACL entry.
        /// </summary>
        public static bool IsACLAllowed(int nACLId)
        {
            // Assumes a signed-in user; with none in the session, reading UserInfo throws
            // NullReferenceException.
            LoggedinUser user = SessionManager.GetLoggedinUser;
            DataSet dsACL = DBHelper.GetDataSet(user.UserInfo.MFConString,
                "SELECT 1 FROM user_acl WHERE sUserId = @p0 AND sGroupId = @p1 AND nACLId = @p2", user.UserId, user.GroupId, nACLId);
            return dsACL.Tables[0].Rows.Count > 0;
        }
    }

    public static class MsgManager
    {
        public static string GetMsgCodeValue(string strMsgCode)
        {
            DataSet dsMsg = DBHelper.GetDataSet(GenericConfigManager.MFConString, "SELECT sMsgText FROM messages WHERE sMsgCode = @p0", strMsgCode);
            // An unknown code returns an empty string. If several rows share the code, the first
            // one returned is used, and the query imposes no order on them.
            return dsMsg.Tables[0].Rows.Count > 0 ? Convert.ToString(dsMsg.Tables[0].Rows[0]["sMsgText"]) : string.Empty;
        }
    }
}
