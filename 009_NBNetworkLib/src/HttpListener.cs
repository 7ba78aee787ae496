/*
 * Serves HTTP requests by reflection. Each incoming request gets a fresh instance of the service
 * class and is matched to a service-interface method by its WebInvokeAttribute verb and URI
 * template. Its arguments are bound from the POST body and the query string, and the method's
 * result is written back as raw stream data or as JSON. Unmatched requests end as 404, and failed
 * calls get 400 or 500 from NBWebMethodInfo.Invoke. A separate pull path, GetContext and its
 * Begin/End pair, takes queued contexts under a lock and waits on an event, and Start, Stop and
 * the dispose paths share the _stop flag that ends those waits.
 */
using System;
using NBHttpServer;
using System.Threading;
using System.Collections.Generic;
using System.Net;
using System.Reflection;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Text;

namespace NBNetworkLib
{
    class HttpListener : IListener, IDisposable
    {
        /// <summary>
        /// Set by Stop and cleared by Start; GetContext keeps waiting only while this is false.
        /// </summary>
        bool _stop;
        IHttpListener _listener;
        /// <summary>
        /// Lock object guarding _list_contexts between concurrent GetContext callers.
        /// </summary>
        object _cs;
        /// <summary>
        /// Signalled by Stop so that a GetContext call waiting on an empty queue wakes at once.
        /// </summary>
        AutoResetEvent _event_request_received;
        /// <summary>
        /// First-in, first-out queue read by GetContext, which always takes index 0.
        /// </summary>
        List<HttpListenerContext> _list_contexts;

        private delegate IListenerContext AsyncGetContextCaller();
        /// <summary>
        /// Wraps GetContext so that BeginGetContext and EndGetContext can run it through the
        /// delegate's asynchronous invoke.
        /// </summary>
        AsyncGetContextCaller _asyncGetContextCaller;

        /// <summary>
        /// The public methods of the service interface, scanned in this order by FindMatchedMethod
        /// on every request.
        /// </summary>
        private MethodInfo[] _serviceProviderMethods;
        /// <summary>
        /// Instantiated per request with Activator.CreateInstance, so it needs a public
        /// parameterless constructor; no service object is shared between requests.
        /// </summary>
        private Type _serviceProviderClass;

        public HttpListener(int port, Type serviceInterface, Type serviceClass)
        {
            _stop = false;
            _cs = new object();
            _event_request_received = new AutoResetEvent(false);
            _list_contexts = new List<HttpListenerContext>();

            _serviceProviderClass = serviceClass;
            _serviceProviderMethods = serviceInterface.GetMethods();
            _asyncGetContextCaller = new AsyncGetContextCaller(GetContext);

            // Binds on IPAddress.Any at the given port and registers _listener_RequestReceived as
            // the receiver of incoming requests.
            _listener = IHttpListener.Create(IPAddress.Any, port);
            _listener.SetRequestReceiver(_listener_RequestReceived);
        }

        /// <summary>
        /// Finalizer that stops the listener when the object is collected without Dispose, Close or
        /// Abort. Exceptions must not escape a finalizer, hence the catch.
        /// </summary>
        ~HttpListener()
        {
            try
            {
                Stop();
            }
            catch (Exception ) { }
        }

        void _listener_RequestReceived(IHttpContext context)
        {
            try
            {
                IListenerContext ctx = new HttpListenerContext(this, context);
                IListenerRequest req = ctx.Request;
                IListenerResponse resp = ctx.Response;

                // A new service object is made before routing, so its constructor runs even for
                // requests that end as 404.
                object Instance = Activator.CreateInstance(_serviceProviderClass);

                // Service classes that implement INBWebServiceProvider receive the raw request and
                // response before the call, so a method can read the request or set the status
                // itself.
                INBWebServiceProvider iNBWebServiceProvider = Instance as INBWebServiceProvider;
                if (null != iNBWebServiceProvider)
                {
                    iNBWebServiceProvider.IncomingRequest = req;
                    iNBWebServiceProvider.OutgoingResponse = resp;
                }

                NBWebMethodInfo mInfo = FindMatchedMethod(req);

                if (null != mInfo)
                {
                    // On failure, Invoke sets 400 or 500 and returns null, which then takes the
                    // null-result branch below.
                    object result = mInfo.Invoke(Instance, resp);
                    if (mInfo.ReturnType != typeof(void))
                    {
                        string s;
                        StreamWriter streamWriter;
                        // A null result from a non-Stream method still writes an empty body, and
                        // closing the writer also closes resp.OutputStream. A null Stream result
                        // writes nothing.
                        if (null == result)
                        {
                            if (mInfo.ReturnType != typeof(Stream))
                            {
                                s = "";
                                streamWriter = new StreamWriter(resp.OutputStream);
                                streamWriter.Write(s);

                                streamWriter.Close();
                            }
                        }
                        else
                        {
                            if (mInfo.ReturnType == typeof(Stream))
                            {
                                Stream stream = result as Stream;
                                // Stream results are copied as they are, with no ContentType or
                                // length set. The returned stream is closed here, so the method
                                // hands ownership of it to the listener.
                                stream.CopyTo(resp.OutputStream);
                                stream.Close();
                            }
                            else
                            {
                                s = GetJson(result);
                                resp.ContentType = "text/json;charset=utf-8";
                                // The length is the UTF-8 byte count, not the character count:
                                // "\"é\"" is 3 characters but 4 bytes. It matches what
                                // StreamWriter writes, because its default encoding is UTF-8
                                // without a byte order mark.
                                resp.ContentLength64 = Encoding.UTF8.GetByteCount(s);
                                streamWriter = new StreamWriter(resp.OutputStream);
                                streamWriter.Write(s);
                                streamWriter.Close();
                            }
                        }
                    }
                }
                else
                {
                    // Either no verb and template matched or the matching threw; the body stays
                    // empty.
                    resp.StatusCode = HttpStatusCode.NotFound;
                }
                // Closes the whole context (request wrapper, response wrapper and server context)
                // through HttpListenerResponse.Close.
                resp.Close();
            }
            catch (Exception) {}
        }

        /// <summary>
        /// Serializes with the object's runtime type, so the data members of derived types are
        /// included. obj must be non-null, which the caller checks first. The serializer writes
        /// UTF-8, which is decoded back into a string here.
        /// </summary>
        public static string GetJson(object obj)
        {
            DataContractJsonSerializer ser = new DataContractJsonSerializer(obj.GetType());
            using (MemoryStream stream = new MemoryStream())
            {
                ser.WriteObject(stream, obj);
                string str = Encoding.UTF8.GetString(stream.ToArray());
                return str;
            }
        }
        

        /// <summary>
        /// Same as GetJson, but uses the XML data contract serializer.
        /// </summary>
        public static string GetXml(object obj)
        {
            DataContractSerializer ser = new DataContractSerializer(obj.GetType());
            using (MemoryStream stream = new MemoryStream())
            {
                ser.WriteObject(stream, obj);
                string str = Encoding.UTF8.GetString(stream.ToArray());
                return str;
            }
        }

        /// <summary>
        /// Pairs the matched MethodInfo with the arguments bound for this request.
        /// </summary>
        private class NBWebMethodInfo
        {
            public MethodInfo Method;
            public string HttpMethod;
            /// <summary>
            /// Null when PrepareMethodParameters failed; Invoke reads this to choose 400 over 500.
            /// </summary>
            public object[] Parameters;

            public Type ReturnType
            {
                get { return Method.ReturnType; }
            }

            /// <summary>
            /// A call that fails returns null and sets an error status: 400 when the arguments
            /// could not be bound (Parameters is null), 500 when the method throws.
            /// </summary>
            public object Invoke(object obj, IListenerResponse response)
            {
                try
                {
                    return Method.Invoke(obj, Parameters);
                }
                catch (Exception )
                {
                    response.StatusCode = null == Parameters ? HttpStatusCode.BadRequest : HttpStatusCode.InternalServerError;
                    return null;
                }
            }
        }

        /// <summary>
        /// The first interface method in reflection order whose verb matches and whose template
        /// path ends the URL path wins.
        /// </summary>
        private NBWebMethodInfo FindMatchedMethod(IListenerRequest request)
        {
            NBWebMethodInfo mInfo = null;
            try
            {
                foreach (var method in _serviceProviderMethods)
                {
                    // Only the first WebInvokeAttribute declared directly on the interface method
                    // counts, and methods without one are never routed.
                    object[] attrs = method.GetCustomAttributes(typeof(WebInvokeAttribute), false);

                    if (attrs != null && attrs.Length > 0)
                    {
                        WebInvokeAttribute attr = attrs[0] as WebInvokeAttribute;
                        
                        int indexOfQuestionMark = attr.UriTemplate.IndexOf('?');
                        // Keeps the template up to the '?', for example "items?id={id}" gives
                        // "items". A template starting with '?' or having no '?' is used whole.
                        int count = 0 >= indexOfQuestionMark ? attr.UriTemplate.Length : indexOfQuestionMark;
                        string absoluteUri = attr.UriTemplate.ToLowerInvariant().Substring(0, count);

                        // The verb comparison ignores case, so "post" matches "POST".
                        bool isMethodMatched = 0 == String.Compare(request.HttpMethod, attr.Method, true);
                        // A case-insensitive test that the path (query left out) ends with the
                        // template path as whole segments, so "/commit_chunked_upload" does not
                        // match "chunked_upload".
                        bool isUriTemplateMatched = request.Url.AbsolutePath.TrimEnd('/').ToLowerInvariant().EndsWith("/" + absoluteUri);

                        // Example: with template "Items?id={id}" and GET /api/items/, the template
                        // path is "items" and the request path trims to "/api/items". That path
                        // ends with "/items", so this method is chosen.
                        if (isMethodMatched && isUriTemplateMatched)
                        {
                            mInfo = new NBWebMethodInfo();
                            mInfo.Method = method;
                            mInfo.HttpMethod = request.HttpMethod;
                            mInfo.Parameters = PrepareMethodParameters(method, request, attr.UriTemplate);
                            break;
                        }
                    }
                }
            }
            catch (Exception ) { }
            // A scan that throws leaves mInfo null, and the caller answers that with 404.
            return mInfo;
        }

        /// <summary>
        /// Builds the argument array in parameter order. For POST the request body stream goes
        /// first, so a POST method must declare its Stream parameter first. Every other non-Stream
        /// parameter is filled from the query string through the template's query part. Returns
        /// null on any failure.
        /// </summary>
        private object[] PrepareMethodParameters(MethodInfo method, IListenerRequest request, string uriTemplate)
        {
            try
            {
                char[] templateQueryValueTrimer = new char[] { '{', '}' };
                char queryParameterSpliter = '&';
                char queryStart = '?';
                char queryKeyValueSplitter = '=';

                List<object> parametersList = new List<object>();
                // The POST check ignores case, and other verbs never receive the body stream.
                if (request.HttpMethod.ToUpperInvariant() == "POST")
                {
                    parametersList.Add(request.InputStream);
                }
                int queryStartIndex = uriTemplate.IndexOf(queryStart);
                // Only templates with text before the '?' bind query values. With no '?' or a
                // leading '?', only the body stream, if any, is passed.
                if (0 < queryStartIndex)
                {
                    string rawQueryString = uriTemplate.Substring(queryStartIndex + 1);
                    Dictionary<string, string> keynameMap = new Dictionary<string, string>();
                    // Maps each placeholder name to its query key: "path={p}&size={s}" gives
                    // p→path and s→size. A repeated placeholder makes Add throw, and a pair
                    // without '=' makes split[1] throw; both end in the null return.
                    var keynames = rawQueryString.Split(queryParameterSpliter).Select(item => {
                        var split = item.Split(queryKeyValueSplitter);
                        return new KeyValuePair<string, string>(split[1].Trim(templateQueryValueTrimer), split[0].Trim(templateQueryValueTrimer));
                    });
                    foreach (var keyname in keynames)
                    {
                        keynameMap.Add(keyname.Key, keyname.Value);
                    }
                    var parameters = method.GetParameters();
                    // Method parameter names must equal placeholder names. Values are parsed as
                    // int or long for those types and passed as strings otherwise. With the map
                    // above, a method (string p, long s) called with ?path=a&size=10 gets ["a",
                    // 10L]. A parameter with no placeholder, or a number that fails to parse,
                    // throws.
                    var parameterValues = parameters.Where(item => item.ParameterType != typeof(Stream)).Select(item => {
                        string value = request.QueryParameters[keynameMap[item.Name]];
                        if (item.ParameterType == typeof(int))
                        {
                            return int.Parse(value);
                        }
                        else if (item.ParameterType == typeof(long))
                        {
                            return long.Parse(value);
                        }
                        else
                        {
                            return value as object;
                        }
                    });
                    // The Select is lazy, so the parsing runs here, still inside the try, and its
                    // exceptions also lead to the null return.
                    parametersList.AddRange(parameterValues);
                }
                return parametersList.ToArray();
            }
            catch (Exception)
            {
                return null;
            }
        }

        #region IListener Members

        public bool IsListening
        {
            get { return _listener.IsStarted; }
        }

        /// <summary>
        /// Abort, Close, Dispose and the finalizer all reduce to Stop.
        /// </summary>
        public void Abort()
        {
            try
            {
                Stop();
            }
            catch (Exception ) { }
        }

        public void Close()
        {
            try
            {
                Stop();
            }
            catch (Exception ) { }
        }
        
        /// <summary>
        /// Takes the oldest queued context and waits while the queue is empty. Once _stop is set
        /// and the queue is empty it returns null, but a context that is already queued is still
        /// handed out after Stop.
        /// </summary>
        public IListenerContext GetContext()
        {
            IListenerContext ret = null;
            bool bWait = false;
            do
            {
                bWait = false;
                lock (_cs)
                {
                    if (_list_contexts.Count > 0)
                    {
                        ret = _list_contexts[0];
                        _list_contexts.RemoveAt(0);
                    }
                    else
                    {
                        bWait = true;
                    }
                }
                if (bWait && !_stop)
                {
                    // The timeout is 5000 ticks, which is half a millisecond, so the loop rechecks
                    // the queue and _stop even without a signal.
                    _event_request_received.WaitOne(new TimeSpan(5000));
                }
            } while (bWait && !_stop);
            return ret;
        }

        /// <summary>
        /// Runs GetContext on another thread through the delegate. Pass the returned IAsyncResult
        /// to EndGetContext, which blocks until that call finishes and returns its context.
        /// </summary>
        public IAsyncResult BeginGetContext(AsyncCallback callback, object state)
        {
            return _asyncGetContextCaller.BeginInvoke(callback, state);
        }

        public IListenerContext EndGetContext(IAsyncResult asyncResult)
        {
            return _asyncGetContextCaller.EndInvoke(asyncResult);
        }

        /// <summary>
        /// Clearing _stop first lets GetContext wait again after an earlier Stop.
        /// </summary>
        public void Start()
        {
            _stop = false;
            _listener.Start();
        }

        /// <summary>
        /// _stop is set only after the server has stopped, so if _listener.Stop throws, the flag
        /// and the event are left untouched. Setting the event releases a waiting GetContext at
        /// once instead of at its next timeout.
        /// </summary>
        public void Stop()
        {
            try
            {
                _listener.Stop();
                _stop = true;
                _event_request_received.Set();
            }
            catch (Exception ) { }
        }

        /// <summary>
        /// Always reports true, and assignments are ignored.
        /// </summary>
        public bool IgnoreWriteExceptions
        {
            get
            {
                return true;
            }
            set
            {
            }
        }

        /// <summary>
        /// Performs a DNS lookup of the local host name on every read and keeps only non-loopback
        /// IPv4 addresses, in the order DNS returns them. IPv6 addresses are dropped.
        /// </summary>
        public IList<IPAddress> LocalIPAddresses
        {
            get
            {
                IList<IPAddress> ret = new List<IPAddress>();
                IPAddress[] addrs = System.Net.Dns.GetHostAddresses(System.Net.Dns.GetHostName());

                if (addrs.Length > 0)
                {
                    foreach (IPAddress addr in addrs)
                    {
                        if (System.Net.IPAddress.IsLoopback(addr))
                        {
                        }
                        else
                        {
                            if (addr.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                            {
                                ret.Add(addr);   
                            }
                        }
                    }
                }


                return ret;
                

            }
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            try
            {
                Stop();
            }
            catch (Exception ) {}
        }

        #endregion
    }
}
