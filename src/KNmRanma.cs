/*
 * Bridges COM clients to a sessionful WCF service by forwarding each IKNmRanma and
 * Midas.IAppServer call over the channel held in com. Variant arguments are reshaped into the
 * object arrays the service contract expects. Set_Appserver must run before any other call because
 * com starts null. ProgramLogin should follow it, so its input is kept for reconnection. Failures
 * come back as COMException: service faults carry the server's message, while timeouts and many
 * connection errors carry the inactivity text. The AS_ calls except AS_Execute, and EjecutarSQL,
 * handle a CommunicationException by rebuilding the channel through InicializaServer with the
 * stored server, port and login input, then repeating the call once.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Data.OleDb;
using System.ServiceModel;
using KactusDiscovery;

namespace KNmRanmaBD
{
    /// <summary>
    /// AutoDual exposes the public methods of the class directly to both early- and late-bound COM
    /// clients, under the fixed ProgId and GUID.
    /// </summary>
    [ComVisible(true),
     ClassInterface(ClassInterfaceType.AutoDual),
     Guid("9E3B48AA-88F6-41BF-B3C6-7D7AAA5F1724"),
     ProgId("KNmRanmaBD.KNmRanma")]
    public class KNmRanma : IKNmRanma, Midas.IAppServer, IDisposable
    {
        /// <summary>
        /// Channel proxy to the service; it is null until Set_Appserver runs, and it is aborted and
        /// replaced on every Set_Appserver call or reconnection.
        /// </summary>
        KNmRanmaBD.ServiceReference.IKNmRanmaWCF com = null;
        /* VARIABLES PARA INICIALIZAR */
        private object g_data_in = null;
        /// <summary>
        /// g_data_in holds the input of the most recent ProgramLogin call; this field and
        /// g_Txterror only receive the outputs of the login that InicializaServer replays.
        /// </summary>
        private object g_data_out = null;
        private string g_Txterror;
        /// <summary>
        /// Server and port from the last Set_Appserver call, reused by InicializaServer to rebuild
        /// the same endpoint.
        /// </summary>
        private string g_servidor;
        private string g_puerto;
        #region "IAppServer"

        /// <summary>
        /// Appended to the exception type name when a call times out or, in the methods without a
        /// retry, loses its connection.
        /// </summary>
        private string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";

        /// <summary>
        /// Reconnects and logs in again with the stored endpoint and login input. If the login
        /// result is 1, this throws a COMException carrying the server's or the connection's error
        /// text, so the caller's repeated request is never sent.
        /// </summary>
        private void InicializaServer()
        {
            Set_Appserver(g_servidor, g_puerto);
            /* Realiza la siguiente operacion*/
            if (this.ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
            {
                throw new COMException(g_Txterror);
            }
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            try
            {
                object objReturn = this.com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount,ref OwnerData);
                // A null result is returned as DBNull.Value, which COM interop marshals as a Null
                // variant rather than an Empty one.
                return objReturn == null ? DBNull.Value : objReturn;            
            }
            catch (FaultException e)
            {
                // FaultException derives from CommunicationException, so this clause must come
                // before the reconnecting one; server faults are reported with their own message
                // and are not retried.
                throw new COMException(e.Message);
            }            
            catch (CommunicationException)
            {
                // The reconnection and retry run inside the catch block, so an exception from
                // either one is not caught by the clauses below and reaches the COM caller
                // unwrapped.
                InicializaServer();
                object objReturn = this.com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                return objReturn == null ? DBNull.Value : objReturn;         
            }
            catch (TimeoutException e)
            {
                // Timeouts are reported to the user, as in the read-only AS_ calls, and not
                // retried: the first attempt may have reached the server and applied the delta.
                throw new COMException(e.GetType().FullName + Message);
            }            
            catch (Exception e)
            {
                // Any other error keeps its type name, joined directly to its message with no
                // separator.
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// Reshapes the COM arguments to the contract's types, fetches the records, and on success
        /// hands back an emptied Params.
        /// </summary>
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            // A null CommandText is sent as an empty string.
            if (CommandText == null) CommandText = "";
            if (Params is DBNull) Params = "";
            // The contract takes object[], so a single value is wrapped: a Params of 5 becomes
            // {5}, DBNull becomes a one-element array holding an empty string, and an existing
            // array passes through unchanged.
            object[] pParams = Params is object[] ? (object[])Params : new object[] { Params };
            try
            {
                object objReturn = this.com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref pParams, ref OwnerData);
                // The caller's Params is reset to an empty string, so any values the service wrote
                // back into pParams are dropped.
                Params = "";
                return objReturn;
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                object objReturn = this.com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref pParams, ref OwnerData);
                Params = "";
                return objReturn;
            }
            catch (TimeoutException)
            {
                // Unlike the other AS_ calls, a timeout here also reconnects and repeats the
                // request, so the same fetch can reach the server twice.
                InicializaServer();
                object objReturn = this.com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref pParams, ref OwnerData);
                Params = "";   
                return objReturn;
            }            
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        public object AS_DataRequest(string ProviderName, object Data)
        {
            // This cast runs before the try, so Data that is neither DBNull nor an object array
            // throws InvalidCastException straight to the caller rather than a COMException.
            object[] objPara = Data is DBNull ? new object[] { "" } : (object[])Data;
            try
            {
                return this.com.AS_DataRequest(ProviderName, objPara);
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return this.com.AS_DataRequest(ProviderName, objPara);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// Follows the same reconnect-once pattern as AS_DataRequest, with no arguments to reshape.
        /// </summary>
        public object AS_GetProviderNames()
        {
            try
            {
                return this.com.AS_GetProviderNames();
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return this.com.AS_GetProviderNames();
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// OwnerData is passed by reference to the service, so after a successful call it holds
        /// whatever value the service returned.
        /// </summary>
        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                return this.com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return this.com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// Row is forwarded as a plain object without reshaping; only the error handling and single
        /// retry wrap the call.
        /// </summary>
        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                return this.com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return this.com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// Unlike the other AS_ calls, this one does not reconnect: a CommunicationException is
        /// reported with its own message, and the command is sent at most once per call.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                this.com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.Message);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }            
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// Until this runs, com is null, so every forwarded call fails with a
        /// NullReferenceException that is reported as a COMException.
        /// </summary>
        public void Set_Appserver(string pStServidor, string pStPuerto)
        {
            g_servidor = pStServidor;
            g_puerto = pStPuerto;
            // Aborts the previous channel and replaces it. The two values are kept so
            // InicializaServer can rebuild the same endpoint later.
            if (this.com != null) ((IClientChannel)this.com).Abort();
            // A new channel opens a new WCF session, since the contract requires sessions, and
            // InicializaServer follows this step with a fresh login.
            this.com = new ServiceWrapper<ServiceReference.IKNmRanmaWCF>(pStServidor, pStPuerto).Channel;            
        }

        private void OnChannelFaulted(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// A faulted channel is aborted because Close on a faulted WCF channel throws; any other
        /// channel is closed gracefully.
        /// </summary>
        public void Dispose()
        {
            if (this.com != null)
            {
                if (((IClientChannel)this.com).State == CommunicationState.Faulted)
                {
                    ((IClientChannel)this.com).Abort();
                }
                else
                {
                    ((IClientChannel)this.com).Close();
                }
            }
        }
        #endregion

        /*Implementacion de Metodos para el componente*/
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                // The input is stored before the call, even if the login then fails, so
                // InicializaServer always replays the most recent login input.
                g_data_in = p_data_in;
                object[] my_data_out;
                // The service's result is returned as is, and InicializaServer treats 1 as a
                // failed login.
                int result = this.com.ProgramLogin((object[])p_data_in, out my_data_out, out p_txtError);
                p_data_out = my_data_out;
                return result;
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }            
            catch (CommunicationException e)
            {
                // A connection failure or timeout returns 1, a failed login, with the message in
                // p_txtError rather than throwing, so InicializaServer throws it too.
                p_data_out = 0;
                p_txtError = e.Message;
                return 1;
            }
            catch (TimeoutException e)
            {
                p_data_out = 0;
                p_txtError = e.Message;
                return 1;
            }
            catch (Exception e)
            {
                // Other errors are rethrown with only their message; this includes an
                // InvalidCastException when p_data_in is not an object array.
                throw new COMException(e.Message);
            }
        }

        public int Generic(object pDataIN, out object pDataOUT)
        {
            // A DBNull input becomes a one-element array holding an empty string. Any other
            // non-array input throws InvalidCastException here, outside the try, so it is not
            // wrapped.
            object[] data = pDataIN is DBNull ? new object[] { "" } : (object[])pDataIN;
            try
            {
                object[] tmp;
                int result = this.com.Generic(data, out tmp);
                pDataOUT = tmp;
                return result;
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                // A lost connection is not retried here; like a timeout, it is reported with the
                // inactivity text.
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        public DateTime BuscarFechaServidor()
        {
            try
            {
                return this.com.BuscarFechaServidor();
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                // From this method on, the type name and the message are separated by two spaces.
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                this.com.ActualizarSalidas(pStCodProg);
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                object[] tmp;
                // The cast of pArrPrograma happens inside the try, so a non-array argument
                // surfaces as a COMException naming InvalidCastException.
                this.com.BuscarPathProgramaArreglo((object[])pArrPrograma, pStParams, pStTipUsua, pStCodUsua, out tmp);
                pDataOUT = tmp;
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        public int GenerarRMT(object pDataIN)
        {
            try
            {
                // Like AsignaEmpresa and ActualiarRegistros, this call makes no reconnection
                // attempt, so a dropped channel stays dropped until the next Set_Appserver or
                // retrying call.
                return this.com.GenerarRMT((object[])pDataIN);
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                this.com.AsignaEmpresa((object[])pDataIN);
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            try
            {
                object[] tmp;
                int result = this.com.EjecutarSQL((object[])pDataIN, out tmp, out pStError);
                pDataOUT = tmp;
                return result;
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException)
            {
                // After reconnecting and logging in again, the statement is sent a second time,
                // and any failure of that attempt propagates unwrapped.
                InicializaServer();
                object[] tmp;
                int result = this.com.EjecutarSQL((object[])pDataIN, out tmp, out pStError);
                pDataOUT = tmp;
                return result;
            }
            catch (TimeoutException e)
            {
                // A timeout is not retried, because the statement may have completed on the server.
                throw new COMException(e.GetType().FullName + "  " + Message);
            }            
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        /// <summary>
        /// Forwards the update once with no retry; a connection loss or a timeout is reported with
        /// the inactivity text.
        /// </summary>
        public int ActualiarRegistros(object pDataIn, out object pDataOut, out string pStError)
        {
            try
            {
                object[] tmp;
                int result = this.com.ActualiarRegistros((object[])pDataIn, out tmp, out pStError);
                pDataOut = tmp;
                return result;
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }
    }
}
