/*
 * Checks the rules under the client's jobs: after a server restart, AS_GetRecords logs in again
 * and repeats while BuscarFechaServidor asks for a new login; errors reach the caller as
 * COMException messages; and null, DBNull or single arguments go out in the empty or one-element
 * forms the server takes.
 */
using System;
using System.Runtime.InteropServices;
using Xunit;

namespace KBiTrinvBD.Tests
{
    // The rules the jobs rest on: recovering a lost session, failures, and the arguments' conversions.
    public class ReglasTests : Prueba
    {
        [Fact]
        public void SesionPerdida_SeConectaEIngresaDeNuevoYRepiteLaLlamada()
        {
            Conectar();
            Escribir("Recuperar", "1;Ana");
            Reiniciar();
            // The record survives because the server keeps its data in static fields; reading it
            // needs a new login, since the restarted host knows no session.
            Assert.Equal("1;Ana", Leer("Recuperar"));
        }

        [Fact]
        public void SesionPerdida_ConIngresoRechazado_LanzaElErrorDelServidor()
        {
            Conectar("");
            Reiniciar();
            // Repeating the earlier login with an empty user fails, and that login error becomes
            // the exception message.
            Assert.Equal("Usuario vacío", Assert.Throws<COMException>(() => Leer("Recuperar")).Message);
        }

        [Fact]
        public void SesionPerdida_EnUnMetodoQueNoReintenta_PideIngresarDeNuevo()
        {
            Conectar();
            Reiniciar();
            Assert.Equal("System.TimeoutException  El tiempo de inactividad ha sido superado, por favor ingrese nuevamente", Assert.Throws<COMException>(() => kbi.BuscarFechaServidor()).Message);
        }

        [Fact]
        public void FallaDelServidor_LlegaConSuMensaje()
        {
            Conectar();
            Assert.Equal("Proveedor desconocido: NoExiste", Assert.Throws<COMException>(() => Leer("NoExiste")).Message);
            object parametros = null;
            Assert.Equal("Comando vacío", Assert.Throws<COMException>(() => kbi.AS_Execute("NoExiste", "", ref parametros, ref owner)).Message);
        }

        [Fact]
        public void OtraFalla_LlegaConElNombreDelTipo()
        {
            Conectar();
            // Other errors carry their type name and two spaces before their text.
            Assert.StartsWith("System.InvalidCastException  ", Assert.Throws<COMException>(() => kbi.GenerarRMT("R1")).Message);
        }

        [Fact]
        public void GetRecords_CommandTextNuloYParamsDBNull_SeEnvianVacios()
        {
            Conectar();
            Escribir("Argumentos", "1;Ana\n2;Luis");
            object parametros = DBNull.Value;
            int recs;
            Assert.Equal("1;Ana\n2;Luis", Texto(kbi.AS_GetRecords("Argumentos", -1, out recs, 0, null, ref parametros, ref owner)));
        }

        [Fact]
        public void GetRecords_ParamsQueNoEsArreglo_SeEnviaComoArregloDeUno()
        {
            Conectar();
            Escribir("ArgumentoSolo", "1;Ana\n2;Luis");
            object parametros = "Luis";
            int recs;
            // The lone value becomes a one-element filter, and only the record containing Luis
            // matches it.
            Assert.Equal("2;Luis", Texto(kbi.AS_GetRecords("ArgumentoSolo", -1, out recs, 0, "", ref parametros, ref owner)));
            Assert.Equal("", parametros);
        }

        [Fact]
        public void DataRequestYGeneric_DBNull_SeEnviaComoArregloConVacio()
        {
            Conectar();
            Escribir("ArgumentoNulo", "1;Ana\n2;Luis");
            // DBNull goes out as an array holding one empty string, which every record contains,
            // so both count; Generic returns that array reversed.
            Assert.Equal(2, kbi.AS_DataRequest("ArgumentoNulo", DBNull.Value));
            object datos;
            Assert.Equal(1, kbi.Generic(DBNull.Value, out datos));
            Assert.Equal(new object[] { "" }, (object[])datos);
        }
    }
}
