/*
 * Connects and disconnects the SAP company held in the static ConexionVO.Compania. When that field
 * is null, ConectarCompania builds the company from configuration. When it is set, that object is
 * used and a failed connection surfaces as an Exception naming the database. Each test leaves the
 * field null so the other does not pick up a leftover company.
 */
using System;
using System.Configuration;
using com.brimerel.lanbeVex.SAP.Componentes.Integracion.Modelo.VOs;
using SAPbobsCOM;
using Xunit;
using Controlador = com.brimerel.lanbeVex.SAP.Componentes.Integracion.Modelo.Controlador.Controlador;

// The tests share the repository database and the library's static connection.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class ConexionTests
{
    [Fact]
    public void ConectaYDesconectaLaCompaniaDeLaConfiguracion()
    {
        // Null forces the company to be built from configuration rather than reusing one left by
        // another test.
        ConexionVO.Compania = null;

        Assert.True(Controlador.ConectarCompania());
        Assert.Equal("integracion", ConexionVO.Compania.CompanyDB);
        // A successful disconnect is expected to return false.
        Assert.False(Controlador.DesconectarCompania());
    }

    [Fact]
    public void UnaBaseDeCompaniaInexistenteDaLaRazonEnLaExcepcion()
    {
        CompanyClass compania = new CompanyClass();
        compania.Server = ConfigurationManager.AppSettings["Servidor"];
        compania.CompanyDB = "compania_inexistente";
        compania.DbUserName = ConfigurationManager.AppSettings["UsuarioBD"];
        compania.DbPassword = ConfigurationManager.AppSettings["PasswordBD"];
        ConexionVO.Compania = compania;
        try
        {
            // Assert.Throws requires exactly Exception, so a more specific exception type would
            // fail this test.
            Exception error = Assert.Throws<Exception>(() => Controlador.ConectarCompania());
            Assert.Contains("compania_inexistente", error.Message);
        }
        finally
        {
            // Resetting in finally keeps the unreachable company from leaking into later tests
            // even when the assertion fails.
            ConexionVO.Compania = null;
        }
    }
}
