using System;
using System.Data;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Web;
using System.Web.UI;
using CommonFT;

namespace FT
{
    /// <summary>
    /// Sends a request with no signed-in user to the sign-in page.
    /// </summary>
    public class BasePage : Page
    {
        protected override void OnPreInit(EventArgs e)
        {
            if (SessionManager.GetLoggedinUser == null)
            {
                Response.Redirect(GenericConfigManager.SIGNIN_URL + "?ReturnUrl=" + HttpUtility.UrlEncode(Request.RawUrl));
            }
            base.OnPreInit(e);
        }
    }

    public static class AdminMaster
    {
        public static DataSet CreateProductMasterCache()
        {
            return CacheManager.GetMasterFromCache("ProductMaster", "SELECT sProductId, sProductName FROM product_master ORDER BY sProductId");
        }
    }
}

namespace FT.GenericBL
{
    public class GenericResponse
    {
        /// <summary>
        /// True when the save wrote its request.
        /// </summary>
        public bool ResponseStatus;
    }

    public static class GenericMethods
    {
        /// <summary>
        /// GZip-compressed UTF-8 bytes of the text.
        /// </summary>
        public static byte[] Compress(string strText)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                using (GZipStream gz = new GZipStream(ms, CompressionMode.Compress))
                {
                    byte[] bytText = Encoding.UTF8.GetBytes(strText ?? string.Empty);
                    gz.Write(bytText, 0, bytText.Length);
                }
                return ms.ToArray();
            }
        }

        public static string UnCompress(byte[] bytCompressed)
        {
            using (GZipStream gz = new GZipStream(new MemoryStream(bytCompressed), CompressionMode.Decompress))
            using (StreamReader sr = new StreamReader(gz, Encoding.UTF8))
            {
                return sr.ReadToEnd();
            }
        }
    }
}

namespace Resources
{
    public static class ResourceManager
    {
        private static readonly System.Resources.ResourceManager _rmGridHeaders = new System.Resources.ResourceManager("FT.GridHeaders", typeof(ResourceManager).Assembly);

        /// <summary>
        /// The grid header's name for the current UI culture, or the text itself when there is none.
        /// </summary>
        public static string GetCultureSpecificNames(string strText)
        {
            return _rmGridHeaders.GetString(strText, CultureInfo.CurrentUICulture) ?? strText;
        }
    }
}
