using System;
using System.Runtime.InteropServices;
using System.ServiceModel;
using System.Text;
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
        /// <summary>
        /// The host and the client in Ingresar both use this port, so it must be free while the
        /// tests run.
        /// </summary>
        private static readonly string puerto = Environment.GetEnvironmentVariable("KFENLEREL_TEST_PORT") ?? "8766";
        private ServiceHost host;
        /// <summary>
        /// xUnit builds the class again for every test, so each test gets its own KFenleRel and its
        /// own server session.
        /// </summary>
        private readonly KFenleRel kfenle = new KFenleRel();

        public KFenleRelTests()
        {
            // Opening the host here and closing it in Dispose means every test starts with a
            // service already listening.
            host = Program.Abrir(puerto);
        }

        public void Dispose()
        {
            host.Close();
        }

        /// <summary>
        /// Closes the host and opens it again on the same port: the client's session is lost.
        /// </summary>
        private void ReiniciarServidor()
        {
            // The old host must be closed first, since the new one binds the same port.
            host.Close();
            host = Program.Abrir(puerto);
        }

        private object Ingresar(string usuario)
        {
            kfenle.Set_Appserver("localhost:" + puerto, "KFenleRel");
            object datos;
            string error;
            // The login must succeed, so the server session then holds the user, which Generic
            // later echoes back.
            Assert.Equal(0, kfenle.ProgramLogin(new object[] { usuario, "clave" }, out datos, out error));
            return datos;
        }
        #endregion

        #region <<< Métodos >>>
        [Fact]
        public void SetAppserverYProgramLogin()
        {
            var datos = (object[])Ingresar("ana");
            Assert.Equal("ana", datos[0]);
            // The second item is a login counter shared by all sessions, so its value depends on
            // the other tests and only its type is checked.
            Assert.IsType<int>(datos[1]);
        }

        [Fact]
        public void Generic()
        {
            Ingresar("ana");
            object salida;
            Assert.Equal(2, kfenle.Generic(new object[] { "a", 7 }, out salida));
            // Generic puts the user, company and program code ahead of the input; company and
            // program are still null in a fresh session, and the return value is the input length,
            // 2.
            Assert.Equal(new object[] { "ana", null, null, "a", 7 }, (object[])salida);
        }

        [Fact]
        public void BuscarFechaServidor()
        {
            Ingresar("ana");
            Assert.InRange(kfenle.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void AsignaEmpresaYActualizarSalidas()
        {
            Ingresar("ana");
            kfenle.AsignaEmpresa(new object[] { "EMP01" });
            // Both values stay in the server session, so a Generic with empty input returns
            // exactly the three session fields.
            kfenle.ActualizarSalidas("PRG07");
            object salida;
            kfenle.Generic(new object[0], out salida);
            Assert.Equal(new object[] { "ana", "EMP01", "PRG07" }, (object[])salida);
        }

        [Fact]
        public void BuscarPathProgramaArreglo()
        {
            Ingresar("ana");
            object salida;
            kfenle.BuscarPathProgramaArreglo(new object[] { "P1", "P2" }, "-x", "A", "U9", out salida);
            Assert.Equal(new object[] { "/U9/P1.exe -x", "/U9/P2.exe -x" }, (object[])salida);
        }

        [Fact]
        public void GenerarRMT()
        {
            Ingresar("ana");
            Assert.Equal(3, kfenle.GenerarRMT(new object[] { 1, 2, 3 }));
        }

        [Fact]
        public void EjecutarSQL()
        {
            Ingresar("ana");
            object salida;
            string error;
            Assert.Equal(0, kfenle.EjecutarSQL(new object[] { "select ?", 5 }, out salida, out error));
            Assert.Equal(new object[] { "select ?", 5 }, (object[])salida);
        }

        [Fact]
        public void AsGetProviderNames()
        {
            Ingresar("ana");
            object ownerData = "";
            // AS_GetParams creates the provider entry as a side effect, which is what puts
            // ProvNombres in the comma-separated list.
            kfenle.AS_GetParams("ProvNombres", ref ownerData);
            Assert.Contains("ProvNombres", ((string)kfenle.AS_GetProviderNames()).Split(','));
        }

        [Fact]
        public void AsGetParams()
        {
            Ingresar("ana");
            object parametros = new object[] { "x", 2 };
            object ownerData = "";
            int registros;
            // AS_GetRecords stores the Params it receives for the provider; AS_GetParams then
            // joins them with commas, giving x,2.
            kfenle.AS_GetRecords("ProvParams", -1, out registros, 0, "", ref parametros, ref ownerData);
            Assert.Equal("x,2", kfenle.AS_GetParams("ProvParams", ref ownerData));
        }

        [Fact]
        public void AsApplyUpdatesYAsGetRecords()
        {
            Ingresar("ana");
            object ownerData = "";
            int errores;
            Assert.Equal(DBNull.Value, kfenle.AS_ApplyUpdates("ProvPaquetes", Encoding.ASCII.GetBytes("ab"), -1, out errores, ref ownerData));
            Assert.Equal(0, errores);
            kfenle.AS_ApplyUpdates("ProvPaquetes", Encoding.ASCII.GetBytes("cd"), -1, out errores, ref ownerData);
            object parametros = new object[] { "x" };
            int registros;
            // The packets are joined in arrival order, ab then cd, RecsOut counts packets (2), and
            // OwnerData comes back set to the command text.
            var paquete = kfenle.AS_GetRecords("ProvPaquetes", -1, out registros, 0, "select 1", ref parametros, ref ownerData);
            Assert.Equal("abcd", Encoding.ASCII.GetString((byte[])paquete));
            Assert.Equal(2, registros);
            Assert.Equal("select 1", ownerData);
        }

        [Fact]
        public void AsRowRequest()
        {
            Ingresar("ana");
            object ownerData = "";
            Assert.Equal("fila", kfenle.AS_RowRequest("ProvFila", "fila", 4, ref ownerData));
            // OwnerData comes back holding the request type, 4, and the row is returned unchanged.
            Assert.Equal(4, ownerData);
        }

        [Fact]
        public void AsDataRequest()
        {
            Ingresar("ana");
            Assert.Equal(3, kfenle.AS_DataRequest("ProvDatos", new object[] { 1, 2, 3 }));
        }

        [Fact]
        public void AsExecute()
        {
            Ingresar("ana");
            object parametros = 9;
            object ownerData = "";
            kfenle.AS_Execute("ProvEjecutar", "delete from t", ref parametros, ref ownerData);
            Assert.Equal("delete from t", ownerData);
            // AS_Execute stores the params for the provider and returns the command in OwnerData,
            // so GetParams gives 9.
            Assert.Equal("9", kfenle.AS_GetParams("ProvEjecutar", ref ownerData));
        }

        [Fact]
        public void DisposeCierraElCanal()
        {
            Ingresar("ana");
            kfenle.Dispose();
            // After Dispose the channel is closed, and a call fails as a COMException.
            Assert.Throws<COMException>(() => kfenle.BuscarFechaServidor());
        }
        #endregion

        #region <<< Reglas y errores >>>
        [Fact]
        public void DBNullYEscalaresSeEnvianComoArreglo()
        {
            Ingresar("ana");
            object ownerData = "";
            int registros;
            object parametros = 5;
            // A scalar 5 is sent as a one-element array, so GetParams gives "5", and the ref
            // Params comes back as an empty string.
            kfenle.AS_GetRecords("ProvForma", -1, out registros, 0, null, ref parametros, ref ownerData);
            Assert.Equal("", parametros);
            Assert.Equal("5", kfenle.AS_GetParams("ProvForma", ref ownerData));
            parametros = DBNull.Value;
            // DBNull becomes a one-element array holding an empty string, which GetParams joins to
            // "".
            kfenle.AS_GetRecords("ProvForma", -1, out registros, 0, null, ref parametros, ref ownerData);
            Assert.Equal("", parametros);
            Assert.Equal("", kfenle.AS_GetParams("ProvForma", ref ownerData));

            object salida;
            // Generic returns 1 for DBNull, and the fourth item, right after the three session
            // fields, is that empty string; AS_DataRequest likewise counts one element.
            Assert.Equal(1, kfenle.Generic(DBNull.Value, out salida));
            Assert.Equal("", ((object[])salida)[3]);
            Assert.Equal(1, kfenle.AS_DataRequest("ProvForma", DBNull.Value));
        }

        [Fact]
        public void EntradaErronea()
        {
            Ingresar("ana");
            // A scalar where an array is expected fails in two ways. AS_DataRequest throws
            // InvalidCastException directly, while BuscarPathProgramaArreglo turns it into a
            // COMException whose message names the cast error.
            Assert.Throws<InvalidCastException>(() => kfenle.AS_DataRequest("ProvDatos", 5));
            object salida;
            var ex = Assert.Throws<COMException>(() => kfenle.BuscarPathProgramaArreglo(5, "", "", "", out salida));
            Assert.Contains("InvalidCastException", ex.Message);
            string error;
            // A rejected login comes back as return code 1 with the reason in the error argument,
            // not as an exception.
            Assert.Equal(1, kfenle.ProgramLogin(new object[] { "", "clave" }, out salida, out error));
            Assert.Equal("Usuario vacío: ingreso rechazado", error);
        }

        [Fact]
        public void FallaDelServicioLlegaComoCOMException()
        {
            Ingresar("ana");
            object parametros = "", ownerData = "";
            // The FaultException's message from the service arrives unchanged as the COMException
            // message.
            var ex = Assert.Throws<COMException>(() => kfenle.AS_Execute("ProvFalla", "", ref parametros, ref ownerData));
            Assert.Equal("AS_Execute: no se recibió ningún comando para ProvFalla", ex.Message);
        }

        [Fact]
        public void ConexionPerdidaReconectaYRepiteElLogin()
        {
            Ingresar("ana");
            object salida, ownerData = "", parametros = DBNull.Value;
            int registros;
            string error;
            // After the restart the first AS_GetRecords reconnects. Generic then still reports
            // ana, showing that the new session was logged in again with the stored credentials.
            ReiniciarServidor();
            kfenle.AS_GetRecords("ProvReconexion", -1, out registros, 0, "select 2", ref parametros, ref ownerData);
            Assert.Equal("select 2", ownerData);
            kfenle.Generic(new object[0], out salida);
            Assert.Equal("ana", ((object[])salida)[0]);

            ReiniciarServidor();
            // EjecutarSQL also reconnects after a second restart and returns 0.
            Assert.Equal(0, kfenle.EjecutarSQL(new object[] { "select 3" }, out salida, out error));
            kfenle.Generic(new object[0], out salida);
            Assert.Equal("ana", ((object[])salida)[0]);
        }

        [Fact]
        public void ConexionPerdidaSinReintentoInformaInactividad()
        {
            Ingresar("ana");
            ReiniciarServidor();
            // AS_GetProviderNames does not reconnect, so the lost session shows up as a
            // COMException with the inactivity message.
            var ex = Assert.Throws<COMException>(() => kfenle.AS_GetProviderNames());
            Assert.Contains("El tiempo de inactividad ha sido superado", ex.Message);
        }

        [Fact]
        public void ReconexionConLoginRechazado()
        {
            kfenle.Set_Appserver("localhost:" + puerto, "KFenleRel");
            object salida, ownerData = "", parametros = "";
            string error;
            // The credentials of this rejected login are still kept. The reconnect in
            // AS_GetRecords repeats that login, and its rejection reason becomes the COMException
            // message.
            kfenle.ProgramLogin(new object[] { "", "clave" }, out salida, out error);
            ReiniciarServidor();
            int registros;
            var ex = Assert.Throws<COMException>(() => kfenle.AS_GetRecords("ProvRechazo", -1, out registros, 0, "", ref parametros, ref ownerData));
            Assert.Equal("Usuario vacío: ingreso rechazado", ex.Message);
        }
        #endregion
    }
}
