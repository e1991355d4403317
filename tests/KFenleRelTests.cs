using System;
using System.ServiceModel;
using KFenleRelBD;
using KFenleRelBD.ServiceReference;
using ServidorAplicacion;
using Xunit;

namespace KFenleRelBD.Tests
{
    /// <summary>
    /// Drives a real KFenleRel as a COM caller does, against the stand-in service hosted here on
    /// the port in KFENLEREL_TEST_PORT (8766 when unset).
    /// </summary>
    public class KFenleRelTests : IDisposable
    {
        #region <<< Servidor >>>
        private static readonly string puerto = Environment.GetEnvironmentVariable("KFENLEREL_TEST_PORT") ?? "8766";
        private ServiceHost host;
        private readonly KFenleRel kfenle = new KFenleRel();

        public KFenleRelTests()
        {
            AbrirServidor();
        }

        private void AbrirServidor()
        {
            host = new ServiceHost(typeof(ServicioKFenleRel));
            host.AddServiceEndpoint(typeof(IKFenleRelWCF), new NetTcpBinding(), "net.tcp://localhost:" + puerto + "/KFenleRel");
            host.Open();
        }

        public void Dispose()
        {
            host.Close();
        }

        private object Ingresar(string usuario)
        {
            kfenle.Set_Appserver("localhost:" + puerto, "KFenleRel");
            object datos;
            string error;
            Assert.Equal(0, kfenle.ProgramLogin(new object[] { usuario, "clave" }, out datos, out error));
            return datos;
        }
        #endregion

        #region <<< Un test por método >>>
        [Fact]
        public void SetAppserverYProgramLogin()
        {
            var datos = (object[])Ingresar("ana");
            Assert.Equal("ana", datos[0]);
            Assert.IsType<int>(datos[1]);
        }
        #endregion
    }
}
