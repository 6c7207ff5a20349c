/*
 * Static helpers that send blocking HTTP GET and POST requests with HttpWebRequest and return the
 * response body as a string. Request picks Post or Get by method name. Both add a scheme through
 * UrlCheck, build the request and pass it to HttpRequest, which reads the body and reports the
 * status and text to an optional callback. RequestGet and RequestPost wrap Request with a fixed
 * XML parameter. HttpPost, HttpGet and the three HttpWebRequest_ methods each build their own
 * request with their own encodings. The dictionary and JSON variants turn any exception into a
 * fixed message, while HttpPost and HttpGet let exceptions reach the caller.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using UnityEngine;

public class HttpUtils
{
    public static string RequestGet(string strUrl, Action<HttpStatusCode, string> onComplete = null, Encoding encoding = null)
    {
        // For GET this fixed string is appended to the URL after a "?" by Get; this code does not
        // URL-encode it.
        string param = "<request><param1></param1></request>";
        string method = "GET";
        return Request(method, strUrl, param, onComplete, encoding);
    }
    public static string RequestPost(string strUrl, Action<HttpStatusCode, string> onComplete = null, Encoding encoding = null)
    {
        // For POST the same fixed string is sent as the UTF-8 request body.
        string param = "<request><param1></param1></request>";
        string method = "POST";
        return Request(method, strUrl, param, onComplete, encoding);
    }

    public static string Request(string method, string url, string param, Action<HttpStatusCode, string> onComplete = null, Encoding encoding = null)
    {
        if (string.IsNullOrEmpty(url))
            throw new ArgumentNullException("URL");

        // ToUpper makes the match case-insensitive, so "post" reaches Post. A null method throws
        // NullReferenceException here, and any other verb such as "PUT" throws
        // EntryPointNotFoundException.
        switch (method.ToUpper())
        {
            case "POST":
                return Post(url, param, onComplete, encoding);

            case "GET":
                return Get(url, param, onComplete, encoding);

            default:
                throw new EntryPointNotFoundException("method:" + method);
        }
    }

    public static string Post(string url, string param, Action<HttpStatusCode, string> onComplete = null, Encoding encoding = null)
    {
        UrlCheck(ref url);

        // The body is always UTF-8; the encoding argument only controls how the response is
        // decoded.
        byte[] bs = Encoding.UTF8.GetBytes(param);

        HttpWebRequest request = WebRequest.Create(url) as HttpWebRequest;
        request.Method = "POST";
        // ContentLength is the byte count of the body written below, e.g. "a=1" gives 3, and is
        // set before GetRequestStream opens the stream.
        request.ContentLength = bs.Length;
        request.ContentType = "application/x-www-form-urlencoded";

        try
        {
            using (Stream reqStream = request.GetRequestStream())
            {
                reqStream.Write(bs, 0, bs.Length);
            }
        }
        catch (WebException ex)
        {
            // If the request stream cannot be opened or written, the exception message is returned
            // in place of a body and onComplete is not called.
            return ex.Message;
        }

        return HttpRequest(request, onComplete, encoding);
    }

    public static string Get(string url, string param, Action<HttpStatusCode, string> onComplete = null, Encoding encoding = null)
    {
        UrlCheck(ref url);

        // A param such as "a=1" becomes url + "?a=1"; one that already starts with "?" is appended
        // unchanged; null or empty adds nothing.
        if (!string.IsNullOrEmpty(param))
        {
            if (!param.StartsWith("?"))
                url = url + "?" + param;
            else
                url += param;
        }

        HttpWebRequest request = WebRequest.Create(url) as HttpWebRequest;
        request.Method = "GET";
        request.ContentType = "application/x-www-form-urlencoded";

        return HttpRequest(request, onComplete, encoding);
    }

    /// <summary>
    /// Sends the prepared request and reads the body. Error statuses such as 404 or 500 throw a
    /// WebException whose Response still carries the status and body, so these are reported like a
    /// success. Response is null only when no response was received at all.
    /// </summary>
    private static string HttpRequest(HttpWebRequest request, Action<HttpStatusCode, string> onComplete = null, Encoding encoding = null)
    {
        HttpWebResponse response = null;
        try
        {
            response = request.GetResponse() as HttpWebResponse;
        }
        catch (WebException ex)
        {
            response = ex.Response as HttpWebResponse;
        }

        if (response == null)
        {
            // With no response, the callback gets HttpStatusCode.NotFound and a fixed text, and
            // the method returns null rather than an empty string.
            if (onComplete != null)
                onComplete(HttpStatusCode.NotFound, "Request return null");

            return null;
        }

        string strReceive = string.Empty;
        // With no encoding given, the body is decoded with Encoding.Default, not with any charset
        // from the response headers.
        if (encoding == null)
            encoding = Encoding.Default;
        using (StreamReader stream = new StreamReader(response.GetResponseStream(), encoding))
        {
            strReceive = stream.ReadToEnd();
        }

        // The callback runs synchronously on the caller's thread before the same text is returned.
        if (onComplete != null)
            onComplete(response.StatusCode, strReceive);

        return strReceive;
    }
    private static void UrlCheck(ref string url)
    {
        if (!url.StartsWith("http://") && !url.StartsWith("https://"))
            url = "http://" + url;
    }
    ///
    /// 请支持http 或者https开头的接口
    /// 返回true为正确的接口，否则为错误的接口
    /// 
    public static bool CheckURLHead(string url)
    {
        // Uses the same lowercase prefix test as UrlCheck but only reports the result and does not
        // change the URL.
        if (url.StartsWith("http://") || url.StartsWith("https://"))
        {
            return true;
        }
        else
        {
            return false;
        }
    }
    public static string HttpPost(string Url, string postDataStr)
    {
        HttpWebRequest request = (HttpWebRequest)WebRequest.Create(Url);
        request.Method = "POST";
        request.ContentType = "application/x-www-form-urlencoded";
        // ContentLength is the gb2312 byte count, matching the writer's encoding below, while the
        // response is decoded as UTF-8.
        request.ContentLength = Encoding.GetEncoding("gb2312").GetByteCount(postDataStr);
        Stream myRequestStream = request.GetRequestStream();
        StreamWriter myStreamWriter = new StreamWriter(myRequestStream, Encoding.GetEncoding("gb2312"));
        myStreamWriter.Write(postDataStr);
        // Closing the writer flushes the text into the request stream and closes it before
        // GetResponse is called.
        myStreamWriter.Close();

        // A WebException, including one for an error status, is not caught here and reaches the
        // caller.
        HttpWebResponse response = (HttpWebResponse)request.GetResponse();

        Stream myResponseStream = response.GetResponseStream();
        StreamReader myStreamReader = new StreamReader(myResponseStream, Encoding.GetEncoding("utf-8"));
        string retString = myStreamReader.ReadToEnd();
        myStreamReader.Close();
        myResponseStream.Close();

        return retString;
    }
    public static string HttpGet(string Url, string postDataStr)
    {
        HttpWebRequest request = (HttpWebRequest)WebRequest.Create(Url + (postDataStr == "" ? "" : "?") + postDataStr);
        request.Method = "GET";
        request.ContentType = "text/html;charset=UTF-8";

        HttpWebResponse response = (HttpWebResponse)request.GetResponse();
        Stream myResponseStream = response.GetResponseStream();
        StreamReader myStreamReader = new StreamReader(myResponseStream, Encoding.GetEncoding("utf-8"));
        string retString = myStreamReader.ReadToEnd();
        myStreamReader.Close();
        myResponseStream.Close();

        return retString;
    }
    public static string HttpWebRequest_GET(Dictionary<string, string> myDictionary, string url)
    {
        string results = string.Empty;

        if (myDictionary != null && myDictionary.Count > 0)
        {
            string str = string.Empty;
            foreach (KeyValuePair<string, string> item in myDictionary)
            {
                str = str + "&" + item.Key + "=" + item.Value;
            }
            // Pairs are joined as "&k=v" and the leading "&" is trimmed, so {a:1, b:2} gives
            // "?a=1&b=2". Keys and values are used without escaping, in the dictionary's
            // enumeration order.
            str = "?" + str.TrimStart(new char[] { '&' });

            url += str;
        }

        try
        {
            HttpWebRequest request = (HttpWebRequest)HttpWebRequest.Create(url);
            // The 5000 ms timeout applies to GetResponse; when it expires a WebException is thrown
            // and handled by the catch below.
            request.Timeout = 5000;
            request.Method = "GET";


            System.Net.HttpWebResponse webResponse = (System.Net.HttpWebResponse)request.GetResponse();

            Stream s = webResponse.GetResponseStream();
            StreamReader streamReader = new StreamReader(s, Encoding.Default);
            results = streamReader.ReadToEnd();

            s.Close();
            streamReader.Close();
            webResponse.Close();
        }
        catch (Exception ex)
        {
            Type type = ex.GetType();
            // Every exception, including error statuses thrown by GetResponse, is replaced by the
            // same fixed message string.
            results = "出现异常，请稍后再试!";
        }

        return results;
    }
    public static String HttpWebRequest_POST(Dictionary<string, string> myDictionary, string url)
    {
        string results = string.Empty;

        try
        {
            HttpWebRequest request = (HttpWebRequest)HttpWebRequest.Create(url);

            request.Method = "POST";
            request.ContentType = "application/x-www-form-urlencoded";
            string str = string.Empty;
            if (myDictionary != null && myDictionary.Count > 0)
            {
                foreach (KeyValuePair<string, string> item in myDictionary)
                {
                    str += item.Key + "=" + item.Value + "&";
                }
            }
            // Pairs are built as "a=1&b=2&" and the trailing "&" is trimmed. An empty or null
            // dictionary sends an empty body with ContentLength 0.
            str = str.TrimEnd(new char[] { '&' });

            // The body is encoded with Encoding.Default, the same encoding used to decode the
            // response below.
            byte[] data = Encoding.Default.GetBytes(str);
            request.ContentLength = data.Length;
            Stream stream = request.GetRequestStream();
            stream.Write(data, 0, data.Length);
            stream.Close();

            System.Net.HttpWebResponse webResponse = (System.Net.HttpWebResponse)request.GetResponse();//POST  

            Stream s = webResponse.GetResponseStream();
            StreamReader streamReader = new StreamReader(s, Encoding.Default);
            results = streamReader.ReadToEnd();
            s.Close();
            streamReader.Close();
            webResponse.Close();
        }
        catch (Exception ex)
        {
            Type type = ex.GetType();
            results = "出现异常，请稍后再试!";
        }

        return results;
    }
    public static String HttpWebRequest_POST_json(string jsonData, string url)
    {
        string results = string.Empty;

        try
        {
            HttpWebRequest request = (HttpWebRequest)HttpWebRequest.Create(url);

            request.Method = "POST";
            request.ContentType = "application/json; charset=UTF-8";
            // The JSON is sent as UTF-8 to match the charset declared in ContentType, and the
            // response is also read as UTF-8.
            byte[] data = Encoding.UTF8.GetBytes(jsonData);
            request.ContentLength = data.Length;
            Stream stream = request.GetRequestStream();
            stream.Write(data, 0, data.Length);
            stream.Close();

            System.Net.HttpWebResponse webResponse = (System.Net.HttpWebResponse)request.GetResponse();//POST 

            Stream s = webResponse.GetResponseStream();
            StreamReader streamReader = new StreamReader(s, Encoding.UTF8);
            results = streamReader.ReadToEnd();
            s.Close();
            streamReader.Close();
            webResponse.Close();
        }
        catch (Exception ex)
        {
            Type type = ex.GetType();
            results = "出现异常，请稍后再试!";
        }

        return results;
    }
}
