// Stand-in for the application server's IKFenleRelWCF service: not the real back end. Every
// answer is computed from what the caller sent, so a caller can see each value cross the wire.
// It runs no SQL.
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using KFenleRelBD.ServiceReference;

namespace ServidorAplicacion
{
    // Mono's WCF passes a FaultException's own message to the caller only with exception details on.
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class ServicioKFenleRel : IKFenleRelWCF
    {
        #region <<< Estado compartido >>>
        /// <summary>
        /// Data packets and last Params per provider name, shared by all sessions.
        /// </summary>
        private class Proveedor
        {
            public List<byte[]> Paquetes = new List<byte[]>();
            public object[] Parametros = new object[0];
        }

        private static readonly object bloqueo = new object();
        private static readonly Dictionary<string, Proveedor> proveedores = new Dictionary<string, Proveedor>();
        private static int loginsAceptados;

        private static Proveedor BuscarProveedor(string nombre)
        {
            Proveedor p;
            if (!proveedores.TryGetValue(nombre, out p))
            {
                p = new Proveedor();
                proveedores[nombre] = p;
            }
            return p;
        }
        #endregion

        #region <<< Estado de la sesión >>>
        private string usuario;
        private string empresa;
        private string codigoPrograma;
        #endregion

        #region <<< Métodos MIDAS >>>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            lock (bloqueo)
            {
                BuscarProveedor(ProviderName).Paquetes.Add((byte[])Delta);
            }
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            lock (bloqueo)
            {
                var p = BuscarProveedor(ProviderName);
                p.Parametros = Params;
                RecsOut = p.Paquetes.Count;
                OwnerData = CommandText;
                return p.Paquetes.SelectMany(b => b).ToArray();
            }
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            return Data.Length;
        }

        public object AS_GetProviderNames()
        {
            lock (bloqueo)
            {
                return string.Join(",", proveedores.Keys);
            }
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            lock (bloqueo)
            {
                return string.Join(",", BuscarProveedor(ProviderName).Parametros);
            }
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            OwnerData = RequestType;
            return Row;
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            if (string.IsNullOrEmpty(CommandText))
            {
                throw new FaultException("AS_Execute: no se recibió ningún comando para " + ProviderName);
            }
            lock (bloqueo)
            {
                BuscarProveedor(ProviderName).Parametros = new[] { Params };
            }
            OwnerData = CommandText;
        }
        #endregion

        #region <<< Métodos propios >>>
        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            var user = Convert.ToString(pDataIN[0]);
            if (user.Length == 0)
            {
                pDataOUT = null;
                pStError = "Usuario vacío: ingreso rechazado";
                return 1;
            }
            usuario = user;
            lock (bloqueo)
            {
                loginsAceptados++;
                pDataOUT = new object[] { user, loginsAceptados };
            }
            pStError = "";
            return 0;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            pDataOUT = new object[] { usuario, empresa, codigoPrograma }.Concat(pDataIN).ToArray();
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            codigoPrograma = pStCodProg;
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            pDataOUT = pArrPrograma.Select(codigo => (object)("/" + pStCodUsua + "/" + codigo + ".exe " + pStParams)).ToArray();
        }

        public int GenerarRMT(object[] pDataIN)
        {
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            empresa = Convert.ToString(pDataIN[0]);
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            if (string.IsNullOrEmpty(Convert.ToString(pDataIN[0])))
            {
                pDataOUT = null;
                pStError = "EjecutarSQL: la sentencia está vacía";
                return 1;
            }
            pDataOUT = pDataIN;
            pStError = "";
            return 0;
        }
        #endregion
    }
}
