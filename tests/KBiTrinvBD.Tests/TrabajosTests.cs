/*
 * Runs each client job once through the shared base against the in-process server and checks its
 * answer, which follows from how that server works: filters match by substring, Generic reverses
 * its input, and paths join user type, user code and program name.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using Xunit;

namespace KBiTrinvBD.Tests
{
    // One test a job of KBiTrinv (../shared/JOBS.md, jobs 1 to 11 and 13).
    public class TrabajosTests : Prueba
    {
        [Fact]
        public void SetAppserver_ConectaConElServidor()
        {
            kbi.Set_Appserver(Servidor, "KBiTrinv");
            // Without a login the server refuses the call, and its fault text arriving as the
            // message shows that the channel reached it.
            Assert.Equal("Sesión sin ingreso: llame primero a ProgramLogin", Assert.Throws<COMException>(() => kbi.BuscarFechaServidor()).Message);
        }

        [Fact]
        public void ProgramLogin_DevuelveCodigoDatosYError()
        {
            kbi.Set_Appserver(Servidor, "KBiTrinv");
            object datos;
            string error;
            Assert.Equal(1, kbi.ProgramLogin(new object[] { "" }, out datos, out error));
            Assert.Equal("Usuario vacío", error);
            Assert.Equal(0, kbi.ProgramLogin(new object[] { "ana" }, out datos, out error));
            Assert.Equal(new object[] { "Bienvenido ana" }, (object[])datos);
            Assert.Equal("", error);
        }

        [Fact]
        public void LeerPorProveedor()
        {
            Conectar();
            Escribir("Lectura", "1;Ana\n2;Luis\n3;Ana María");
            Assert.Contains("Lectura", ((string)kbi.AS_GetProviderNames()).Split(','));
            // Filtering by Ana keeps records 1 and 3, whose text contains it, in the order
            // written.
            Assert.Equal("1;Ana\n3;Ana María", Leer("Lectura", new object[] { "Ana" }));
            Assert.Equal(3, kbi.AS_GetParams("Lectura", ref owner));
            // The first record that starts with the row's text comes back, here the one keyed 2.
            Assert.Equal("2;Luis", Texto(kbi.AS_RowRequest("Lectura", Encoding.UTF8.GetBytes("2;"), 0, ref owner)));
            // AS_DataRequest counts matches instead: two records contain Ana.
            Assert.Equal(2, kbi.AS_DataRequest("Lectura", new object[] { "Ana" }));
        }

        [Fact]
        public void EscribirPorProveedor()
        {
            Conectar();
            int errores;
            // The server returns null, which reaches the caller as DBNull.Value.
            Assert.Equal(DBNull.Value, kbi.AS_ApplyUpdates("Escritura", Encoding.UTF8.GetBytes("1;Ana\n2;Luis"), -1, out errores, ref owner));
            Assert.Equal(0, errores);
            object parametros = null;
            // AS_Execute removes each record containing the command text and returns how many it
            // removed, 1 here, through Params.
            kbi.AS_Execute("Escritura", "Ana", ref parametros, ref owner);
            Assert.Equal(1, parametros);
            Assert.Equal("2;Luis", Leer("Escritura"));
        }

        [Fact]
        public void Generic_DevuelveLaRespuestaDelServidor()
        {
            Conectar();
            object datos;
            Assert.Equal(2, kbi.Generic(new object[] { "a", 7 }, out datos));
            Assert.Equal(new object[] { 7, "a" }, (object[])datos);
        }

        [Fact]
        public void BuscarFechaServidor_DevuelveLaFechaDelServidor()
        {
            Conectar();
            // Client and server share one machine and clock, so a minute either side only covers
            // the call's time.
            Assert.InRange(kbi.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void ActualizarSalidas_RegistraElPrograma()
        {
            Conectar();
            object datos;
            // Only programs registered with ActualizarSalidas have a path; registrations stay in
            // static server state across tests, so each test uses its own program codes.
            Assert.Equal("Programa desconocido: NM007", Assert.Throws<COMException>(() => kbi.BuscarPathProgramaArreglo(new object[] { "NM007" }, "", "A", "u1", out datos)).Message);
            kbi.ActualizarSalidas("NM007");
            kbi.BuscarPathProgramaArreglo(new object[] { "NM007" }, "", "A", "u1", out datos);
            Assert.Single((object[])datos);
        }

        [Fact]
        public void BuscarPathProgramaArreglo_DevuelveLaRutaDeCadaPrograma()
        {
            Conectar();
            kbi.ActualizarSalidas("NM001");
            kbi.ActualizarSalidas("NM002");
            object datos;
            kbi.BuscarPathProgramaArreglo(new object[] { "NM002", "NM001" }, "/e", "A", "u1", out datos);
            // Each path is type\code\program.exe and the parameters, in the order asked: NM002
            // first.
            Assert.Equal(new object[] { "A\\u1\\NM002.exe /e", "A\\u1\\NM001.exe /e" }, (object[])datos);
        }

        [Fact]
        public void GenerarRMT_NumeraCadaRMT()
        {
            Conectar();
            int primero = kbi.GenerarRMT(new object[] { "R1" });
            // The RMT counter is static and shared by all sessions, so only the step of one
            // between two calls is checked.
            Assert.Equal(primero + 1, kbi.GenerarRMT(new object[] { "R2" }));
        }

        [Fact]
        public void AsignaEmpresa_CambiaLosProveedoresDeLaSesion()
        {
            Conectar();
            Escribir("DeLaEmpresaBase", "1;Ana");
            kbi.AsignaEmpresa(new object[] { "E2" });
            Escribir("DeLaEmpresaDos", "1;Luis");
            // The first provider stays under the session's starting empty company code, so only
            // the new company's provider is listed.
            Assert.Equal("DeLaEmpresaDos", kbi.AS_GetProviderNames());
        }

        [Fact]
        public void EjecutarSQL_DevuelveLasFilas()
        {
            Conectar();
            Escribir("Sql", "1;Ana\n2;Luis");
            object datos;
            string error;
            // EjecutarSQL only accepts SELECT * FROM one name, which it reads as a provider.
            Assert.Equal(0, kbi.EjecutarSQL(new object[] { "SELECT * FROM Sql" }, out datos, out error));
            Assert.Equal(new[] { "1;Ana", "2;Luis" }, ((object[])datos).Select(Texto));
            Assert.Equal("", error);
        }

        [Fact]
        public void Dispose_CierraElCanal()
        {
            // Disposing a client that never connected must not throw.
            new KBiTrinv().Dispose();
            Conectar();
            kbi.Dispose();
            Assert.Contains("ObjectDisposedException", Assert.Throws<COMException>(() => kbi.BuscarFechaServidor()).Message);
        }
    }
}
