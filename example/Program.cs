// Example: calls the application server through KFenleRel as a COM caller would.
// Usage: Ejemplo.exe host:port servicio usuario clave
using System;
using System.Text;
using KFenleRelBD;

namespace Ejemplo
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            // Disposing KFenleRel closes its channel; the tests expect any later call to throw a
            // COMException.
            using (var kfenle = new KFenleRel())
            {
                // Set_Appserver comes before ProgramLogin, as in every test.
                kfenle.Set_Appserver(args[0], args[1]);

                object datosLogin;
                string error;
                // ProgramLogin returns 1 on rejection with the reason in error; the login data
                // arrives as an object array boxed in an object, hence the cast below.
                if (kfenle.ProgramLogin(new object[] { args[2], args[3] }, out datosLogin, out error) == 1)
                {
                    Console.WriteLine("ProgramLogin rechazado: " + error);
                    return;
                }
                Console.WriteLine("ProgramLogin: " + string.Join(", ", (object[])datosLogin));
                Console.WriteLine("BuscarFechaServidor: " + kfenle.BuscarFechaServidor());

                // The company is kept in the server session for the calls that follow.
                kfenle.AsignaEmpresa(new object[] { "EMPRESA01" });
                object respuesta;
                var items = kfenle.Generic(new object[] { "consulta", 42 }, out respuesta);
                Console.WriteLine("Generic (" + items + "): " + string.Join(", ", (object[])respuesta));

                object ownerData = "";
                int errores;
                kfenle.AS_ApplyUpdates("Clientes", Encoding.UTF8.GetBytes("paquete-ejemplo"), -1, out errores, ref ownerData);
                // DBNull for Params is sent as a one-element array, as the tests check, and the
                // ref arguments may be replaced by the call.
                object parametros = DBNull.Value;
                int registros;
                // The data packet comes back as an object holding a byte array, and registros
                // receives the record count.
                var paquete = (byte[])kfenle.AS_GetRecords("Clientes", -1, out registros, 0, "select * from clientes", ref parametros, ref ownerData);
                Console.WriteLine("AS_GetRecords (" + registros + "): " + Encoding.UTF8.GetString(paquete));

                object filas;
                var resultado = kfenle.EjecutarSQL(new object[] { "update clientes set activo = ?", 1 }, out filas, out error);
                Console.WriteLine("EjecutarSQL (" + resultado + "): " + string.Join(", ", (object[])filas));
            }
        }
    }
}
