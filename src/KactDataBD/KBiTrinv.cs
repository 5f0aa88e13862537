/*
 * Exposes a COM object that forwards each call to a WCF service channel, turning the COM-side
 * object arguments into the object arrays the service contract expects. Set_Appserver must run
 * first: it stores the server and service names and builds the channel that every other method
 * uses. ProgramLogin keeps its login input. After a communication or timeout failure, several
 * methods rebuild the channel, log in again with that saved input and repeat the call once. Most
 * other failures reach the COM caller as COMException, some with a fixed inactivity message, and
 * Dispose closes or aborts the channel.
 */
using System;
using System.Runtime.InteropServices;
using System.ServiceModel;
using KactusDiscovery;

namespace KBiTrinvBD
{
    /// <summary>
    /// AutoDual exposes the public members through a runtime-generated dual interface, and the
    /// ProgId lets COM clients create the object by that name.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [Guid("EC40C9CB-1BB5-4520-8431-EF5167A4D774")]
    [ProgId("KBiTrinvBD.KBiTrinv")]
    public class KBiTrinv : IDisposable, Midas.IAppServer, IKBiTrinv
    {
        /// <summary>
        /// Service proxy built by Set_Appserver and null until then. A method called before it
        /// fails with NullReferenceException, which the general catch turns into a COMException.
        /// </summary>
        ServiceReference.IKBiTrinvWCF com;
        /// <summary>
        /// Text placed after the exception type name when a timeout or lost connection is reported
        /// instead of retried.
        /// </summary>
        private string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
        /// <summary>
        /// Last input given to ProgramLogin; InicializaServer sends it again to log in on the
        /// rebuilt channel.
        /// </summary>
        private object g_data_in;
        /// <summary>
        /// This field and g_Txterror receive the output and error text of that re-login; g_Txterror
        /// becomes the COMException message when the re-login returns 1.
        /// </summary>
        private object g_data_out;
        private string g_Txterror;
        /// <summary>
        /// Endpoint names from the last Set_Appserver call, kept so InicializaServer can rebuild
        /// the channel.
        /// </summary>
        private string g_servidor;
        private string g_servicio;
        public KBiTrinv()
        {
        }
        /// <summary>
        /// Rebuilds the channel and repeats the saved login so a retried call runs on a fresh,
        /// logged-in channel. Only a return of 1 counts as failure. Any other value lets the retry
        /// go ahead, including the 0 that ProgramLogin returns on a communication or timeout
        /// failure.
        /// </summary>
        private void InicializaServer()
        {
            Set_Appserver(g_servidor, g_servicio);
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
            {
                // This is thrown from inside the caller's catch block, so it passes straight to
                // the COM client instead of being wrapped again.
                throw new System.Runtime.InteropServices.COMException(g_Txterror);
            }
        }

        public void Set_Appserver(string pStServidor, string pStServicio)
        {
            g_servidor = pStServidor;
            g_servicio = pStServicio;
            // The wrapper's Channel becomes the proxy that every forwarding method calls and that
            // Dispose later closes.
            com = new ServiceWrapper<ServiceReference.IKBiTrinvWCF>(pStServidor, pStServicio).Channel;
        }

        private void OnChannelFaulted(object sender, EventArgs e)
        {
        }
        #region Metodos Obligatorios para generar Packet

        /// <summary>
        /// Forwards a delta and retries once after InicializaServer on communication or timeout
        /// failure. A null result is returned as DBNull.Value so the COM caller receives a database
        /// null.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            try
            {
                object data = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (data == null) { return DBNull.Value; } else { return data; }
            }
            catch (FaultException erp)
            {
                // FaultException derives from CommunicationException, so this catch must stay
                // before the retry catch; moved after it, service faults would trigger a reconnect
                // and a repeated update.
                throw new COMException(erp.Message);
            }
            catch (CommunicationException)
            {
                // The retry runs inside a catch block, so if it fails again the raw exception
                // reaches the caller without conversion to COMException.
                InicializaServer();
                object data = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (data == null) { return DBNull.Value; } else { return data; }
            }
            catch (TimeoutException)
            {
                InicializaServer();
                object data = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (data == null) { return DBNull.Value; } else { return data; }
            }
            catch (Exception err)
            {
                // Type name and message are joined with no separator here, while the later methods
                // put two spaces between them.
                throw new COMException(err.GetType().FullName + err.Message);
            }
        }

        /// <summary>
        /// The service wants Params as a by-ref object array, but COM passes a single object, so
        /// non-arrays are wrapped. Example: 5 becomes {5}, DBNull becomes {""}, and a two-item
        /// object[] is passed unchanged.
        /// </summary>
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            if (CommandText == null) { CommandText = ""; }
            if (Params == DBNull.Value) { Params = ""; }
            object[] data_in;

            if ((Params is object[]) && (Params != DBNull.Value))
            {
                data_in = (object[])Params;
            }
            else
            {
                data_in = new object[1]; data_in[0] = Params;
            }
            try
            {
                object data = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref data_in, ref OwnerData);
                // Params is reset to an empty string, so whatever the service writes back into
                // data_in is not returned to the COM caller; only RecsOut, OwnerData and the
                // result are.
                Params = "";
                return data;
            }
            catch (FaultException erp)
            {
                throw new COMException(erp.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                object data = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref data_in, ref OwnerData);
                Params = "";
                return data;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                object data = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref data_in, ref OwnerData);
                Params = "";
                return data;
            }
            catch (Exception err)
            {
                throw new COMException(err.GetType().FullName + err.Message);
            }
        }

        /// <summary>
        /// DBNull is sent as {""}. Any other value must already be an object array: the cast sits
        /// before the try, so an InvalidCastException reaches the caller unconverted.
        /// </summary>
        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] data_in;
            if (Data != DBNull.Value)
            {
                data_in = (object[])Data;
            }
            else
            {
                data_in = new object[1]; data_in[0] = "";
            }

            try
            {
                return com.AS_DataRequest(ProviderName, data_in);
            }
            catch (FaultException erp)
            {
                throw new COMException(erp.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_DataRequest(ProviderName, data_in);
            }
            catch (TimeoutException time)
            {
                // Timeouts are not retried here, unlike in AS_ApplyUpdates and AS_GetRecords; the
                // caller gets the exception type name followed directly by the inactivity message.
                throw new COMException(time.GetType().FullName + Message);
            }
            catch (Exception err)
            {
                throw new COMException(err.GetType().FullName + err.Message);
            }
        }

        /// <summary>
        /// Same error pattern as AS_DataRequest: one retry after a communication failure, and no
        /// retry after a timeout.
        /// </summary>
        public object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();
            }
            catch (FaultException erp)
            {
                throw new COMException(erp.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (TimeoutException time)
            {
                throw new COMException(time.GetType().FullName + Message);
            }
            catch (Exception err)
            {
                throw new COMException(err.GetType().FullName + err.Message);
            }
        }

        /// <summary>
        /// Same pattern as AS_DataRequest; OwnerData travels by reference, so the service's changes
        /// reach the COM caller.
        /// </summary>
        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (FaultException erp)
            {
                throw new COMException(erp.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException time)
            {
                throw new COMException(time.GetType().FullName + Message);
            }
            catch (Exception err)
            {
                throw new COMException(err.GetType().FullName + err.Message);
            }
        }

        /// <summary>
        /// Row and OwnerData pass through unchanged. A communication failure gets one retry, and a
        /// timeout gets the inactivity message.
        /// </summary>
        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (FaultException erp)
            {
                throw new COMException(erp.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException time)
            {
                throw new COMException(time.GetType().FullName + Message);
            }
            catch (Exception err)
            {
                throw new COMException(err.GetType().FullName + err.Message);
            }
        }

        /// <summary>
        /// Nothing is retried here. Communication failures carry their own message, and timeouts
        /// carry the inactivity message.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (FaultException erp)
            {
                throw new COMException(erp.Message);
            }
            catch (CommunicationException erp)
            {
                throw new COMException(erp.Message);
            }
            catch (TimeoutException time)
            {
                throw new COMException(time.GetType().FullName + Message);
            }
            catch (Exception err)
            {
                throw new COMException(err.GetType().FullName + err.Message);
            }
        }
        #endregion

        /// <summary>
        /// The input is saved before the call, even if the call then fails, so InicializaServer can
        /// repeat this login later. A non-array input fails the cast inside the try and becomes a
        /// COMException.
        /// </summary>
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                g_data_in = p_data_in;
                object[] data = (object[])p_data_in;
                object[] dataout;
                int prog = com.ProgramLogin(data,
                                            out dataout,
                                            out p_txtError);
                // The output array is handed back as a plain object so COM receives it as a
                // variant.
                p_data_out = dataout;
                return prog;
            }
            catch (FaultException err)
            {
                throw new System.Runtime.InteropServices.COMException(err.Message);
            }
            catch (CommunicationException comuex)
            {
                // Communication and timeout failures do not throw. The caller gets 0, a 0 in
                // p_data_out and the exception text in p_txtError, and because InicializaServer
                // only rejects 1, its caller still goes on to retry.
                p_data_out = 0;
                p_txtError = comuex.Message;
                return 0;
            }
            catch (TimeoutException timeout)
            {
                p_data_out = 0;
                p_txtError = timeout.Message;
                return 0;
            }
            catch (Exception general)
            {
                throw new System.Runtime.InteropServices.COMException(general.Message);
            }
        }
        /// <summary>
        /// DBNull is sent as {""}. Any other value is cast before the try, so a wrong type escapes
        /// as InvalidCastException, and no failure here is retried.
        /// </summary>
        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] pData;
            if (pDataIN is DBNull)
            {
                pData = new object[1];
                pData[0] = "";
            }
            else
            {
                pData = (object[])pDataIN;
            }
            try
            {
                object[] dataout;
                int prog = com.Generic(pData, out dataout);
                pDataOUT = dataout;
                return prog;
            }
            catch (FaultException err)
            {
                throw new System.Runtime.InteropServices.COMException(err.Message);
            }
            catch (CommunicationException comuex)
            {
                throw new System.Runtime.InteropServices.COMException(comuex.GetType().FullName + Message);
            }
            catch (TimeoutException timeout)
            {
                throw new System.Runtime.InteropServices.COMException(timeout.GetType().FullName + Message);
            }
            catch (Exception general)
            {
                throw new System.Runtime.InteropServices.COMException(general.GetType().FullName + general.Message);
            }
        }
        /// <summary>
        /// Returns the service's date and time without retrying. Errors put two spaces between the
        /// exception type name and either the inactivity text or the original message.
        /// </summary>
        public DateTime BuscarFechaServidor()
        {
            try
            {
                return com.BuscarFechaServidor();
            }
            catch (FaultException err)
            {
                throw new System.Runtime.InteropServices.COMException(err.Message);
            }
            catch (CommunicationException comuex)
            {
                throw new System.Runtime.InteropServices.COMException(comuex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException timeout)
            {
                throw new System.Runtime.InteropServices.COMException(timeout.GetType().FullName + "  " + Message);
            }
            catch (Exception general)
            {
                throw new System.Runtime.InteropServices.COMException(general.GetType().FullName + "  " + general.Message);
            }
        }
        /// <summary>
        /// Same error pattern as BuscarFechaServidor, with no retry.
        /// </summary>
        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                com.ActualizarSalidas(pStCodProg);
            }
            catch (FaultException err)
            {
                throw new System.Runtime.InteropServices.COMException(err.Message);
            }
            catch (CommunicationException comuex)
            {
                throw new System.Runtime.InteropServices.COMException(comuex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException timeout)
            {
                throw new System.Runtime.InteropServices.COMException(timeout.GetType().FullName + "  " + Message);
            }
            catch (Exception general)
            {
                throw new System.Runtime.InteropServices.COMException(general.GetType().FullName + "  " + general.Message);
            }
        }
        /// <summary>
        /// The cast sits inside the try, so a non-array program argument surfaces as a COMException
        /// that starts with the InvalidCastException type name.
        /// </summary>
        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                object[] pData = (object[])pArrPrograma;
                object[] dataout;
                com.BuscarPathProgramaArreglo(pData, pStParams, pStTipUsua, pStCodUsua, out dataout);
                pDataOUT = dataout;
            }
            catch (FaultException err)
            {
                throw new System.Runtime.InteropServices.COMException(err.Message);
            }
            catch (CommunicationException comuex)
            {
                throw new System.Runtime.InteropServices.COMException(comuex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException timeout)
            {
                throw new System.Runtime.InteropServices.COMException(timeout.GetType().FullName + "  " + Message);
            }
            catch (Exception general)
            {
                throw new System.Runtime.InteropServices.COMException(general.GetType().FullName + "  " + general.Message);
            }
        }
        /// <summary>
        /// Same pattern as BuscarPathProgramaArreglo: the input is cast inside the try, and the
        /// service's integer result is returned as is.
        /// </summary>
        public int GenerarRMT(object pDataIN)
        {
            try
            {
                object[] pData = (object[])pDataIN;
                return com.GenerarRMT(pData);
            }
            catch (FaultException err)
            {
                throw new System.Runtime.InteropServices.COMException(err.Message);
            }
            catch (CommunicationException comuex)
            {
                throw new System.Runtime.InteropServices.COMException(comuex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException timeout)
            {
                throw new System.Runtime.InteropServices.COMException(timeout.GetType().FullName + "  " + Message);
            }
            catch (Exception general)
            {
                throw new System.Runtime.InteropServices.COMException(general.GetType().FullName + "  " + general.Message);
            }
        }
        /// <summary>
        /// Same pattern as GenerarRMT, but the call has no result.
        /// </summary>
        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                object[] pData = (object[])pDataIN;
                com.AsignaEmpresa(pData);
            }
            catch (FaultException err)
            {
                throw new System.Runtime.InteropServices.COMException(err.Message);
            }
            catch (CommunicationException comuex)
            {
                throw new System.Runtime.InteropServices.COMException(comuex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException timeout)
            {
                throw new System.Runtime.InteropServices.COMException(timeout.GetType().FullName + "  " + Message);
            }
            catch (Exception general)
            {
                throw new System.Runtime.InteropServices.COMException(general.GetType().FullName + "  " + general.Message);
            }
        }
        /// <summary>
        /// Retries once after InicializaServer on communication or timeout failure. The cast is
        /// repeated in each retry block because the first pData is scoped to the try, and a failure
        /// of that first cast goes to the general catch.
        /// </summary>
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            try
            {
                object[] pData = (object[])pDataIN;
                object[] dataout;
                int prog = com.EjecutarSQL(pData, out dataout, out pStError);
                pDataOUT = dataout;
                 
                return prog;
            }
            catch (FaultException err)
            {
                throw new System.Runtime.InteropServices.COMException(err.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                object[] pData = (object[])pDataIN;
                object[] dataout;
                int prog = com.EjecutarSQL(pData, out dataout, out pStError);
                pDataOUT = dataout;
              
                return prog;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                object[] pData = (object[])pDataIN;
                object[] dataout;
                int prog = com.EjecutarSQL(pData, out dataout, out pStError);
                pDataOUT = dataout;
              
                return prog;
            }
            catch (Exception general)
            {
                throw new System.Runtime.InteropServices.COMException(general.GetType().FullName + "  " + general.Message);
            }
        }


        /// <summary>
        /// A faulted channel cannot be closed gracefully, so it is aborted, and any other state is
        /// closed. Close can itself throw on a broken connection, and that exception propagates to
        /// the caller.
        /// </summary>
        public void Dispose()
        {
            if (com != null)
            {
                var clientChannel = (IClientChannel)com;

                if (clientChannel.State == CommunicationState.Faulted)
                {
                    clientChannel.Abort();
                }
                else
                {
                    clientChannel.Close();
                }
            }
        }

    }
}
