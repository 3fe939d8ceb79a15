// Stand-in for the application server, which can't be had: it hosts the contract IKNmRanmaWCF over
// net.tcp and answers from its input, with no database, just enough for KNmRanma's calls to run.
// Each call is written as a line on the console.
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading;
using KNmRanmaBD.ServiceReference;

namespace AppServer
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class Servidor : IKNmRanmaWCF
    {
        private bool logueado;
        private List<string> proveedores = new List<string>();

        public static ServiceHost Abrir(int puerto)
        {
            ServiceHost host = new ServiceHost(typeof(Servidor));
            host.AddServiceEndpoint(typeof(IKNmRanmaWCF), new NetTcpBinding(SecurityMode.None), "net.tcp://localhost:" + puerto + "/IKNmRanmaWCF");
            host.Open();
            return host;
        }

        public static void Main(string[] args)
        {
            Abrir(int.Parse(args[0]));
            Console.WriteLine("Servidor escuchando en el puerto " + args[0]);
            Thread.Sleep(Timeout.Infinite);
        }

        private static string Texto(object valor)
        {
            object[] arreglo = valor as object[];
            return arreglo == null ? Convert.ToString(valor) : "{ " + string.Join(", ", Array.ConvertAll(arreglo, Texto)) + " }";
        }

        private static void Mostrar(string operacion, object[] datos)
        {
            Console.WriteLine(operacion + " " + Texto(datos));
        }

        /* Toda operacion salvo ProgramLogin y BuscarFechaServidor exige una sesion con login */
        private void Atender(string operacion, params object[] datos)
        {
            Mostrar(operacion, datos);
            if (!logueado)
            {
                throw new FaultException(operacion + ": la sesion no ha hecho ProgramLogin");
            }
        }

        private void Proveedor(string operacion, string ProviderName, params object[] datos)
        {
            Atender(operacion + " " + ProviderName, datos);
            if (!proveedores.Contains(ProviderName)) proveedores.Add(ProviderName);
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Mostrar("ProgramLogin", pDataIN);
            string usuario = pDataIN == null || pDataIN.Length == 0 ? "" : Convert.ToString(pDataIN[0]);
            if (usuario == "")
            {
                pDataOUT = new object[0];
                pStError = "Usuario vacio";
                return 1;
            }
            logueado = true;
            pDataOUT = new object[] { usuario };
            pStError = "";
            return 0;
        }

        public DateTime BuscarFechaServidor()
        {
            Mostrar("BuscarFechaServidor", null);
            return DateTime.Now;
        }

        /* Devuelve la entrada como salida, con su numero de elementos como resultado */
        private int Eco(string operacion, object[] datos, out object[] salida, out string error)
        {
            Atender(operacion, datos);
            salida = datos;
            error = "";
            return datos.Length;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            return Eco("Generic", pDataIN, out pDataOUT, out _);
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Atender("ActualizarSalidas", pStCodProg);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            pDataOUT = new object[] { pArrPrograma, pStParams, pStTipUsua, pStCodUsua };
            Atender("BuscarPathProgramaArreglo", pDataOUT);
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Atender("GenerarRMT", pDataIN);
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Atender("AsignaEmpresa", pDataIN);
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            return Eco("EjecutarSQL", pDataIN, out pDataOUT, out pStError);
        }

        public int ActualiarRegistros(object[] pDataIn, out object[] pDataOut, out string pStError)
        {
            return Eco("ActualiarRegistros", pDataIn, out pDataOut, out pStError);
        }

        /* Under Mono an object[] returned where the contract says object is not serialized: the
           AS_ operations build strings, and the caller sends plain values where they hand one back */
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Proveedor("AS_ApplyUpdates", ProviderName, Delta, MaxErrors);
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            Proveedor("AS_GetRecords", ProviderName, Count, Options, CommandText, Params);
            RecsOut = Count;
            return CommandText + " " + Texto(Params);
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            Proveedor("AS_DataRequest", ProviderName, Data);
            return Data[0];
        }

        public object AS_GetProviderNames()
        {
            Atender("AS_GetProviderNames");
            return string.Join(",", proveedores);
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            Proveedor("AS_GetParams", ProviderName);
            return ProviderName;
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            Proveedor("AS_RowRequest", ProviderName, Row, RequestType);
            return Row;
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Proveedor("AS_Execute", ProviderName, CommandText, Params);
            Params = CommandText;
        }
    }
}
