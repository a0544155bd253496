/*
 * Wraps a WebClient so a caller can either post form values or fetch a string, read the JSON
 * reply, and follow the request through UploadState changes with callbacks. Url, AddValue,
 * AddHeader and the On… setters are chained while State is Preparing. Upload or Download then
 * moves to WaitingForResponse and starts a task that only begins the asynchronous call; the task's
 * continuation moves on to InProgress. The client's completion events meet in AsyncCompleted,
 * which parses the reply into _result and sets Complete or Error. Cancel only changes State; the
 * progress handler, the continuation or AsyncCompleted later sees Cancelled and closes the client.
 */
using System;
using System.Linq;
using System.Text;
using System.Net;
using Newtonsoft.Json.Linq;
using System.Collections.Specialized;
using System.Threading.Tasks;
using GoonCam.Properties;

namespace GoonCam
{
    /// <summary>
    /// StateName uses each member's int value as an index into a comma-separated resource list, so
    /// that list must follow this order: Preparing is 0 and Error is 5.
    /// </summary>
    public enum UploadState
    {
        Preparing,
        WaitingForResponse,
        InProgress,
        Complete,
        Cancelled,
        Error
    }

    public class WebClientWrapper
    {
        /// <summary>
        /// Only the State setter takes this lock, so each state change and the callbacks it fires
        /// run one after another; reads of State are not locked.
        /// </summary>
        private object _lockObject = new object();

        private Exception _error;
        /// <summary>
        /// Every path sets Error before setting State to Error, so OnError callbacks can read it.
        /// For a WebException the setter also replaces _result with the server's error body, or
        /// with null if that body is missing or not JSON.
        /// </summary>
        public Exception Error
        {
            get { return _error; }
            private set
            {
                _error = value;
                if (Error is WebException)
                {
                    _result = GetResponseObject((WebException)value);
                }
            }
        }

        private JObject _result;
        /// <summary>
        /// The path is a JSON path given to SelectToken, and a path that matches nothing gives null
        /// rather than throwing. With a result of {"a":{"b":"x"}}, the path "a.b" returns "x".
        /// </summary>
        public string GetResult(string path)
        {
            if (_result == null)
            {
                return null;
            }

            JToken token = _result.SelectToken(path, false);

            if (token == null)
            {
                return null;
            }

            return token.Value<string>();
        }

        /// <summary>
        /// From 0 to 100. Use with OnProgressUpdate
        /// </summary>
        public int Progress { get; private set; }

        private string _url;
        private WebClient _client;
        /// <summary>
        /// These are sent as form fields by Upload only; Download ignores them.
        /// </summary>
        private NameValueCollection _parameters;
        private UploadState _state;
        private Task _uploadTask;
        private Action<WebClientWrapper> _onProgressUpdate;
        private Action<WebClientWrapper> _onStateChange;
        private Action<WebClientWrapper> _onWaiting;
        private Action<WebClientWrapper> _onUpload;
        private Action<WebClientWrapper> _onComplete;
        private Action<WebClientWrapper> _onCancelled;
        private Action<WebClientWrapper> _onError;

        /// <summary>
        /// Both completion events lead into AsyncCompleted, so uploads and downloads share one
        /// end-of-request path.
        /// </summary>
        public WebClientWrapper()
        {
            _client = new WebClient();
            _parameters = new NameValueCollection();
            _client.UploadProgressChanged += new UploadProgressChangedEventHandler(_client_UploadProgressChanged);
            _client.UploadValuesCompleted += new UploadValuesCompletedEventHandler(_client_UploadValuesCompleted);
            _client.DownloadStringCompleted += new DownloadStringCompletedEventHandler(_client_DownloadStringCompleted);
        }

        /// <summary>
        /// Nothing sets State back to Preparing, so this and the other builder methods must be
        /// called before Upload or Download. A null or malformed url fails only later, inside the
        /// task, and ends in the Error state.
        /// </summary>
        public WebClientWrapper Url(string url)
        {
            if (State != UploadState.Preparing)
            {
                throw new InvalidOperationException("Url can not be changed after establishing connection.");
            }

            _url = url;
            return this;
        }

        /// <summary>
        /// Add parameters 
        /// </summary>
        public WebClientWrapper AddValue(string name, string value)
        {
            if (State != UploadState.Preparing)
            {
                throw new InvalidOperationException("Values can not be added after establishing connection.");
            }

            _parameters.Add(name, value);
            return this;
        }

        /// <summary>
        /// The string is one "Name: value" header line. After Close the client is null and the
        /// header is skipped.
        /// </summary>
        public WebClientWrapper AddHeader(string header) 
        {
            if (State != UploadState.Preparing)
            {
                throw new InvalidOperationException("Headers can not be added after establishing connection.");
            }

            if (_client != null)
            {
                _client.Headers.Add(header);
            }

            return this;
        }

        public UploadState State
        {
            get { return _state; }
            private set
            {
                // Callbacks run inside the lock, on whichever thread changed the state. The
                // general state-change callback runs first, then the callback for the new state;
                // Preparing has none.
                lock (_lockObject)
                {
                    _state = value;

                    if (_onStateChange != null)
                    {
                        _onStateChange(this);
                    }
                    
                    switch (State)
                    {
                        case UploadState.WaitingForResponse: if(_onWaiting != null) { _onWaiting(this); } break;
                        case UploadState.InProgress: if(_onUpload != null) { _onUpload(this); } break;
                        case UploadState.Complete: if(_onComplete != null) { _onComplete(this); } break;
                        case UploadState.Cancelled: if(_onCancelled != null) { _onCancelled(this); } break;
                        case UploadState.Error: if(_onError != null) { _onError(this); } break;
                    }
                }
            }
        }

        public string StateName
        {
            // With State Complete (3), this returns the fourth entry of the list with its
            // whitespace trimmed.
            get { return Resources.UploadStateNames.Split(',')[(int)State].Trim(); }
        }

        /// <summary>
        /// Get JObject from exception response
        /// </summary>
        private JObject GetResponseObject(WebException webException)
        {
            // The catch turns every failure into null, for example a WebException that has no
            // response or a body that is not a JSON object.
            try
            {
                WebResponse response = webException.Response;

                System.IO.Stream stream = response.GetResponseStream();
                // The reply is JSON, so its bytes are decoded as UTF-8.
                using (System.IO.StreamReader reader = new System.IO.StreamReader(stream, Encoding.UTF8))
                {
                    return JObject.Parse(reader.ReadToEnd());
                }
            }
            catch
            {
                return null;
            }
        }

        public WebClientWrapper Download()
        {
            return Execute(false);
        }

        public WebClientWrapper Upload()
        {
            return Execute(true);
        }

        /// <summary>
        /// After Close the client is null, so this returns without changing State. Otherwise the
        /// task completes as soon as the async call has been started, not when the reply arrives.
        /// </summary>
        private WebClientWrapper Execute(bool upload)
        {
            if (_client != null)
            {
                State = UploadState.WaitingForResponse;

                _uploadTask = new Task(() =>
                {
                    if (upload)
                    {
                        _client.UploadValuesAsync(new Uri(_url), _parameters);
                    }
                    else
                    {
                        _client.DownloadStringAsync(new Uri(_url));
                    }
                });

                // This only moves on from WaitingForResponse, so a state that Cancel or a
                // completion handler has already set is left as it is.
                _uploadTask.ContinueWith((task) =>
                { 
                    if(State == UploadState.WaitingForResponse)
                    {
                        if (task.IsFaulted)
                        {
                            // This is an AggregateException, for example one wrapping a
                            // UriFormatException from a bad url. It is not a WebException, so
                            // _result is left unchanged.
                            Error = task.Exception;
                            State = UploadState.Error;
                        }
                        // A faulted task is completed as well, and its Error state stays.
                        else if (task.IsCompleted)
                        {
                            State = UploadState.InProgress;
                        }  
                    }
                    else if(State == UploadState.Cancelled)
                    {
                        // upload was cancelled before it even started
                        if (_client != null)
                        {
                            _client.CancelAsync();
                        }
                        Close();
                    }

                    // Clearing the field lets the finished task be collected.
                    _uploadTask = null;
                });
                _uploadTask.Start();
            }

            return this;
        }

        /// <summary>
        /// Only uploads raise this event. For an upload, a call to Cancel takes effect at the next
        /// progress report.
        /// </summary>
        void _client_UploadProgressChanged(object sender, UploadProgressChangedEventArgs e)
        {
            // close client if cancelled. Don't call any callbacks.
            if (State == UploadState.Cancelled)
            {
                if (_client != null)
                {
                    _client.CancelAsync();
                }
                Close();
                return;
            }

            // TotalBytesToSend may be unknown or zero. In that case Progress keeps its last value.
            // Example: 512 of 2048 bytes gives 25.
            if (e.TotalBytesToSend > 0)
            {
                // The cast to int truncates: 1 of 3 bytes gives 33.
                Progress = (int)((decimal)e.BytesSent * 100 / e.TotalBytesToSend);
            }
            if (_onProgressUpdate != null)
            {
                _onProgressUpdate(this);
            }
        }

        private void _client_DownloadStringCompleted(object sender, DownloadStringCompletedEventArgs e)
        {
            // Reading Result after a cancel or an error would throw, so null is passed in those
            // cases and AsyncCompleted handles them before it reads the result.
            AsyncCompleted(e, (!e.Cancelled && e.Error == null) ? e.Result : null);  
        }

        /// <summary>
        /// The checks run in order: first the wrapper's own Cancel, then a cancellation by the
        /// client, then a transfer error, then a reply that does not parse. Only after all four
        /// does the request count as complete.
        /// </summary>
        private void AsyncCompleted(System.ComponentModel.AsyncCompletedEventArgs e, string result)
        {
            // closing with no callbacks
            if (State == UploadState.Cancelled)
            {
                Close();
                return;
            }

            // This branch is reached only when the client reports a cancellation while State is
            // not already Cancelled.
            if (e.Cancelled)
            {
                State = UploadState.Cancelled;
                Close();
                return;
            }
            if (e.Error != null)
            {
                Error = e.Error;
                State = UploadState.Error;
                Close();
                return;
            }
            // set values and trigger state changing event
            try
            {
                // JObject.Parse also rejects a reply that is valid JSON but not an object, such as
                // "[1]", and that ends in the Error state.
                _result = JObject.Parse(result);
            }
            catch (Exception exception)
            {
                // A reply that is no JSON is the error itself.
                Error = exception;
                State = UploadState.Error;
                Close();
                return;
            }

            // upload completed successfully
            State = UploadState.Complete;
        }

        private void _client_UploadValuesCompleted(object sender, UploadValuesCompletedEventArgs e)
        {
            // The upload reply arrives as bytes and is decoded as UTF-8 before parsing.
            AsyncCompleted(e, 
                (!e.Cancelled && e.Error == null) ? 
                    Encoding.UTF8.GetString(e.Result) :
                    null);
        }

        /// <summary>
        /// Each setter stores one callback and replaces any earlier one; passing null removes it.
        /// </summary>
        public WebClientWrapper OnStateChange(Action<WebClientWrapper> onStateChange)
        {
            _onStateChange = onStateChange;
            return this;
        }

        public WebClientWrapper OnWaiting(Action<WebClientWrapper> callback)
        {
            _onWaiting = callback;
            return this;
        }

        public WebClientWrapper OnUpload(Action<WebClientWrapper> callback)
        {
            _onUpload = callback;
            return this;
        }

        public WebClientWrapper OnComplete(Action<WebClientWrapper> callback)
        {
            _onComplete = callback;
            return this;
        }

        public WebClientWrapper OnCancelled(Action<WebClientWrapper> callback)
        {
            _onCancelled = callback;
            return this;
        }

        public WebClientWrapper OnError(Action<WebClientWrapper> callback)
        {
            _onError = callback;
            return this;
        }

        public WebClientWrapper OnProgressUpdate(Action<WebClientWrapper> onProgressUpdate)
        {
            _onProgressUpdate = onProgressUpdate;
            return this;
        }

        /// <summary>
        /// Close can be called more than once. Once the client is null, Execute does nothing and
        /// AddHeader skips the header.
        /// </summary>
        public void Close()
        {
            if (_client != null)
            {
                _client.Dispose();
                _client = null;
            }
        }

        /// <summary>
        /// Only State changes here, which fires the state-change and cancelled callbacks. The
        /// network request itself is stopped later, by the progress handler, the continuation or
        /// AsyncCompleted.
        /// </summary>
        public void Cancel()
        {
            State = UploadState.Cancelled;
        }
    }
}
