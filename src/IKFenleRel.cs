/*
 * Declares the COM-visible contract that KFenleRel implements, so COM clients can reach the remote
 * service by this interface's Guid. Arrays and records cross the boundary as object, and each
 * implementation casts them to the object[] shape the service expects.
 */
using System.Runtime.InteropServices;

namespace KFenleRelBD
{
    [GuidAttribute("87711996-10D6-4BCC-A568-C7812D821E4A")]
    [ComVisible(true)]
    public interface IKFenleRel
    {
        void Set_Appserver(string pStServidor, string pStServicio);
        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
        int Generic(object pDataIN, out object pDataOUT);
        System.DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);
        int GenerarRMT(object pDataIN);
        void AsignaEmpresa(object pDataIN);
        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
    }
}
