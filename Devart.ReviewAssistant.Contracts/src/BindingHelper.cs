/*
 * Builds the WCF bindings and endpoint settings a client uses to reach the service over HTTP or
 * HTTPS, and checks that the server's contract matches the local one. The CreateBinding and
 * CreateCompatibleBinding methods lift every size and reader quota to int.MaxValue and differ only
 * in how the channel stack is built. PerformServerOperation wraps a call in temporary process-wide
 * network settings and restores them afterwards. CheckContract runs against a service proxy,
 * records results in the user's registry and turns a version mismatch into a failed
 * OperationResult.
 */
using System;
using System.Net;
using System.ServiceModel;
using System.Net.Security;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.Xml;
using Devart.ReviewAssistant.Common;

namespace Devart.ReviewAssistant.Contracts
{
    public static class BindingHelper
    {
        public static Binding CreateBinding(TimeSpan timeout, TimeSpan sendTimeOut, bool isSecure)
        {
            // Open and close share one timeout, while ReceiveTimeout is fixed at ten minutes
            // whatever the arguments are.
            var result = new CustomBinding
                             {
                                 OpenTimeout = timeout,
                                 CloseTimeout = timeout,
                                 SendTimeout = sendTimeOut,
                                 ReceiveTimeout = new TimeSpan(0, 10, 0)
                             };

            // HttpsTransportBindingElement derives from HttpTransportBindingElement, so one
            // variable can hold either and the quota settings below apply to both.
            HttpTransportBindingElement transport;
            if (isSecure)
            {
                transport = new HttpsTransportBindingElement();
            }
            else
            {
                transport = new HttpTransportBindingElement();
            }

            transport.MaxBufferSize = int.MaxValue;
            transport.MaxBufferPoolSize = int.MaxValue;
            transport.MaxReceivedMessageSize = int.MaxValue;

            var encoder = new TextMessageEncodingBindingElement();
            encoder.ReaderQuotas.MaxArrayLength = int.MaxValue;
            encoder.ReaderQuotas.MaxBytesPerRead = int.MaxValue;
            encoder.ReaderQuotas.MaxDepth = int.MaxValue;
            encoder.ReaderQuotas.MaxNameTableCharCount = int.MaxValue;
            encoder.ReaderQuotas.MaxStringContentLength = int.MaxValue;

            // The transport element is added last because a custom binding's stack must end with
            // its transport.
            result.Elements.Add(encoder);
            result.Elements.Add(new ReliableSessionBindingElement());
            result.Elements.Add(transport);
            return result;
        }

        /// <summary>
        /// Unlike CreateBinding, this builds a standard binding with no reliable session. A secure
        /// call gives a WSHttpBinding and any other call gives a BasicHttpBinding.
        /// </summary>
        public static Binding CreateCompatibleBinding(TimeSpan timeout, TimeSpan sendTimeOut, bool isSecure)
        {
            var quotas = new XmlDictionaryReaderQuotas()
            {
                MaxArrayLength = int.MaxValue,
                MaxBytesPerRead = int.MaxValue,
                MaxDepth = int.MaxValue,
                MaxNameTableCharCount = int.MaxValue,
                MaxStringContentLength = int.MaxValue
            };
            if (isSecure)
            {
                var result = new WSHttpBinding
                {
                    MaxBufferPoolSize = int.MaxValue,
                    MaxReceivedMessageSize = int.MaxValue,
                    OpenTimeout = timeout,
                    CloseTimeout = timeout,
                    SendTimeout = sendTimeOut,
                    ReceiveTimeout = new TimeSpan(0, 10, 0),
                    ReaderQuotas = quotas
                  };
                // Transport mode secures the channel with HTTPS alone, and the client sends no
                // HTTP credentials.
                result.Security.Mode = SecurityMode.Transport;
                result.Security.Transport.ClientCredentialType = HttpClientCredentialType.None;
                return result;
            }
            var basic = new BasicHttpBinding
            {
                MaxBufferPoolSize = int.MaxValue,
                MaxReceivedMessageSize = int.MaxValue,
                MaxBufferSize = int.MaxValue,
                OpenTimeout = timeout,
                CloseTimeout = timeout,
                SendTimeout = sendTimeOut,
                ReceiveTimeout = new TimeSpan(0, 10, 0),
                ReaderQuotas = quotas
            };
            return basic;
        }

        /// <summary>
        /// Uses a 30 second open and close timeout and a 2 minute send timeout.
        /// </summary>
        public static Binding CreateBinding(bool isSecure)
        {
            return CreateBinding(new TimeSpan(0, 0, 30), new TimeSpan(0, 2, 0), isSecure);
        }

        /// <summary>
        /// Raises the object-graph item limit on each operation that has a data contract serializer
        /// behavior. Operations without that behavior are left unchanged.
        /// </summary>
        public static void SetupEndPoint(ServiceEndpoint endPoint)
        {
            DataContractSerializerOperationBehavior operation;
            foreach (var operationDescription in endPoint.Contract.Operations)
            {
                operation = operationDescription.Behaviors.Find<DataContractSerializerOperationBehavior>();
                if (operation != null)
                {
                    operation.MaxItemsInObjectGraph = int.MaxValue;
                }
            }
        }

        /// <summary>
        /// Returns true if any address the host resolves to is loopback or is one of this machine's
        /// own addresses. Any DNS or other failure gives false.
        /// </summary>
        public static bool IsLocalUrl(string url)
        {
            try
            {
                string hostName;
                // A string that is not an absolute URI, such as "localhost" with no scheme, makes
                // the Uri constructor throw, so the whole string is used as the host name.
                try
                {
                    hostName = new Uri(url).Host;
                }
                catch
                {
                    hostName = url;
                }
                var hostAddresses = Dns.GetHostAddresses(hostName);
                var localhostAddresses = Dns.GetHostAddresses(Dns.GetHostName());

                foreach (var hostAddress in hostAddresses)
                {
                    if (IPAddress.IsLoopback(hostAddress))
                    {
                        return true;
                    }
                    foreach (var localhostAddress in localhostAddresses)
                    {
                        if (hostAddress.Equals(localhostAddress))
                        {
                            return true;
                        }
                    }
                }
            }
            catch
            {
                return false;
            }
            return false;
        }

        public static string GetContractUrl(string url)
        {
            if (url == null)
            {
                return null;
            }
            url = url.Trim();
            if (url.Length == 0)
            {
                return string.Empty;
            }

            if (url[url.Length - 1] != '/')
            {
                url += '/';
            }
            url += "reviewassistant.svc";
            return url;
        }

        public static void PerformServerOperation(Action action)
        {
            PerformServerOperation(null, action);
        }

        /// <summary>
        /// Changes three process-wide settings for the duration of the action and restores them in
        /// the finally block, even when the action throws.
        /// </summary>
        public static void PerformServerOperation(Uri contractAddress, Action action)
        {
            var savedExpect100Continue = ServicePointManager.Expect100Continue;
            // Turns off the 100-Continue handshake so each request is sent in one exchange.
            ServicePointManager.Expect100Continue = false;
            ICredentials proxyCredentials = null;
            if (WebRequest.DefaultWebProxy != null)
            {
                proxyCredentials = WebRequest.DefaultWebProxy.Credentials;
                // The proxy's current credentials are saved so the finally block can put them back
                // after the default credentials have been used.
                WebRequest.DefaultWebProxy.Credentials = CredentialCache.DefaultCredentials;
            }

            var callback = ServicePointManager.ServerCertificateValidationCallback;
            // The replacement accepts any certificate with no policy errors. For any other
            // certificate it defers to the callback that was in place before, and rejects it if
            // there was none.
            ServicePointManager.ServerCertificateValidationCallback = delegate(object sender, System.Security.Cryptography.X509Certificates.X509Certificate certificate, 
                                                                               System.Security.Cryptography.X509Certificates.X509Chain chain, 
                                                                      SslPolicyErrors sslPolicyErrors)
                                                                  {
                                                                      if (sslPolicyErrors == SslPolicyErrors.None)
                                                                      {
                                                                          return true;
                                                                      }
                                                                      return callback != null && callback(sender, certificate, chain, sslPolicyErrors);
                                                                  };
            try
            {
                action();
            }
            finally
            {
                ServicePointManager.ServerCertificateValidationCallback = callback;
                ServicePointManager.Expect100Continue = savedExpect100Continue;
                if (WebRequest.DefaultWebProxy != null)
                {
                    WebRequest.DefaultWebProxy.Credentials = proxyCredentials;
                }
            }
        }

        /// <summary>
        /// Queries the server's contract version and saves it to the user's registry before
        /// comparing, so the value is recorded even when the versions differ.
        /// </summary>
        public static OperationResult CheckContract(IReviewAssistantService reviewAssistantService, string serverUrl)
        {
            int contractVersion = reviewAssistantService.GetContractVersion();

            Devart.Common.RegistryHelper.SaveUserValue(Devart.ReviewAssistant.Common.ProductPaths.RegistryKey, "LocalConnection", !BindingHelper.IsLocalUrl(serverUrl));
            Devart.Common.RegistryHelper.SaveUserValue(Devart.ReviewAssistant.Common.ProductPaths.RegistryKey, "ServerContractVersion", contractVersion);

            if (contractVersion != ContractInfo.ContractVersion)
            {
                // For a server contract version above 12 the server is also asked for its product
                // version; otherwise a fixed text stands in for it in the message.
                var message = string.Format(System.Globalization.CultureInfo.InvariantCulture, "Server version is {0}, but Review Assistant version is {1}", 
                                    contractVersion > 12 ? reviewAssistantService.GetProductVersion() : "less than 3.6.277.0", InstallInfoHelper.ReviewAssistantVersion);
                return new OperationResult(OperationResultStatus.CommunicationError, message);
            }

            return OperationResult.Ok;
        }
    }
}
