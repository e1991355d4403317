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
            var puerto = args.Length > 0 ? args[0] : "8765";
            var direccion = "net.tcp://localhost:" + puerto + "/KFenleRel";
            var host = new ServiceHost(typeof(ServicioKFenleRel));
            host.AddServiceEndpoint(typeof(IKFenleRelWCF), new NetTcpBinding(), direccion);
            host.Open();
            Console.WriteLine("Servidor de aplicación (stand-in) escuchando en " + direccion + "; Enter para terminar.");
            Console.ReadLine();
            host.Close();
        }
    }
}
