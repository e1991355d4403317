/*
 * Exposes a remote WCF service to COM clients: each public method forwards its arguments to the
 * channel held in com and turns service errors into COMException. Set_Appserver must run first to
 * build the channel. ProgramLogin stores its input so that, after a connection or timeout failure,
 * InicializaServer can rebuild the channel from the stored server values, log in again and let the
 * method retry once. AS_ApplyUpdates, AS_GetRecords and EjecutarSQL retry on both connection and
 * timeout errors. AS_DataRequest, AS_GetProviderNames, AS_GetParams and AS_RowRequest retry only
 * on connection errors, and the remaining methods never retry.
 */
using System;
using System.Runtime.InteropServices;
using System.ServiceModel;

using KactusDiscovery;
using KFenleRelBD.ServiceReference;

namespace KFenleRelBD
{
    /// <summary>
    /// AutoDual generates a class interface, so COM clients can bind to this class's members either
    /// through dispatch or through the vtable. The Guid and ProgId identify the class once it is
    /// registered.
    /// </summary>
    [ComVisible(true),
     ClassInterface(ClassInterfaceType.AutoDual),
     Guid("BAF48B2C-9E66-41CB-9370-461216C04995"), ProgId("KFenleRelBD.KFenleRel")]
    public class KFenleRel : IKFenleRel, Midas.IAppServer, IDisposable
    {
        #region <<< Campos >>>
        /// <summary>
        /// Session-expired text, saying the inactivity time was exceeded and asking the user to log
        /// in again. It is appended after the exception type name when a communication or timeout
        /// failure is reported instead of retried.
        /// </summary>
        string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
        /// <summary>
        /// Channel to the service, null until Set_Appserver runs. A call made before that throws
        /// NullReferenceException inside the try, and the general handler turns it into a
        /// COMException.
        /// </summary>
        private IKFenleRelWCF com;
        #endregion

        /// <summary>
        /// COM activation through the ProgId needs this public parameterless constructor, and no
        /// channel exists until Set_Appserver is called.
        /// </summary>
        public KFenleRel() { }

        #region <<< Métodos propios >>>

        #region <<< InicializaServer >>>
        /// <summary>
        /// Holds the last login input and the last server values, so InicializaServer can replay
        /// Set_Appserver and ProgramLogin without involving the caller. g_data_in stays null until
        /// ProgramLogin has run once.
        /// </summary>
        private object g_data_in;
        private object g_data_out;
        private string g_Txterror;
        private string g_Servidor;
        private string g_Servicio;


        /// <summary>
        /// Se asigna el valor del servidor y se realiza el login con estos valores.
        /// </summary>
        private void InicializaServer()
        {
            // Vuelve a cargar los datos del server en caso que se halla cerrado la sesión
            Set_Appserver(g_Servidor, g_Servicio);
            // Hace login en el programa para refrescar la sesión.
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
                throw new System.Runtime.InteropServices.COMException(g_Txterror);
        }
        #endregion

        #region <<< Set_Appserver >>>
        public void Set_Appserver(string pStServidor, string pStServicio)
        {
            // The values are stored before the channel is built, so a later reconnect reuses them.
            // Calling this again points every following call at the new server.
            g_Servidor = pStServidor;
            g_Servicio = pStServicio;

            // Each call creates a new channel and replaces com. The previous channel, often faulted
            // after a failure, is aborted first so its resources are released.
            if (com != null)
                ((IClientChannel)com).Abort();
            com = new ServiceWrapper<IKFenleRelWCF>(pStServidor, pStServicio).Channel;
        }

        private void OnChannelFaulted(object sender, EventArgs e)
        {
        }
        #endregion
        #endregion
        #region <<< Métodos de KFenleRel >>>
        /// <summary>
        /// A null result is returned as DBNull.Value, which marshals as a null variant instead of
        /// an empty one. FaultException is caught before CommunicationException because it derives
        /// from it; otherwise service faults would trigger a reconnect. An exception thrown by the
        /// retry inside a handler is not caught by the sibling handlers, so it reaches the caller
        /// as is.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            try { var ret = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData); return ret == null ? DBNull.Value : ret; }
            catch (FaultException ex) { throw new System.Runtime.InteropServices.COMException(ex.Message); }
            catch (CommunicationException) { InicializaServer(); var ret = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData); return ret == null ? DBNull.Value : ret; }
            catch (TimeoutException) { InicializaServer(); var ret = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData); return ret == null ? DBNull.Value : ret; }
            catch (Exception e) { throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message); }
        }
        #region <<< AS_GetRecords >>>
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {

            // A null CommandText is sent as an empty string.
            if (CommandText == null)
            {
                CommandText = "";
            }
            if (Params is DBNull)
            {
                Params = "";
            }
            // Params is normalised into the object[] the contract takes. An array passes
            // unchanged, DBNull becomes [""], and any other single value, such as 5 or null,
            // becomes [5] or [null].
            object[] vp;
            if ((Params is object[]) && !(Params is DBNull))
            {
                vp = (object[])Params;
            }
            else
            {
                vp = new object[1];
                vp[0] = Params;
            }

            try
            {
                // FaultException is listed first among the handlers because CommunicationException
                // would otherwise also catch service faults.
                var ret = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref vp, ref OwnerData);

                Params = "";

                return ret;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                // Reconnects, logs in again, then repeats the request once with the same vp.
                InicializaServer();
                var ret = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref vp, ref OwnerData);

                Params = "";

                return ret;
            }
            catch (TimeoutException)
            {
                // A timeout is handled like a lost connection: reconnect, then one retry.
                InicializaServer();
                var ret = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref vp, ref OwnerData);
                Params = "";
                return ret;
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
            }
        }

        #endregion

        #region <<< AS_DataRequest >>>
        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] vd;
            // Data must be an object[], DBNull or null. The cast sits outside the try, so any
            // other value throws InvalidCastException instead of a COMException. DBNull becomes
            // [""].
            if (!(Data is DBNull))
            {
                vd = (object[])Data;
            }
            else {
                vd = new object[1];
                vd[0] = "";
            }
            try
            {
                return com.AS_DataRequest(ProviderName, vd);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                // Only connection failures are retried here.
                InicializaServer();
                return com.AS_DataRequest(ProviderName, vd);
            }
            catch (TimeoutException te)
            {
                // A timeout is not retried; the caller gets the exception type name followed by
                // the session-expired text.
                throw new COMException(te.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
            }
        }
        #endregion

        #region <<< AS_GetProviderNames >>>
        public object AS_GetProviderNames()
        {
            try
            {
                // The value returned by the service is passed through to the caller unchanged.
                return com.AS_GetProviderNames();
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (TimeoutException te)
            {
                throw new COMException(te.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
            }
        }
        #endregion

        #region <<< AS_GetParams >>>
        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                // OwnerData is passed by ref, so the service's value reaches the caller both on
                // the first call and on the retry.
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException te)
            {
                throw new COMException(te.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
            }
        }
        #endregion

        #region <<< AS_RowRequest >>>
        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                // Row is forwarded without any conversion, unlike Data in AS_DataRequest.
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException te)
            {
                throw new COMException(te.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
            }
        }
        #endregion

        #region <<< AS_Execute >>>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                // This method never retries. A connection failure is rethrown with the channel's
                // own message, and a timeout with the session-expired text.
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (TimeoutException te)
            {
                throw new COMException(te.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
            }
        }
        #endregion

        #region <<< ProgramLogin >>>
        /// <summary>
        /// Returns the service result, or 1 when the service cannot be reached. The value 1 is
        /// treated by InicializaServer as a failed login that raises p_txtError.
        /// </summary>
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                // The input is stored before the call, even if the login then fails, so
                // InicializaServer replays the most recent attempt.
                g_data_in = p_data_in;
                object[] sl;
                // p_data_in must be an object[] or null. Any other type throws
                // InvalidCastException, which the last handler wraps. The returned array is handed
                // back as an object.
                var result = com.ProgramLogin((object[])p_data_in, out sl, out p_txtError);
                p_data_out = sl;
                return result;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                // Connection and timeout failures return 1, a failed login, with the message
                // instead of throwing. InicializaServer then raises the message.
                p_data_out = 0;
                p_txtError = ex.Message;
                return 1;
            }
            catch (TimeoutException tx)
            {
                p_data_out = 0;
                p_txtError = tx.Message;
                return 1;
            }
            catch (System.Exception e)
            {
                // Unlike the other methods, this wraps only the message, without the exception
                // type name.
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
        }
        #endregion
        #endregion

        #region --<  Generic >--
        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] psDataIN;
            // DBNull becomes [""]. Any other value is cast outside the try, so a non-array input
            // throws InvalidCastException unwrapped.
            if (pDataIN is DBNull)
            {
                psDataIN = new object[1];
                psDataIN[0] = "";
            }
            else {
                psDataIN = (object[])pDataIN;
            }

            try
            {
                object[] sl;
                int result = com.Generic(psDataIN, out sl);
                pDataOUT = sl;
                return result;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ce)
            {
                // Connection failures are not retried here; they are reported with the
                // session-expired text.
                throw new COMException(ce.GetType().FullName + Message);
            }
            catch (TimeoutException te)
            {
                throw new COMException(te.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
            }
        }
        #endregion

        #region --<  BuscarFechaServidor >--
        public DateTime BuscarFechaServidor()
        {
            try
            {
                // Returns the server's clock. Failures are reported as the type name, two spaces,
                // then the message.
                return com.BuscarFechaServidor();
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ce)
            {
                throw new COMException(ce.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException te)
            {
                throw new COMException(te.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + e.Message);
            }
        }
        #endregion

        #region --<  ActualizarSalidas >--
        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                // The program code is forwarded unchanged, and errors are wrapped the same way as
                // in BuscarFechaServidor.
                com.ActualizarSalidas(pStCodProg);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ce)
            {
                throw new COMException(ce.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException te)
            {
                throw new COMException(te.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + e.Message);
            }
        }
        #endregion

        #region --<  BuscarPathProgramaArreglo >--
        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                object[] sl;
                // The cast runs inside the try, so a non-array pArrPrograma surfaces as a
                // COMException naming InvalidCastException.
                com.BuscarPathProgramaArreglo((object[])pArrPrograma, pStParams, pStTipUsua, pStCodUsua, out sl);
                pDataOUT = sl;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ce)
            {
                throw new COMException(ce.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException te)
            {
                throw new COMException(te.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + e.Message);
            }
        }
        #endregion

        #region --< GenerarRMT >--
        public int GenerarRMT(object pDataIN)
        {
            try
            {
                // The service's integer result is returned as is. A non-array input becomes a
                // COMException through the last handler.
                return com.GenerarRMT((object[])pDataIN);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ce)
            {
                throw new COMException(ce.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException te)
            {
                throw new COMException(te.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + e.Message);
            }
        }
        #endregion

        #region --< AsignaEmpresa >--
        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                // Same casting and error wrapping as GenerarRMT, with no result.
                com.AsignaEmpresa((object[])pDataIN);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ce)
            {
                throw new COMException(ce.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException te)
            {
                throw new COMException(te.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + e.Message);
            }
        }
        #endregion

        #region --< EjecutarSQL >--
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            try
            {
                // pStError is filled in by the service. On a wrapped failure the caller gets a
                // COMException instead of an error string.
                int result = com.EjecutarSQL((object[])pDataIN, out object[] sl, out pStError);
                pDataOUT = sl;
                return result;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                // After reconnecting with the stored login input, pDataIN is cast again and sent
                // once more. Any failure of this retry propagates unwrapped.
                InicializaServer();

                var result = com.EjecutarSQL((object[])pDataIN, out object[] sl, out pStError);
                pDataOUT = sl;
                return result;
            }
            catch (TimeoutException)
            {
                InicializaServer();

                var result = com.EjecutarSQL((object[])pDataIN, out object[] sl, out pStError);
                pDataOUT = sl;
                return result;
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        public void Dispose()
        {
            if (com != null)
            {
                // Close on a faulted channel throws, so a faulted channel is aborted. Any other
                // state closes normally, which ends the service session. com keeps its reference
                // afterwards.
                if (((IClientChannel)com).State == CommunicationState.Faulted)
                {
                    ((IClientChannel)com).Abort();
                }
                else
                {
                    ((IClientChannel)com).Close();
                }
            }
        }
        #endregion

        #region --< Métodos Sueltos >--


        #endregion


    }
}
