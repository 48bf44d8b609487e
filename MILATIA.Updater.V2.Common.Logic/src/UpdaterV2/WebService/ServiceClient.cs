/*
 * Calls the update server's service over basic HTTP. Each constructor derives the binding from an
 * EndpointConfiguration value, and takes the address either from that value or as given. Every
 * call is passed on to the channel that ClientBase builds. The secure value pairs Transport
 * security with SecureServiceURL, and the other pairs plain HTTP with UnsecureServiceURL, so the
 * binding and address match unless a remoteAddress is passed.
 */
namespace MILATIA.UpdaterV2.WebService {
    using MILATIA.Updater.V2.Common.Logic.Properties;
    
    
    /// <summary>
    /// Client of the update server's web service, in the form the service model tools generate for
    /// <see cref="IService"/>. The endpoint addresses come from <see cref="Settings"/>.
    /// </summary>
    public partial class ServiceClient : System.ServiceModel.ClientBase<MILATIA.UpdaterV2.WebService.IService>, MILATIA.UpdaterV2.WebService.IService {
        
        public ServiceClient(EndpointConfiguration endpointConfiguration) : 
                base(ServiceClient.GetBindingForEndpoint(endpointConfiguration), ServiceClient.GetEndpointAddress(endpointConfiguration)) {
        }
        
        /// <summary>
        /// The binding still follows the enum: with secureHttpBinding it demands Transport
        /// security, so WCF rejects a remoteAddress that is not https.
        /// </summary>
        public ServiceClient(EndpointConfiguration endpointConfiguration, string remoteAddress) : 
                base(ServiceClient.GetBindingForEndpoint(endpointConfiguration), new System.ServiceModel.EndpointAddress(remoteAddress)) {
        }
        
        public MILATIA.UpdaterV2.WebService.GetBackXml ExecuteXml(string head, string data) {
            return base.Channel.ExecuteXml(head, data);
        }
        
        public System.Threading.Tasks.Task<MILATIA.UpdaterV2.WebService.GetBackBin> ExecuteBinAsync(byte[] head, byte[] data) {
            return base.Channel.ExecuteBinAsync(head, data);
        }
        
        public System.Threading.Tasks.Task<MILATIA.UpdaterV2.WebService.GetBackXml> ExecuteXmlAsync(string head, string data) {
            return base.Channel.ExecuteXmlAsync(head, data);
        }
        
        public System.Threading.Tasks.Task<MILATIA.UpdaterV2.WebService.GetBackJSON> ExecuteJSONAsync(string head, string data) {
            return base.Channel.ExecuteJSONAsync(head, data);
        }
        
        private static System.ServiceModel.Channels.Binding GetBindingForEndpoint(EndpointConfiguration endpointConfiguration) {
            // Any value other than secureHttpBinding, unsecureHttpBinding included, gets the plain
            // binding.
            System.ServiceModel.BasicHttpBinding result = (endpointConfiguration == EndpointConfiguration.secureHttpBinding)
                ? new System.ServiceModel.BasicHttpBinding(System.ServiceModel.BasicHttpSecurityMode.Transport)
                : new System.ServiceModel.BasicHttpBinding();
            // The limits are raised from their small defaults so that large replies are not
            // refused. In buffered mode WCF requires MaxBufferSize to equal
            // MaxReceivedMessageSize, so both are int.MaxValue.
            result.MaxBufferSize = int.MaxValue;
            result.ReaderQuotas = System.Xml.XmlDictionaryReaderQuotas.Max;
            result.MaxReceivedMessageSize = int.MaxValue;
            // Cookies the server sets are sent again on later calls of the same client.
            result.AllowCookies = true;
            return result;
        }
        
        private static System.ServiceModel.EndpointAddress GetEndpointAddress(EndpointConfiguration endpointConfiguration) {
            if ((endpointConfiguration == EndpointConfiguration.secureHttpBinding)) {
                return new System.ServiceModel.EndpointAddress(Settings.Default.SecureServiceURL);
            }
            return new System.ServiceModel.EndpointAddress(Settings.Default.UnsecureServiceURL);
        }
        
        public enum EndpointConfiguration {
            
            secureHttpBinding,
            
            unsecureHttpBinding,
        }
    }
}
