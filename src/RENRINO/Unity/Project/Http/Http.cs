/*
 * Sends HTTP GET and POST requests through UnityWebRequest and returns each reply, deserialized
 * from JSON with Newtonsoft.Json, as a Promise. Public Get and Post overloads fill an
 * HttpGetRequestParam or HttpPostRequestParam, turning an arbitrary object's public fields into a
 * dictionary by reflection, then hand it to the shared static GetRequest or PostRequest. Each of
 * those converts the caller-facing param into an IHttpRequest.IParam: GET moves the data into the
 * URL query string, while POST keeps it as a JSON body with a Content-Type header. HttpRequest
 * then merges headers, configures and sends the UnityWebRequest, and resolves the promise with the
 * parsed result, or with default on a failed request or a JsonException.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using RENRINO.Core.Promise;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Networking;


namespace RENRINO.Unity.Project.Http
{
    /// <summary>
    /// Static facade whose overloads all funnel into the Get or Post that takes a param object, so
    /// timeout, token, headers and content type can only be set by passing one of those params.
    /// </summary>
    public class Http
    {
        public static Promise<TResponse> Get<TResponse>(string url)
        {
            // With no data the URL is sent unchanged and the default timeout applies.
            HttpGetRequestParam httpGetRequestParam = new();
            return Get<TResponse>(url, httpGetRequestParam);
        }

        public static Promise<TResponse> Get<TResponse>(string url, IDictionary<string, IConvertible> data)
        {
            HttpGetRequestParam httpGetRequestParam = new(){ Data = data };
            return Get<TResponse>(url, httpGetRequestParam);
        }

        /// <summary>
        /// Only public instance fields of data become query parameters; a null data throws at
        /// GetType before any request is built.
        /// </summary>
        public static Promise<TResponse> Get<TResponse>(string url, object data)
        {
            HttpGetRequestParam httpGetRequestParam = new() {Data = ChangeObjFieldToGetDic(data)};
            return Get<TResponse>(url, httpGetRequestParam);
        }

        /// <summary>
        /// Overwrites httpParam.Data, so reusing one param object across calls keeps only the data
        /// of the latest call.
        /// </summary>
        public static Promise<TResponse> Get<TResponse>(string url, IDictionary<string, IConvertible> data, HttpGetRequestParam httpParam)
        {
            httpParam.Data = data;
            return Get<TResponse>(url, httpParam);
        }
        
        public static Promise<TResponse> Get<TResponse>(string url, object data, HttpGetRequestParam httpParam)
        {
            httpParam.Data = ChangeObjFieldToGetDic(data);
            return Get<TResponse>(url, httpParam);
        }

        /// <summary>
        /// Awaits the shared GetRequest; the result is default(TResponse) when the request or JSON
        /// parsing fails, because the underlying promise resolves in those cases.
        /// </summary>
        public static async Promise<TResponse> Get<TResponse>(string url, HttpGetRequestParam httpParam)
        {
            TResponse result = await sGet.Request<TResponse>(url, httpParam);
            return result;
        }

        /// <summary>
        /// Data stays null here, so no upload handler is attached and the POST has no body.
        /// </summary>
        public static Promise<TResponse> Post<TResponse>(string url)
        {
            HttpPostRequestParam httpPostRequestParam = new();
            return Post<TResponse>(url, httpPostRequestParam);
        }

        /// <summary>
        /// The dictionary becomes the JSON object body, so nested dictionaries and lists come out
        /// as nested JSON.
        /// </summary>
        public static Promise<TResponse> Post<TResponse>(string url, IDictionary data)
        {
            HttpPostRequestParam httpPostRequestParam = new() {Data = data};
            return Post<TResponse>(url, httpPostRequestParam);
        }

        /// <summary>
        /// Unlike the GET variant, every non-null public field is kept, nested objects included,
        /// since the body is JSON rather than a query string.
        /// </summary>
        public static Promise<TResponse> Post<TResponse>(string url, object data)
        {
            HttpPostRequestParam httpPostRequestParam = new() {Data = ChangeObjFieldToPostDic(data)};
            return Post<TResponse>(url, httpPostRequestParam);
        }

        public static Promise<TResponse> Post<TResponse>(string url, IDictionary data, HttpPostRequestParam httpParam)
        {
            httpParam.Data = data;
            return Post<TResponse>(url, httpParam);
        }

        public static Promise<TResponse> Post<TResponse>(string url, object data, HttpPostRequestParam httpParam)
        {
            httpParam.Data = ChangeObjFieldToPostDic(data);
            return Post<TResponse>(url, httpParam);
        }

        public static async Promise<TResponse> Post<TResponse>(string url, HttpPostRequestParam httpParam)
        {
            TResponse result = await sPost.Request<TResponse>(url, httpParam);
            return result;
        }

        /// <summary>
        /// GetRequest and PostRequest hold no fields, so one shared instance of each serves every
        /// call.
        /// </summary>
        private static GetRequest sGet = new();

        private static PostRequest sPost = new();

        // FieldInfo
        private static Dictionary<string, IConvertible> ChangeObjFieldToGetDic(object obj)
        {
            // Reads only public instance fields through reflection; properties, private fields and
            // static fields never reach the query.
            Dictionary<string, IConvertible> dic = new();

            Type type = obj.GetType();
            System.Reflection.FieldInfo[]
                fieldInfos = type.GetFields(System.Reflection.BindingFlags.Public |
                                            System.Reflection.BindingFlags.Instance);
            foreach (var field in fieldInfos)
            {
                string name = field.Name;
                object value = field.GetValue(obj);
                // IConvertible covers strings, numbers, bool, DateTime and enums; null fails this
                // pattern too, so null fields and nested objects or lists are left out.
                if (value is IConvertible convertibleValue)
                {
                    dic.Add(name, convertibleValue);
                }
            }

            return dic;
        }

        // FieldInfo
        private static Dictionary<string, object> ChangeObjFieldToPostDic(object obj)
        {
            Dictionary<string, object> dic = new();

            Type type = obj.GetType();
            System.Reflection.FieldInfo[]
                fieldInfos = type.GetFields(System.Reflection.BindingFlags.Public |
                                            System.Reflection.BindingFlags.Instance);
            foreach (var field in fieldInfos)
            {
                string name = field.Name;
                var value = field.GetValue(obj);
                // Null fields are omitted from the body rather than serialized as JSON null.
                if (value != null)
                {
                    dic.Add(name, value);
                }
            }

            return dic;
        }

        private static string SerializeByJson(IDictionary dataDic)
        {
            return JsonConvert.SerializeObject(dataDic);
        }

        private static T DeserializeByJson<T>(string data)
        {
            return JsonConvert.DeserializeObject<T>(data);
        }

        internal class GetRequestParam : IHttpRequest.IParam
        {
            /// <summary>
            /// Data is always null here, so the sender never attaches a body to a GET; the caller's
            /// data reaches the server only through the URL built in GetRequest.
            /// </summary>
            public string RequestMethod => "Get";
            public int TimeOut { get; set; }
            public Dictionary<string, string> Headers { get; set; }
            public string Url { get; set; }
            public IDictionary Data => null;
            public string ContentType { get; } = "";
        }

        internal class GetRequest : HttpRequest<GetRequestParam>
        {
            protected override GetRequestParam CreateRequireParam(string url, HttpRequestParam requireParam)
            {
                GetRequestParam requestParam = new GetRequestParam();

                // Data is read with as Dictionary<string, IConvertible>, so a query string is
                // built only when the stored object is that concrete type, as
                // ChangeObjFieldToGetDic returns; any other dictionary gives the bare url.
                requestParam.Url = GenerateUrl(url, requireParam.Data as Dictionary<string, IConvertible>);
                requestParam.Headers = GenerateHeaderCollection(requireParam);
                // Zero means unset and becomes Define.DefaultTimeOut, 2 seconds; any other value,
                // negative included, is passed through unchanged.
                requestParam.TimeOut = requireParam.TimeOut == 0 ? Define.DefaultTimeOut : requireParam.TimeOut;
                return requestParam;
            }

            protected string GenerateUrl(string url, Dictionary<string, IConvertible> dataDic)
            {
                if (dataDic == null || dataDic.Count == 0)
                {
                    return url;
                }

                StringBuilder stringBuilder = new StringBuilder(url);
                int index = 0;
                foreach (var dataKV in dataDic)
                {
                    // The first pair gets "?" and later ones "&", so the url passed in must not
                    // already carry a query string. Keys and values are URL-encoded, e.g.
                    // {a=1, b=x y} gives "url?a=1&b=x%20y".
                    stringBuilder.Append(index++ == 0 ? "?" : "&");
                    stringBuilder.Append(Uri.EscapeDataString(dataKV.Key));
                    stringBuilder.Append("=");
                    // Convert.ToString uses the current culture, so a double 1.5 may be written as
                    // 1,5 where a comma is the decimal separator.
                    stringBuilder.Append(Uri.EscapeDataString(Convert.ToString(dataKV.Value)));
                }

                return stringBuilder.ToString();
            }
        }

        /// <summary>
        /// Header names and MIME strings; in this class only Content-Type, Authorization and the
        /// JSON type are referenced, the JSON type being the POST default.
        /// </summary>
        public class Header
        {
            public const string CONTENT_TYPE = "Content-Type";
            public const string AUTHORIZATION = "Authorization";

            public class ContentType
            {
                public const string CONTENT_TYPE_OF_TEXT_HTML = "text/html";
                public const string CONTENT_TYPE_OF_TEXT_PLAIN = "text/plain";
                public const string CONTENT_TYPE_OF_TEXT_XML = "text/xml";
                public const string CONTENT_TYPE_OF_IMAGE_GIF = "image/gif";
                public const string CONTENT_TYPE_OF_IMAGE_JPEG = "image/jpeg";
                public const string CONTENT_TYPE_OF_IMAGE_PNG = "image/png";
                public const string CONTENT_TYPE_OF_APPLICATION_XHTMAL_AND_XML = "application/xhtml+xml";
                public const string CONTENT_TYPE_OF_APPLICATION_XML = "application/xml";
                public const string CONTENT_TYPE_OF_APPLICATION_ATOM_AND_XML = "application/atom+xml";
                public const string CONTENT_TYPE_OF_APPLICATION_JSON = "application/json";
                public const string CONTENT_TYPE_OF_APPLICATION_WORD = "application/msword";
                public const string CONTENT_TYPE_OF_APPLICATION_OCTET_STREAM = "application/octet-stream";
                public const string CONTENT_TYPE_OF_APPLICATION_X_WWW_FORM_URLENCODED = "application/x-www-form-urlencoded";
                public const string CONTENT_TYPE_OF_APPLICATION_FORM_DATA = "application/form-data";
            }
        }

        /// <summary>
        /// Caller-facing options shared by GET and POST. Data is internal, so code outside this
        /// assembly fills it only through the Get and Post overloads.
        /// </summary>
        public abstract class HttpRequestParam
        {
            public string ContentType { get; set; } = null;
            public int TimeOut { get; set; } = 0;
            public string Token { get; set; } = null;
            public Dictionary<string, string> Headers { get; set; } = null;
            internal IDictionary Data { get; set; } = null;
        }

        public class HttpGetRequestParam : HttpRequestParam
        {
            /// <summary>
            /// Hides ContentType from code holding an HttpGetRequestParam, but
            /// GenerateHeaderCollection reads the base property, so a value set through an
            /// HttpRequestParam reference still becomes a Content-Type header on the GET.
            /// </summary>
            private new string ContentType { get; set; } = null;
            internal new IDictionary<string, IConvertible> Data
            {
                get => (IDictionary<string, IConvertible>) base.Data;
                set => base.Data = (IDictionary) value;
            }
        }

        public class HttpPostRequestParam : HttpRequestParam
        {
            internal new IDictionary Data
            {
                get => base.Data;
                set => base.Data = value;
            }
        }

        /// <summary>
        /// Unlike GetRequestParam, carries the caller's dictionary as Data, which the sender
        /// serializes into the body.
        /// </summary>
        internal class PostRequestParam : IHttpRequest.IParam
        {
            public string RequestMethod => "Post";
            public int TimeOut { get; set; }
            public Dictionary<string, string> Headers { get; set; }
            public string Url { get; set; }
            public string ContentType { get; set; }
            public IDictionary Data { get; set; }
        }

        internal class PostRequest : HttpRequest<PostRequestParam>
        {
            protected override PostRequestParam CreateRequireParam(string url, HttpRequestParam requireParam)
            {
                PostRequestParam requestParam = new PostRequestParam();

                requestParam.Url = url;
                // A null or empty ContentType falls back to application/json; the body is
                // JSON-serialized whichever type ends up here.
                requestParam.ContentType = string.IsNullOrEmpty(requireParam.ContentType) ? 
                    Header.ContentType.CONTENT_TYPE_OF_APPLICATION_JSON : 
                    requireParam.ContentType;
                // This reads the caller's ContentType, so the defaulted one above is added after
                // it, unless a Content-Type header is already there.
                requestParam.Headers = GenerateHeaderCollection(requireParam);
                requestParam.Headers.TryAdd(Header.CONTENT_TYPE, requestParam.ContentType);

                requestParam.Data = requireParam.Data;
                requestParam.TimeOut = requireParam.TimeOut == 0 ? Define.DefaultTimeOut : requireParam.TimeOut;
                return requestParam;
            }
        }

        /// <summary>
        /// Request is the single entry point; IParam is the resolved per-request form that the
        /// sender reads.
        /// </summary>
        internal interface IHttpRequest
        {
            Promise<TResult> Request<TResult>(string url, HttpRequestParam param);

            internal interface IParam
            {
                string RequestMethod { get; }
                string Url { get; }
                string ContentType { get; }
                int TimeOut { get; }
                Dictionary<string, string> Headers { get; }
                IDictionary Data { get; }
            }
        }

        internal abstract class HttpRequest<TRequireParam> : IHttpRequest where TRequireParam : IHttpRequest.IParam
        {
            /// <summary>
            /// Each subclass turns the caller's param into its own IParam: GET folds Data into the
            /// URL, POST keeps it as the body.
            /// </summary>
            protected abstract TRequireParam CreateRequireParam(string url, HttpRequestParam requireParam);

            /// <summary>
            /// Copies the caller's headers so the param's own dictionary is left unchanged, then
            /// adds Content-Type and an Authorization value of "Bearer " plus Token, e.g. Token abc
            /// gives "Bearer abc". A header the caller already set wins and the clash is logged as
            /// a warning; keys use the default case-sensitive comparer, so "content-type" is not
            /// seen as a clash.
            /// </summary>
            protected virtual Dictionary<string, string> GenerateHeaderCollection(HttpRequestParam requireParam)
            {
                // headers
                Dictionary<string, string> headerDic = new Dictionary<string, string>(requireParam.Headers ?? new Dictionary<string, string>());
                List<string> duplicateGeneratedHeaderKey = new List<string>();
                // ContentType
                if (!string.IsNullOrEmpty(requireParam.ContentType))
                {
                    if (!headerDic.TryAdd(Header.CONTENT_TYPE, requireParam.ContentType))
                    {
                        duplicateGeneratedHeaderKey.Add(Header.CONTENT_TYPE);
                    }
                }

                if (!string.IsNullOrEmpty(requireParam.Token))
                {
                    if (!headerDic.TryAdd(Header.AUTHORIZATION, "Bearer " + requireParam.Token))
                    {
                        duplicateGeneratedHeaderKey.Add(Header.AUTHORIZATION);
                    }
                }

                if (duplicateGeneratedHeaderKey.Count > 0)
                {
                    Debug.LogWarning(
                        $"请求头中已经存在<{string.Join(',', duplicateGeneratedHeaderKey)}>的值, 可以删除多余的值");
                }

                return headerDic;
            }

            /// <summary>
            /// Resolves the param before sending; a null httpParam throws inside
            /// CreateRequireParam, before any request is made.
            /// </summary>
            public Promise<TResult> Request<TResult>(string url, HttpRequestParam httpParam)
            {
                IHttpRequest.IParam httpRequireParam = CreateRequireParam(url, httpParam);

                return UnityWebRequest<TResult>(httpRequireParam);
            }

            private Promise<TResult> UnityWebRequest<TResult>(IHttpRequest.IParam httpRequireParam)
            {
                // The hash code of this request object tags every log line, so the URL, request
                // body and reply of one call can be matched in the log.
                UnityWebRequest webRequest = new UnityWebRequest(httpRequireParam.Url);
                Debug.LogWarning($"{httpRequireParam.RequestMethod}({webRequest.GetHashCode()})：{httpRequireParam.Url}");
                webRequest.method = httpRequireParam.RequestMethod;
                // UnityWebRequest.timeout is in seconds, the same unit as Define.DefaultTimeOut.
                webRequest.timeout = httpRequireParam.TimeOut;

                // set header
                foreach (var headerKv in httpRequireParam.Headers)
                {
                    webRequest.SetRequestHeader(headerKv.Key, headerKv.Value);
                }

                // A null or empty Data sends no body; otherwise Data is serialized to JSON and
                // uploaded as UTF-8 bytes, e.g. a dictionary {id=3} is sent as {"id":3}.
                if (httpRequireParam.Data != null && httpRequireParam.Data.Count > 0)
                {
                    string request = SerializeByJson(httpRequireParam.Data);
                    Debug.LogWarning($"{httpRequireParam.RequestMethod}({webRequest.GetHashCode()})：{httpRequireParam.Url}的请求数据：{request}");
                    byte[] data = Encoding.UTF8.GetBytes(request);
                    webRequest.uploadHandler = new UploadHandlerRaw(data);
                }

                // get response
                webRequest.downloadHandler = new DownloadHandlerBuffer();
                // The download handler is set before sending so the reply is buffered and readable
                // as text in the completed callback.
                UnityWebRequestAsyncOperation asyncOperation = webRequest.SendWebRequest();

                // The promise is resolved only from the completed callback and never rejected
                // here, so a caller sees the same default(TResult), e.g. null for a class or 0 for
                // an int, after an error as after a reply that deserializes to default.
                Promise<TResult> promise = new Promise<TResult>(resolve =>
                {
                    asyncOperation.completed += operation =>
                    {
                        if (webRequest.result == UnityEngine.Networking.UnityWebRequest.Result.InProgress)
                        {
                        }
                        else if (webRequest.result == UnityEngine.Networking.UnityWebRequest.Result.Success)
                        {
                            string result = webRequest.downloadHandler.text;
                            Debug.LogWarning($"{httpRequireParam.RequestMethod}({webRequest.GetHashCode()})：{httpRequireParam.Url}的返回数据：{result}");
                            // A reply that is not valid JSON for TResult resolves with default,
                            // like an error below.
                            TResult objResult = default;
                            try { objResult = DeserializeByJson<TResult>(result); }
                            catch (JsonException e) { Debug.LogWarning($"{httpRequireParam.RequestMethod}({webRequest.GetHashCode()})：{httpRequireParam.Url}发生错误：{e.Message}"); }

                            resolve(objResult);
                        }
                        else
                        {
                            Debug.LogWarning($"{httpRequireParam.RequestMethod}({webRequest.GetHashCode()})：{httpRequireParam.Url}发生错误：{webRequest.error}");
                            // Connection, HTTP 4xx/5xx protocol and data-processing results all
                            // land here; the reply body is not read and the promise resolves with
                            // default.
                            resolve(default);
                        }
                    };
                });

                return promise;
            }

            private async Promise<TResult> HttpWebRequest<TResult>(IHttpRequest.IParam httpRequireParam)
            {
                HttpWebRequest webRequest = (HttpWebRequest) WebRequest.Create(httpRequireParam.Url);
                Debug.LogWarning($"{httpRequireParam.RequestMethod}({webRequest.GetHashCode()})：{httpRequireParam.Url}");
                webRequest.ContentType = httpRequireParam.ContentType;
                webRequest.Method = httpRequireParam.RequestMethod;
                webRequest.Timeout = httpRequireParam.TimeOut;

                // set header
                foreach (var headerKV in httpRequireParam.Headers)
                {
                    webRequest.Headers.Add(headerKV.Key, headerKV.Value);
                }

                if (httpRequireParam.Data is {Count: > 0})
                {
                    string request = SerializeByJson(httpRequireParam.Data);
                    Debug.LogWarning($"{httpRequireParam.RequestMethod}({webRequest.GetHashCode()})：{httpRequireParam.Url}的请求数据：{request}");
                    byte[] dataBuffer = Encoding.UTF8.GetBytes(request);
                    Stream writeStream = webRequest.GetRequestStream();
                    writeStream.Write(dataBuffer, 0, dataBuffer.Length);
                    writeStream.Close();
                }

                // get response
                WebResponse webResponse = await webRequest.GetResponseAsync();
                Stream readStream = webResponse.GetResponseStream();
                StreamReader reader = new StreamReader(readStream, Encoding.UTF8);

                string result = await reader.ReadToEndAsync();
                Debug.LogWarning($"{httpRequireParam.RequestMethod}({webRequest.GetHashCode()})：{httpRequireParam.Url}的返回数据：{result}");
                TResult objResult = DeserializeByJson<TResult>(result);

                reader.Close();
                readStream.Close();
                return objResult;
            }
        }
    }
}
