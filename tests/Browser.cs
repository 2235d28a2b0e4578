using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using Npgsql;

/// <summary>
/// A browser on one site: keeps the session cookie, reads the form of each answer and posts it
/// back as a browser does, with the hidden fields, the fields' current values and the user's changes.
/// </summary>
public class Browser
{
    public const int Client = 8080, Admin = 8081;
    public const string PagePath = "/src/frmModifyNCTDetails.aspx";
    private readonly HttpClient _http;
    private Uri _url;
    public string Html;

    public Browser(int nPort)
    {
        _http = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() }) { BaseAddress = new Uri("http://127.0.0.1:" + nPort) };
    }

    public string Url => _url.ToString();

    /// <summary>Opens the page, is sent to the sign-in stand-in, signs in and is sent back.</summary>
    public static Browser SignIn(int nPort, string strUserId, string strGroupId, string strPath = PagePath)
    {
        Browser b = new Browser(nPort);
        b.Get(strPath);
        b.Post(new() { ["txtUserId"] = strUserId, ["txtGroupId"] = strGroupId }, "btnSignIn");
        return b;
    }

    public void Get(string strPath) => Read(_http.GetAsync(strPath).Result);

    /// <summary>Clicks a submit button, or raises a __doPostBack of strTarget when no button is named.</summary>
    public void Post(Dictionary<string, string> dictChanges, string strButton = null, string strTarget = "")
    {
        Dictionary<string, string> dictFields = Fields();
        foreach (var kv in dictChanges)
        {
            if (kv.Value == null) dictFields.Remove(kv.Key); else dictFields[kv.Key] = kv.Value;
        }
        if (strButton != null) dictFields[strButton] = "Submit";
        dictFields["__EVENTTARGET"] = strTarget;
        Read(_http.PostAsync(_url, new FormUrlEncodedContent(dictFields)).Result);
    }

    private void Read(HttpResponseMessage response)
    {
        Html = response.Content.ReadAsStringAsync().Result;
        _url = response.RequestMessage.RequestUri;
    }

    private static Dictionary<string, string> Attributes(string strTag) =>
        Regex.Matches(strTag, "([\\w-]+)=\"([^\"]*)\"").ToDictionary(m => m.Groups[1].Value, m => WebUtility.HtmlDecode(m.Groups[2].Value));

    /// <summary>What the form would send: enabled inputs, ticked boxes and radios, each list's selected option.</summary>
    public Dictionary<string, string> Fields()
    {
        Dictionary<string, string> dictFields = new();
        foreach (Match m in Regex.Matches(Html, "<input[^>]*>"))
        {
            var a = Attributes(m.Value);
            string strType = a.GetValueOrDefault("type", "text");
            if (!a.ContainsKey("name") || a.ContainsKey("disabled") || strType == "submit") continue;
            if ((strType == "checkbox" || strType == "radio") && !a.ContainsKey("checked")) continue;
            dictFields[a["name"]] = a.GetValueOrDefault("value", strType == "checkbox" ? "on" : "");
        }
        foreach (Match m in Regex.Matches(Html, "<select([^>]*)>(.*?)</select>", RegexOptions.Singleline))
        {
            var options = Regex.Matches(m.Groups[2].Value, "<option[^>]*>").Select(o => Attributes(o.Value)).ToList();
            if (options.Count > 0) dictFields[Attributes(m.Groups[1].Value)["name"]] = (options.FirstOrDefault(o => o.ContainsKey("selected")) ?? options[0])["value"];
        }
        return dictFields;
    }

    public List<string> Options(string strSelectId) =>
        Regex.Matches(Regex.Match(Html, "<select[^>]*id=\"" + strSelectId + "\"[^>]*>(.*?)</select>", RegexOptions.Singleline).Groups[1].Value, "value=\"([^\"]*)\"")
            .Select(m => m.Groups[1].Value).ToList();

    public string Span(string strId) => WebUtility.HtmlDecode(Regex.Match(Html, "<span id=\"" + strId + "\"[^>]*>(.*?)</span>", RegexOptions.Singleline).Groups[1].Value);

    /// <summary>The attributes of the element whose id is given; null when it is not on the page.</summary>
    public Dictionary<string, string> Element(string strId)
    {
        Match m = Regex.Match(Html, "<\\w+[^>]*id=\"" + strId + "\"[^>]*>");
        return m.Success ? Attributes(m.Value) : null;
    }
}

public static class Db
{
    private const string ConnString = "Host=127.0.0.1;Port=5433;Database=nct;Username=postgres";

    /// <summary>The rows of a query, with @p0, @p1, ... the values given.</summary>
    public static List<object[]> Rows(string strSql, params object[] objValues)
    {
        using NpgsqlConnection con = new NpgsqlConnection(ConnString);
        con.Open();
        using NpgsqlCommand cmd = new NpgsqlCommand(strSql, con);
        for (int i = 0; i < objValues.Length; i++) cmd.Parameters.AddWithValue("p" + i, objValues[i]);
        using NpgsqlDataReader reader = cmd.ExecuteReader();
        List<object[]> rows = new();
        while (reader.Read())
        {
            object[] row = new object[reader.FieldCount];
            reader.GetValues(row);
            rows.Add(row);
        }
        return rows;
    }

    public static string UnGzip(byte[] bytes)
    {
        using StreamReader reader = new StreamReader(new GZipStream(new MemoryStream(bytes), CompressionMode.Decompress), Encoding.UTF8);
        return reader.ReadToEnd();
    }
}
