/*
 * Declares the COM-visible contract, under a fixed GUID, through which COM clients drive KNmRanma:
 * choose the server endpoint, log in, then make data, date, SQL and update calls. Parameters typed
 * object travel as COM variants, and the implementation casts most of them to object arrays.
 */
using System;

namespace KNmRanmaBD
{
    using System;
    using System.Runtime.InteropServices;
    // Interfaz IKNmRanma
    [Guid("75DB4795-4804-40BB-A7A1-08E0EBECE421"),
    ComVisible(true)]
    public interface IKNmRanma
    {
        void Set_Appserver(string pStServidor, string pStPuerto);
        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
        int Generic(object pDataIN, out object pDataOUT);
        DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);
        int GenerarRMT(object pDataIN);
        void AsignaEmpresa(object pDataIN);
        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
        int ActualiarRegistros(object pDataIn, out object pDataOut, out string pStError);
    }
}
