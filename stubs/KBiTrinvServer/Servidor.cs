// Stand-in for the Kactus application server, not the real one: it hosts the project's own
// IKBiTrinvWCF over net.tcp without security, one instance a session that must log in first,
// all in memory. Data packets are byte arrays of records separated by "\n"; each company
// (AsignaEmpresa) keeps the providers written with AS_ApplyUpdates.
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using KBiTrinvBD.ServiceReference;

namespace KBiTrinvServer
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class Servidor : IKBiTrinvWCF
    {
        static readonly Dictionary<string, Dictionary<string, List<byte[]>>> Empresas = new Dictionary<string, Dictionary<string, List<byte[]>>>();
        static readonly HashSet<string> Programas = new HashSet<string>();
        static int Rmts;
        private string usuario;
        private string empresa = "";

        static void Main(string[] args)
        {
            string direccion = args.Length > 0 ? args[0] : "net.tcp://127.0.0.1:8523/KBiTrinv";
            Abrir(direccion);
            Console.WriteLine("Servidor KBiTrinv en " + direccion + " (Ctrl+C para terminar)");
            Thread.Sleep(Timeout.Infinite);
        }

        public static ServiceHost Abrir(string direccion)
        {
            var host = new ServiceHost(typeof(Servidor));
            host.AddServiceEndpoint(typeof(IKBiTrinvWCF), new NetTcpBinding(SecurityMode.None), direccion);
            host.Open();
            return host;
        }

        private void Ingreso()
        {
            if (usuario == null) { throw new FaultException("Sesión sin ingreso: llame primero a ProgramLogin"); }
        }

        private static string Texto(object valor)
        {
            return valor is byte[] ? Encoding.UTF8.GetString((byte[])valor) : valor?.ToString();
        }

        private Dictionary<string, List<byte[]>> Tablas()
        {
            Ingreso();
            Dictionary<string, List<byte[]>> tablas;
            if (!Empresas.TryGetValue(empresa, out tablas)) { Empresas[empresa] = tablas = new Dictionary<string, List<byte[]>>(); }
            return tablas;
        }

        private List<byte[]> Proveedor(string nombre)
        {
            List<byte[]> registros;
            if (!Tablas().TryGetValue(nombre, out registros)) { throw new FaultException("Proveedor desconocido: " + nombre); }
            return registros;
        }

        private List<byte[]> Filtrar(string nombre, string texto, object[] textos)
        {
            return Proveedor(nombre).Where(r => Texto(r).Contains(texto) && textos.All(t => Texto(r).Contains(Texto(t)))).ToList();
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            var tablas = Tablas();
            if (string.IsNullOrEmpty(ProviderName)) { throw new FaultException("Proveedor vacío"); }
            if (!tablas.ContainsKey(ProviderName)) { tablas[ProviderName] = new List<byte[]>(); }
            tablas[ProviderName].AddRange(Texto(Delta).Split('\n').Select(r => Encoding.UTF8.GetBytes(r)));
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            var registros = Filtrar(ProviderName, CommandText, Params).Take(Count < 0 ? int.MaxValue : Count).ToList();
            RecsOut = registros.Count;
            return Encoding.UTF8.GetBytes(string.Join("\n", registros.Select(Texto)));
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            return Filtrar(ProviderName, "", Data).Count;
        }

        public object AS_GetProviderNames()
        {
            return string.Join(",", Tablas().Keys);
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            return Proveedor(ProviderName).Count;
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            return Proveedor(ProviderName).FirstOrDefault(r => Texto(r).StartsWith(Texto(Row)));
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            if (string.IsNullOrEmpty(CommandText)) { throw new FaultException("Comando vacío"); }
            Params = Proveedor(ProviderName).RemoveAll(r => Texto(r).Contains(CommandText));
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            string nombre = Texto(pDataIN[0]);
            pDataOUT = new object[0];
            pStError = "Usuario vacío";
            if (string.IsNullOrEmpty(nombre)) { return 1; }
            usuario = nombre;
            pDataOUT = new object[] { "Bienvenido " + usuario };
            pStError = "";
            return 0;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Ingreso();
            pDataOUT = pDataIN.Reverse().ToArray();
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            Ingreso();
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Ingreso();
            if (string.IsNullOrEmpty(pStCodProg)) { throw new FaultException("Código de programa vacío"); }
            Programas.Add(pStCodProg);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            Ingreso();
            pDataOUT = pArrPrograma.Select(p => (object)(Programas.Contains(Texto(p)) ? pStTipUsua + "\\" + pStCodUsua + "\\" + Texto(p) + ".exe " + pStParams : throw new FaultException("Programa desconocido: " + Texto(p)))).ToArray();
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Ingreso();
            if (string.IsNullOrEmpty(Texto(pDataIN[0]))) { throw new FaultException("Código de RMT vacío"); }
            return ++Rmts;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Ingreso();
            if (string.IsNullOrEmpty(Texto(pDataIN[0]))) { throw new FaultException("Código de empresa vacío"); }
            empresa = Texto(pDataIN[0]);
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Ingreso();
            Match sql = Regex.Match(Texto(pDataIN[0]), @"^\s*SELECT\s+\*\s+FROM\s+(\w+)\s*$", RegexOptions.IgnoreCase);
            pDataOUT = sql.Success ? Proveedor(sql.Groups[1].Value).ToArray<object>() : new object[0];
            pStError = sql.Success ? "" : "Sentencia no soportada: " + Texto(pDataIN[0]);
            return sql.Success ? 0 : 1;
        }
    }
}
