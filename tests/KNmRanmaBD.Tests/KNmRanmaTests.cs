/*
 * Runs KNmRanma against the in-process server and checks both what the client returns and what the
 * server writes on the console. Each test instance opens the host in a field initializer, before
 * the constructor points a fresh KNmRanma at it, and Dispose closes the host so the next test can
 * open the same port. Most tests call Login first, because the server rejects other operations
 * with a fault that reaches the caller as a COMException. Reiniciar drops the client's channel,
 * and the last tests check which calls log in again after that and which fail with the inactivity
 * message.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.ServiceModel;
using Xunit;

namespace KNmRanmaBD.Tests
{
    /* Each test hosts the stand-in server in this process on one loopback port, and reads what it
       writes on the console; xunit runs the tests of one class one at a time. */
    public class KNmRanmaTests : IDisposable
    {
        const int Puerto = 18732;
        /// <summary>
        /// This is the text that ends the COMException message when a call on a lost channel is
        /// reported instead of being sent again.
        /// </summary>
        const string Inactividad = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
        ServiceHost host = AppServer.Servidor.Abrir(Puerto);
        StringWriter consola = new StringWriter();
        KNmRanma ranma = new KNmRanma();
        /// <summary>
        /// owner is left null and passed by ref to every AS_ call.
        /// </summary>
        object salida, owner;
        string error;
        int cuenta;

        public KNmRanmaTests()
        {
            // The server writes from WCF service threads while the test reads, so the writer is
            // wrapped to serialize access. A new buffer per test keeps each test's assertions to
            // its own output.
            Console.SetOut(TextWriter.Synchronized(consola));
            ranma.Set_Appserver("localhost", Puerto.ToString());
        }

        public void Dispose()
        {
            host.Close();
        }

        void Login()
        {
            // The server answers 0 for any non-empty first element and echoes it, so salida then
            // holds { "admin" }.
            Assert.Equal(0, ranma.ProgramLogin(new object[] { "admin", "clave" }, out salida, out error));
        }

        /* Closes the server and opens it again on the same port: the client's channel is lost */
        void Reiniciar()
        {
            host.Close();
            host = AppServer.Servidor.Abrir(Puerto);
        }

        [Fact]
        public void ConectaYBuscaLaFechaDelServidor()
        {
            // The server needs no login for this call and returns its DateTime.Now, so the window
            // only allows for clock drift and call time.
            Assert.InRange(ranma.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void ProgramLoginDevuelveElResultadoLaSalidaYElError()
        {
            // A result of 1 from a direct ProgramLogin comes back as a return value with its error
            // text, not as an exception.
            Assert.Equal(1, ranma.ProgramLogin(new object[] { "", "" }, out salida, out error));
            Assert.Equal("Usuario vacio", error);
            Login();
            Assert.Equal(new object[] { "admin" }, salida);
        }

        [Fact]
        public void GenericEnviaDBNullComoCadenaVacia()
        {
            Login();
            Assert.Equal(2, ranma.Generic(new object[] { "NOMINA", 2024 }, out salida));
            Assert.Equal(new object[] { "NOMINA", 2024 }, salida);
            // DBNull.Value in place of an array arrives as { "" }, so the server's element count
            // is 1.
            Assert.Equal(1, ranma.Generic(DBNull.Value, out salida));
            Assert.Equal(new object[] { "" }, salida);
        }

        [Fact]
        public void ActualizarSalidasLlegaAlServidor()
        {
            Login();
            ranma.ActualizarSalidas("NM001");
            // ActualizarSalidas returns nothing, so only the server's trace line, the operation
            // name followed by its formatted arguments, shows that the call arrived.
            Assert.Contains("ActualizarSalidas { NM001 }", consola.ToString());
        }

        [Fact]
        public void BuscarPathProgramaArregloDevuelveLaSalida()
        {
            Login();
            ranma.BuscarPathProgramaArreglo(new object[] { "NM001" }, "p", "A", "admin", out salida);
            // The server packs its four inputs into the output, and the nested array survives the
            // round trip.
            Assert.Equal(new object[] { new object[] { "NM001" }, "p", "A", "admin" }, salida);
        }

        [Fact]
        public void GenerarRMTDevuelveElResultado()
        {
            Login();
            Assert.Equal(2, ranma.GenerarRMT(new object[] { "RMT", 1 }));
        }

        [Fact]
        public void AsignaEmpresaLlegaAlServidor()
        {
            Login();
            ranma.AsignaEmpresa(new object[] { "EMP01" });
            Assert.Contains("AsignaEmpresa { EMP01 }", consola.ToString());
        }

        [Fact]
        public void EjecutarSQLDevuelveResultadoSalidaYError()
        {
            Login();
            // EjecutarSQL echoes its input, so the result is the element count, here 1, and the
            // error is empty.
            Assert.Equal(1, ranma.EjecutarSQL(new object[] { "select 1" }, out salida, out error));
            Assert.Equal(new object[] { "select 1" }, salida);
            Assert.Equal("", error);
        }

        [Fact]
        public void ActualiarRegistrosDevuelveResultadoSalidaYError()
        {
            Login();
            Assert.Equal(2, ranma.ActualiarRegistros(new object[] { "update", 1 }, out salida, out error));
            Assert.Equal(new object[] { "update", 1 }, salida);
            Assert.Equal("", error);
        }

        [Fact]
        public void LecturasDeProveedor()
        {
            Login();
            object parametros = new object[] { "01", 2 };
            // The server returns CommandText followed by the formatted Params, and the by-ref
            // parametros comes back as an empty string.
            Assert.Equal("select :a :b { 01, 2 }", ranma.AS_GetRecords("dspEmpleados", -1, out cuenta, 0, "select :a :b", ref parametros, ref owner));
            Assert.Equal("", parametros);
            parametros = DBNull.Value;
            // DBNull Params arrive as an empty array, which formats as "{ " + "" + " }", giving
            // "select {  }" with two spaces.
            Assert.Equal("select {  }", ranma.AS_GetRecords("dspEmpleados", -1, out cuenta, 0, "select", ref parametros, ref owner));
            Assert.Equal("", ranma.AS_DataRequest("dspCargos", DBNull.Value));
            Assert.Equal("dato", ranma.AS_DataRequest("dspCargos", new object[] { "dato" }));
            Assert.Equal("dspEmpleados", ranma.AS_GetParams("dspEmpleados", ref owner));
            Assert.Equal("fila", ranma.AS_RowRequest("dspEmpleados", "fila", 1, ref owner));
            // Names are listed in order of first use within the session, and a repeated provider
            // is stored once: dspEmpleados from the first read, then dspCargos.
            Assert.Equal("dspEmpleados,dspCargos", ranma.AS_GetProviderNames());
        }

        [Fact]
        public void EscriturasDeProveedor()
        {
            Login();
            // The server returns null, and the client hands it back as DBNull.Value.
            Assert.Equal(DBNull.Value, ranma.AS_ApplyUpdates("dspEmpleados", "delta", 0, out cuenta, ref owner));
            Assert.Equal(0, cuenta);
            object parametros = "01";
            ranma.AS_Execute("dspCargos", "delete from cargos", ref parametros, ref owner);
            // The server replaces the by-ref Params with CommandText.
            Assert.Equal("delete from cargos", parametros);
        }

        [Fact]
        public void DisposeCierraElCanal()
        {
            ranma.Dispose();
            // After Dispose, the call fails with a COMException instead of reaching the server.
            Assert.Throws<COMException>(() => ranma.BuscarFechaServidor());
        }

        [Fact]
        public void LosErroresLleganComoCOMException()
        {
            // Without Set_Appserver, the message starts with the type name of the .NET exception,
            // here NullReferenceException.
            Assert.StartsWith("System.NullReferenceException", Assert.Throws<COMException>(() => new KNmRanma().BuscarFechaServidor()).Message);
            // The server's fault text becomes the whole COMException message.
            Assert.Equal("Generic: la sesion no ha hecho ProgramLogin", Assert.Throws<COMException>(() => ranma.Generic(new object[] { "x" }, out salida)).Message);
        }

        [Fact]
        public void TrasPerderLaConexionReconectaYRepiteElLogin()
        {
            Login();
            Reiniciar();
            object parametros = "01";
            // The new host starts a session that is not logged in, so this call returns only if
            // the client reconnected and repeated the login before resending.
            Assert.Equal("select { 01 }", ranma.AS_GetRecords("dspEmpleados", 1, out cuenta, 0, "select", ref parametros, ref owner));
        }

        /* Under Mono a call on the lost channel fails with a TimeoutException, which EjecutarSQL and
           AS_ApplyUpdates report rather than send again: the first attempt may have been applied */
        [Fact]
        public void GenericASExecuteYLasEscriturasTrasUnTimeoutNoReconectan()
        {
            Login();
            Reiniciar();
            // Clearing the buffer here means the later check sees only output written after the
            // restart.
            consola.GetStringBuilder().Clear();
            // Generic is not resent after the timeout. Its message ends with the inactivity text.
            Assert.EndsWith(Inactividad, Assert.Throws<COMException>(() => ranma.Generic(new object[] { "x" }, out salida)).Message);
            object parametros = "01";
            Assert.Throws<COMException>(() => ranma.AS_Execute("dspCargos", "delete", ref parametros, ref owner));
            // Neither failed call made the client log in again on the restarted server.
            Assert.DoesNotContain("ProgramLogin", consola.ToString());
            // Before the next case, the client is pointed at the server again and logs in, which
            // gives it a working channel.
            ranma.Set_Appserver("localhost", Puerto.ToString());
            Login();
            Reiniciar();
            Assert.EndsWith(Inactividad, Assert.Throws<COMException>(() => ranma.EjecutarSQL(new object[] { "update" }, out salida, out error)).Message);
            ranma.Set_Appserver("localhost", Puerto.ToString());
            Login();
            Reiniciar();
            Assert.EndsWith(Inactividad, Assert.Throws<COMException>(() => ranma.AS_ApplyUpdates("dspEmpleados", "delta", 0, out cuenta, ref owner)).Message);
        }

        [Fact]
        public void UnLoginRepetidoQueResponde1EsUnaCOMException()
        {
            Login();
            // The result is ignored. This empty-user login is the one the client repeats after the
            // restart.
            ranma.ProgramLogin(new object[] { "" }, out salida, out error);
            Reiniciar();
            object parametros = "01";
            // Because the repeated login answers 1, the server's error text reaches the caller as
            // the COMException message.
            Assert.Equal("Usuario vacio", Assert.Throws<COMException>(() => ranma.AS_GetRecords("dspEmpleados", 1, out cuenta, 0, "select", ref parametros, ref owner)).Message);
        }
    }
}
