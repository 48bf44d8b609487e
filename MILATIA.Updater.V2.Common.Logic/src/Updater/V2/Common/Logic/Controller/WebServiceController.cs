/*
 * Calls the updater web service through one XML entry point and returns typed results, either
 * synchronously or through a completion delegate. Every call builds a header holding a timestamp,
 * the method name and the session id. It copies the same timestamp into the input and sends both
 * as XML strings. It then accepts the answer only if the code is zero and the timestamp comes back
 * unchanged. The constructor must run InitWebAccess before any call, because that creates the
 * client and the table of pending asynchronous delegates. If a call fails in transport, the client
 * is swapped for the unsecure binding and the call is repeated.
 */
namespace MILATIA.Updater.V2.Common.Logic.Controller
{
    using MILATIA.Serialization;
    using MILATIA.Updater.V2.Common.DataType;
    using MILATIA.Updater.V2.Common.DataType.Web;
    using MILATIA.Updater.V2.Common.DataType.Web.WebMethodCall;
    using MILATIA.Updater.V2.Common.Logic.Helpers;
    using MILATIA.Updater.V2.Common.Logic.Properties;
    using MILATIA.Net;
    using MILATIA.UpdaterV2.WebService;
    using System;
    using System.Collections.Generic;
    using System.ServiceModel;
    using Request = WebServiceCommon.Classes.Request;
    using R = WebServiceCommon.Classes.Response;
    using I = WebServiceCommon.Interfaces.Response;
    using X = MILATIA.Updater.V2.Access.DTO;
    using W = MILATIA.Updater.V2.Common.DataType.Web.DTO;
    using RI = WebServiceCommon.Interfaces.Request;
    using RD = WebServiceCommon.Classes.Request;
    using E = MILATIA.Updater.V2.Common.Logic.Constants.EError;

    public class WebServiceController : DisposableBase
    {
        #region Local.Variables

        private CommonLogic logic;

        /// <summary>
        /// Compared with the current endpoint address to decide whether a failed call may still
        /// fall back to the unsecure binding.
        /// </summary>
        private static string UnsecureUrl => Settings.Default.UnsecureServiceURL;

        /// <summary>
        /// InitWebAccess replaces this client, and so does the fallback inside
        /// ExecuteWebMethodInternal. Later calls then use whichever endpoint was set last.
        /// </summary>
        private ServiceClient updaterV2WebService;

        /// <summary>
        /// Dictionary that contains the delegate call for each webmethod call for callback
        /// </summary>
        private Dictionary<string, WebMethodCompletedDelegate> webMethodsAsyncDelegates;

        #endregion Local.Variables

        #region Constructur.Destructor

        public WebServiceController(CommonLogic logic)
        {
            this.logic = logic;
            this.InitWebAccess();
        }

        #endregion Constructur.Destructor

        #region Public.Methods

        #region Control.Methods

        /// <summary>
        /// Returns the configuration for one application version and hands back the updater data
        /// URL through the out parameter. The Config field arrives as an XML string and is
        /// deserialized into ApplicationVersionConfig here.
        /// </summary>
        public ApplicationVersionConfig GetApplicationVersionConfig(string applicationID, string version, out string updaterURL)
        {
            W.GetConfigV2In inData = new W.GetConfigV2In()
            {
                ApplicationID = applicationID,
                Version = version
            };

            W.GetConfigV2Out outData = this.ExecuteWebMethod<W.GetConfigV2Out>(string.Empty, "MILATIA.Updater.V2.WebMethods.MetaData.GetConfigV2", inData);
            updaterURL = outData.UpdaterDataURL;

            return XmlSerializer.DeserializeFromString<ApplicationVersionConfig>(outData.Config);
        }

        public string GetCurrentVersion(string applicationID)
        {
            X.GetCurrentVersionV1In inData = new X.GetCurrentVersionV1In()
            {
                ApplicationID = applicationID
            };

            return this.ExecuteWebMethod<X.GetCurrentVersionV1Out>(string.Empty, "MILATIA.Updater.V2.WebMethods.MetaData.GetCurrentVersionV1", inData).CurrentVersion;
        }

        public void GetCurrentVersionAsync(string applicationID, WebMethodCompletedDelegate webMethodCompletedDelegate)
        {
            X.GetCurrentVersionV1In inData = new X.GetCurrentVersionV1In()
            {
                ApplicationID = applicationID
            };

            this.ExecuteWebMethodAsync<X.GetCurrentVersionV1Out>(string.Empty, "MILATIA.Updater.V2.WebMethods.MetaData.GetCurrentVersionV1", inData, webMethodCompletedDelegate);
        }

        public Dictionary<string, ChecksumInfo> GetHashcodeFile(string applicationID, string version)
        {
            W.GetChecksumsV1In inData = new W.GetChecksumsV1In()
            {
                ApplicationID = applicationID,
                Version = version
            };

            return this.ExecuteWebMethod<W.GetChecksumsV1Out>(string.Empty, "MILATIA.Updater.V2.WebMethods.MetaData.GetChecksumsV1", inData).Checksums;
        }

        /// <summary>
        /// Any failure, including a web service error code, yields an empty string instead of an
        /// exception.
        /// </summary>
        public string GetUpdaterURL()
        {
            W.GetUpdaterURLV1In inData = new W.GetUpdaterURLV1In();

            try
            {
                return this.ExecuteWebMethod<X.GetUpdaterURLV1Out>(string.Empty, "MILATIA.Updater.V2.WebMethods.MetaData.GetUpdaterURLV1", inData).UpdaterURL;
            }
            catch
            {
                return string.Empty;
            }
        }

        public void SendTMACommand(object tmaCommand)
        {
            W.LogTMADataV1In inData = new W.LogTMADataV1In()
            {
                TMACommand = tmaCommand
            };

            this.ExecuteWebMethod<W.LogTMADataV1Out>(string.Empty, "MILATIA.Updater.V2.WebMethods.TMA.LogTMADataV1", inData);
        }

        [Obsolete("Will be removed in next release.")]
        public bool IsSecureConnectionPossible { get; private set; }

        #endregion Control.Methods

        #region WebMethods

        /// <summary>
        /// Executes a web method in the webservice synchronous
        /// </summary>
        /// <typeparam name="TOutput">Return type of the web method</typeparam>
        /// <param name="sessionID">Sesstion id</param>
        /// <param name="methodName">Method name</param>
        /// <param name="inputData">Input data for the webmethod</param>
        /// <returns>Data as OuputType</returns>
        public TOutput ExecuteWebMethod<TOutput>(string sessionID, string methodName, object inputData)
        {
            // Synchronous calls pass an empty call ID, since no delegate lookup follows. Data is
            // cast to TOutput, so a mismatched type throws InvalidCastException here.
            var internalOutput = this.ExecuteWebMethodInternal<TOutput>(sessionID, methodName, inputData, string.Empty);
            return (TOutput)internalOutput.Data;
        }

        /// <summary>
        /// Executes a web method in the webservice asynchronous
        /// </summary>
        /// <typeparam name="TOutput">Return type of the web method</typeparam>
        /// <param name="sessionID">Sesstion id</param>
        /// <param name="methodName">Method name</param>
        /// <param name="inputData">Input data for the webmethod</param>
        /// <param name="webMethodCompletedDelegate">Delegate that is called after work done</param>
        public void ExecuteWebMethodAsync<TOutput>(string sessionID, string methodName, object inputData, WebMethodCompletedDelegate webMethodCompletedDelegate)
        {
            // The GUID key is what ties the callback back to the delegate registered for it.
            string callID = this.GetCallID();
            this.webMethodsAsyncDelegates.Add(callID, webMethodCompletedDelegate);
            var methodCaller = new Func<string, string, object, string, WebMehtodCompletedEventArgs>(this.ExecuteWebMethodInternal<TOutput>);
            var callBack = new AsyncCallback(this.AsyncWebMethodCallback<TOutput>);
            // The state tuple carries the caller, call ID and method name so the callback can
            // still report which call ended when EndInvoke throws.
            methodCaller.BeginInvoke(sessionID, methodName, inputData, callID, callBack, Tuple.Create(methodCaller, callID, methodName));
        }

        #endregion WebMethods

        #endregion Public.Methods

        #region Web.Methods and Callback

        public void InitWebAccess()
        {
            // The updater URL under the updater's key (the server names it, CheckServiceURL stores
            // it) is the base of the web service; without one the settings' address is used.
            string url = Convert.ToString(RegistryHelper.GetRegistryValue("URL", string.Empty));
            this.updaterV2WebService = string.IsNullOrWhiteSpace(url)
                ? new ServiceClient(ServiceClient.EndpointConfiguration.secureHttpBinding)
                : new ServiceClient(url.StartsWith("https:", StringComparison.OrdinalIgnoreCase) ? ServiceClient.EndpointConfiguration.secureHttpBinding : ServiceClient.EndpointConfiguration.unsecureHttpBinding, url.TrimEnd('/') + "/Service.svc");

            this.webMethodsAsyncDelegates = new Dictionary<string, WebMethodCompletedDelegate>();
        }

        /// <summary>
        /// Acts only when the proxy says it is used. It then sets the process-wide default proxy
        /// for the endpoint address and makes the binding use it. The keepAlive and
        /// expect100Continue flags are not read.
        /// </summary>
        public void SetProxy(MILATIAWebProxy proxy, bool keepAlive, bool expect100Continue)
        {
            if (proxy?.UseProxy == true)
            {
                System.Net.WebRequest.DefaultWebProxy = proxy.GetProxy(this.updaterV2WebService.Endpoint.Address.Uri.ToString());
                (this.updaterV2WebService.Endpoint.Binding as BasicHttpBinding).UseDefaultWebProxy = true;
            }
        }

        [Obsolete("Removed when https enabled.")]
        public string GetActiveDataURL()
        {
            return this.updaterV2WebService.Endpoint.Address.Uri.ToString().ToLowerInvariant().Replace("service.svc", "data");
        }

        /// <summary>
        /// Drops the client reference and empties the table of pending asynchronous delegates.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.updaterV2WebService != null)
                {
                    this.updaterV2WebService = null;
                }

                if (this.webMethodsAsyncDelegates != null)
                {
                    this.webMethodsAsyncDelegates.Clear();
                    this.webMethodsAsyncDelegates = null;
                }
            }
        }

        /// <summary>
        /// Runs when the delegate's BeginInvoke work ends, whether it succeeded or failed.
        /// </summary>
        private void AsyncWebMethodCallback<TOutput>(IAsyncResult result)
        {
            var state = (result.AsyncState as Tuple<Func<string, string, object, string, WebMehtodCompletedEventArgs>, string, string>);
            var methodCaller = state.Item1;
            WebMehtodCompletedEventArgs webMethodData;
            try
            {
                webMethodData = methodCaller.EndInvoke(result);
            }
            catch (Exception)
            {
                // On failure a result is built with only CallID and WebMethod. The caller's
                // delegate therefore still runs, but receives null Data.
                webMethodData = new WebMehtodCompletedEventArgs()
                {
                    CallID = state.Item2,
                    WebMethod = state.Item3
                };
            }

            WebMethodCompletedDelegate webMethodCompletedDelegate = this.webMethodsAsyncDelegates[webMethodData.CallID];

            // Dictionary.Add accepts a null delegate. Such a call is completed silently, and its
            // entry is still removed below.
            if (webMethodCompletedDelegate != null)
            {
                AsyncWebMethodResult asyncWebMethodResult = new AsyncWebMethodResult()
                {
                    Data = webMethodData.Data,
                    WebMethod = webMethodData.WebMethod
                };

                webMethodCompletedDelegate(asyncWebMethodResult);
            }

            this.webMethodsAsyncDelegates.Remove(webMethodData.CallID);
        }

        /// <summary>
        /// Builds the header, sends the request, and returns the result tagged with the call ID. It
        /// throws WebServiceException with an EError or server code on every failure path.
        /// </summary>
        private WebMehtodCompletedEventArgs ExecuteWebMethodInternal<TOutput>(string sessionID, string methodName, object inputData, string callID)
        {
            var head = new Request.DataHeader();

            // Input must implement one of the two IRequestData interfaces. Otherwise the call
            // fails with DataNotImplementedIRequestData before anything is sent.
            void ThrowIfNotRequestDataOrSetTimeStamp()
            {
                if (inputData is X.Base.IRequestData requestData)
                {
                    requestData.TimeStamp = head.TimeStamp;
                }
                else if (inputData is RI.IRequestData iRequestData)
                {
                    iRequestData.TimeStamp = head.TimeStamp;
                }
                else throw new WebServiceCommon.Exceptions.WebServiceException()
                {
                    InternalError = (int)E.DataNotImplementedIRequestData
                };
            }

            // Must come before the local function runs, because that function copies
            // head.TimeStamp into the input. The response check below compares against the same
            // value.
            head.TimeStamp = DateTime.Now;
            head.Function = methodName;
            head.Sid = sessionID;

            ThrowIfNotRequestDataOrSetTimeStamp();

            R.ResponseData<TOutput> output;
            try
            {
                GetBackXml getBack = null;

                getBack = this.updaterV2WebService.ExecuteXml(XmlSerializer.SerializeToString(head), XmlSerializer.SerializeToString(inputData));


                // Reaching this line means the endpoint answered, whatever code it returned.
                this.IsSecureConnectionPossible = true;
                // Code 0 means success. Any other code becomes InternalError of the thrown
                // exception.
                if (getBack.Code == 0)
                {
                    output = XmlSerializer.DeserializeFromString<R.ResponseData<TOutput>>(getBack.Data);
                }
                else
                {
                    throw new WebServiceCommon.Exceptions.WebServiceException("Error on web service call")
                    {
                        InternalError = getBack.Code
                    };
                }
            }
            catch (WebServiceCommon.Exceptions.WebServiceException)
            {
                // The server answered with its error code, which reaches the caller unchanged.
                throw;
            }
            catch (Exception fault)
            {
                // A transport or deserialization failure leads to a retry on the unsecure binding,
                // unless the failing endpoint already uses the UnsecureUrl address. In that case
                // the failure is wrapped as GlobalError with the original message.
                if (this.updaterV2WebService.Endpoint.Address.Uri.ToString() != UnsecureUrl)
                {
                    this.IsSecureConnectionPossible = false;

                    this.updaterV2WebService.Close();

                    // The new client takes its address from the unsecure endpoint configuration,
                    // not from the stored URL.
                    this.updaterV2WebService = new ServiceClient(ServiceClient.EndpointConfiguration.unsecureHttpBinding);

                    return this.ExecuteWebMethodInternal<TOutput>(sessionID, methodName, inputData, callID);
                }

                throw new WebServiceCommon.Exceptions.WebServiceException(fault.Message)
                {
                    InternalError = (int)E.GlobalError
                };
            }

            // A null response object is reported as ResponseNullAfterDeserialize.
            if (output == null)
            {
                throw new WebServiceCommon.Exceptions.WebServiceException()
                {
                    InternalError = (int)E.ResponseNullAfterDeserialize
                };
            }
            else if (output.TimeStamp != head.TimeStamp)
            {
                throw new WebServiceCommon.Exceptions.WebServiceException()
                {
                    InternalError = (int)E.ResponseTimeStampNotEqual
                };
            }

            var webMethodResult = new WebMehtodCompletedEventArgs()
            {
                CallID = callID,
                Data = output.Data,
                WebMethod = methodName
            };

            return webMethodResult;
        }

        /// <summary>
        /// Returns the GUID as 32 hex digits without hyphens. If the GUID is empty or the string is
        /// blank, it calls itself again to get a new one.
        /// </summary>
        private string GetCallID()
        {
            Guid guid = Guid.NewGuid();
            if (guid != Guid.Empty)
            {
                string guidString = guid.ToString("N");

                if (!string.IsNullOrWhiteSpace(guidString))
                {
                    return guidString;
                }
            }

            return this.GetCallID();
        }

        #endregion Web.Methods and Callback
    }
}
