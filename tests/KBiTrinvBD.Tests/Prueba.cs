using System;
using System.ServiceModel;
using System.Text;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace KBiTrinvBD.Tests
{
    // Each test runs KBiTrinv as the client does, against the stand-in server opened in-process.
    public abstract class Prueba : IDisposable
    {
        protected const string Servidor = "127.0.0.1:8524";
        static ServiceHost host = KBiTrinvServer.Servidor.Abrir("net.tcp://" + Servidor + "/KBiTrinv");
        protected readonly KBiTrinv kbi = new KBiTrinv();
        protected object owner;

        protected static void Reiniciar()
        {
            host.Close();
            host = KBiTrinvServer.Servidor.Abrir("net.tcp://" + Servidor + "/KBiTrinv");
        }

        protected void Conectar(string usuario = "prueba")
        {
            kbi.Set_Appserver(Servidor, "KBiTrinv");
            object datos;
            string error;
            // The result is ignored, so Conectar with an empty user leaves a refused login behind,
            // as one session test needs.
            kbi.ProgramLogin(new object[] { usuario }, out datos, out error);
        }

        protected void Escribir(string proveedor, string registros)
        {
            int errores;
            kbi.AS_ApplyUpdates(proveedor, Encoding.UTF8.GetBytes(registros), -1, out errores, ref owner);
        }

        protected string Leer(string proveedor, object parametros = null)
        {
            int recs;
            parametros = parametros ?? new object[0];
            return Texto(kbi.AS_GetRecords(proveedor, -1, out recs, 0, "", ref parametros, ref owner));
        }

        protected static string Texto(object paquete)
        {
            return Encoding.UTF8.GetString((byte[])paquete);
        }

        public void Dispose()
        {
            kbi.Dispose();
        }
    }
}
