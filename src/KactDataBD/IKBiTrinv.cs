/*
 * Declares the COM-visible contract for the login, generic data, server date, SQL and company
 * operations. Array arguments are typed as plain object so COM callers can pass variants, and the
 * implementing class casts them to object arrays before forwarding.
 */
using System;
using System.Runtime.InteropServices;

namespace KBiTrinvBD
{
    [ComVisible(true)]
    [Guid("4DC7BA18-7617-4367-BA49-8DA17E845FF6")]
    public interface IKBiTrinv
    {
        void Set_Appserver(string pStServidor, string pStServicio);
        int ProgramLogin(object p_data_in, out object p_data_out, out  string p_txtError);
        int Generic(object pDataIN, out object pDataOUT);
        DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);
        int GenerarRMT(object pDataIN);
        void AsignaEmpresa(object pDataIN);
        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
    }
}
