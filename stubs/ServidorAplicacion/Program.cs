// Stand-in for the application server: not the real back end. It hosts ServicioKFenleRel
// at net.tcp://localhost:PORT/KFenleRel so that KFenleRel has something to call.
using System;
using System.ServiceModel;
using KFenleRelBD.ServiceReference;

namespace ServidorAplicacion
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var host = Abrir(args.Length > 0 ? args[0] : "8765");
            Console.WriteLine("Servidor de aplicación (stand-in) escuchando en " + host.Description.Endpoints[0].Address + "; Enter para terminar.");
            Console.ReadLine();
            host.Close();
        }

        /// <summary>
        /// Opens ServicioKFenleRel at net.tcp://localhost:puerto/KFenleRel.
        /// </summary>
        public static ServiceHost Abrir(string puerto)
        {
            var host = new ServiceHost(typeof(ServicioKFenleRel));
            host.AddServiceEndpoint(typeof(IKFenleRelWCF), new NetTcpBinding(), "net.tcp://localhost:" + puerto + "/KFenleRel");
            host.Open();
            return host;
        }
    }
}
