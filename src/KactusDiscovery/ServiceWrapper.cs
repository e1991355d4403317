using System.ServiceModel;

namespace KactusDiscovery
{
    /// <summary>
    /// Opens the WCF channel to the application server. servidor is the server (host:port) and
    /// servicio the service's name, so the endpoint is net.tcp://servidor/servicio.
    /// </summary>
    public class ServiceWrapper<T>
    {
        #region <<< Constructor >>>
        public ServiceWrapper(string servidor, string servicio)
        {
            // NetTcpBinding con sus valores por defecto: el contrato exige sesión.
            var direccion = new EndpointAddress("net.tcp://" + servidor + "/" + servicio);
            Channel = new ChannelFactory<T>(new NetTcpBinding(), direccion).CreateChannel();
        }
        #endregion

        #region <<< Propiedades >>>
        /// <summary>
        /// The channel proxy; it also implements IClientChannel.
        /// </summary>
        public T Channel { get; private set; }
        #endregion
    }
}
