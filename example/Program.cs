// Does the desktop program's part: creates KNmRanma, points it at the server given by host and port,
// logs in and calls each member of IKNmRanma and Midas.IAppServer once.
using System;
using KNmRanmaBD;

namespace Ejemplo
{
    public static class Program
    {
        /// <summary>
        /// Formats nested object arrays for the console: { "NM001", new object[] { "p" } } gives "{
        /// NM001, { p } }", and null prints as an empty string.
        /// </summary>
        static string Texto(object valor)
        {
            object[] arreglo = valor as object[];
            return arreglo == null ? Convert.ToString(valor) : "{ " + string.Join(", ", Array.ConvertAll(arreglo, Texto)) + " }";
        }

        public static void Main(string[] args)
        {
            // Disposing closes the channel, and calls made on it afterwards throw COMException.
            using (KNmRanma objeto = new KNmRanma())
            {
                IKNmRanma ranma = objeto;
                Midas.IAppServer servidor = objeto;
                // IAppServer passes Params by ref as object, so the array is held in an object
                // variable.
                object salida, owner = null, parametros = new object[] { "01" };
                string error;
                int registros;
                // args[0] is the host and args[1] the port. With fewer arguments this throws
                // IndexOutOfRangeException.
                ranma.Set_Appserver(args[0], args[1]);
                Console.WriteLine("ProgramLogin sin usuario: " + ranma.ProgramLogin(new object[] { "", "" }, out salida, out error) + " " + error);
                Console.WriteLine("ProgramLogin: " + ranma.ProgramLogin(new object[] { "admin", "clave" }, out salida, out error) + " " + Texto(salida));
                Console.WriteLine("BuscarFechaServidor: " + ranma.BuscarFechaServidor());
                Console.WriteLine("Generic: " + ranma.Generic(new object[] { "NOMINA", 2024 }, out salida) + " " + Texto(salida));
                // KNmRanma sends DBNull as a single empty string, so the count printed is 1.
                Console.WriteLine("Generic DBNull: " + ranma.Generic(DBNull.Value, out salida) + " " + Texto(salida));
                ranma.ActualizarSalidas("NM001");
                Console.WriteLine("ActualizarSalidas: hecho");
                ranma.BuscarPathProgramaArreglo(new object[] { "NM001", "NM002" }, "p", "A", "admin", out salida);
                Console.WriteLine("BuscarPathProgramaArreglo: " + Texto(salida));
                Console.WriteLine("GenerarRMT: " + ranma.GenerarRMT(new object[] { "RMT", 1 }));
                ranma.AsignaEmpresa(new object[] { "EMP01" });
                Console.WriteLine("AsignaEmpresa: hecho");
                Console.WriteLine("EjecutarSQL: " + ranma.EjecutarSQL(new object[] { "select 1" }, out salida, out error) + " " + Texto(salida));
                Console.WriteLine("ActualiarRegistros: " + ranma.ActualiarRegistros(new object[] { "update", 1 }, out salida, out error) + " " + Texto(salida));
                Console.WriteLine("AS_GetRecords: " + servidor.AS_GetRecords("dspEmpleados", -1, out registros, 0, "select * from empleados where cod = :cod", ref parametros, ref owner));
                Console.WriteLine("AS_GetParams: " + servidor.AS_GetParams("dspEmpleados", ref owner));
                Console.WriteLine("AS_RowRequest: " + servidor.AS_RowRequest("dspEmpleados", "fila", 1, ref owner));
                Console.WriteLine("AS_DataRequest: " + servidor.AS_DataRequest("dspCargos", new object[] { "dato" }));
                // A null result comes back as DBNull, hence the type check.
                Console.WriteLine("AS_ApplyUpdates: " + (servidor.AS_ApplyUpdates("dspEmpleados", "delta", 0, out registros, ref owner) is DBNull ? "DBNull" : "?") + " errores " + registros);
                servidor.AS_Execute("dspCargos", "delete from cargos", ref parametros, ref owner);
                // Prints what AS_Execute hands back in parametros. AS_GetRecords has already
                // replaced the array set above.
                Console.WriteLine("AS_Execute: " + parametros);
                Console.WriteLine("AS_GetProviderNames: " + servidor.AS_GetProviderNames());
            }
        }
    }
}
