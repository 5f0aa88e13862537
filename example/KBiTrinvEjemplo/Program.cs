// Example client: what the Delphi MIDAS client does with KBiTrinv, against the stand-in server.
using System;
using System.Text;
using KBiTrinvBD;

namespace KBiTrinvEjemplo
{
    class Program
    {
        static void Main(string[] args)
        {
            using (var kbi = new KBiTrinv())
            {
                kbi.Set_Appserver(args.Length > 0 ? args[0] : "127.0.0.1:8523", args.Length > 1 ? args[1] : "KBiTrinv");
                object dataOut;
                string error;
                // The server rejects calls on a session that has not logged in, so ProgramLogin
                // comes first; it returns 0 on success.
                int codigo = kbi.ProgramLogin(new object[] { "ejemplo" }, out dataOut, out error);
                Console.WriteLine("ProgramLogin: " + codigo + " " + ((object[])dataOut)[0] + error);

                int errores;
                object owner = null;
                kbi.AS_ApplyUpdates("Empleados", Encoding.UTF8.GetBytes("1;Ana\n2;Luis"), -1, out errores, ref owner);
                int recs;
                object parametros = DBNull.Value;
                // A Count of -1 reads every record, and the null command text and DBNull
                // parameters leave them unfiltered.
                var registros = (byte[])kbi.AS_GetRecords("Empleados", -1, out recs, 0, null, ref parametros, ref owner);
                Console.WriteLine("AS_GetRecords: " + recs + " registros\n" + Encoding.UTF8.GetString(registros));

                Console.WriteLine("BuscarFechaServidor: " + kbi.BuscarFechaServidor());

                codigo = kbi.EjecutarSQL(new object[] { "SELECT * FROM Empleados" }, out dataOut, out error);
                Console.WriteLine("EjecutarSQL: " + codigo + " " + error);
                // Each row arrives as the UTF-8 bytes of one record.
                foreach (byte[] fila in (object[])dataOut) { Console.WriteLine(Encoding.UTF8.GetString(fila)); }
            }
        }
    }
}
