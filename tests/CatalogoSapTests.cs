/*
 * Checks the SAP object catalogue that the controller builds. The catalogue holds DI API object
 * names with their assembly-qualified SAPbobsCOM types. A single object gives back its short type
 * name. An associated value is read from the correspondence table, and a name with no match gives
 * an empty name instead of null.
 */
using System.Collections.Generic;
using System.Linq;
using com.brimerel.lanbeVex.SAP.Componentes.Integracion.Modelo.VOs;
using Xunit;
using Controlador = com.brimerel.lanbeVex.SAP.Componentes.Integracion.Modelo.Controlador.Controlador;

public class CatalogoSapTests
{
    [Fact]
    public void CargarObjetosDaElCatalogoConLosTiposDeLaDiApi()
    {
        List<TipoObjetoVO> objetos = Controlador.CargarObjetos();

        // The catalogue must come back in exactly this order, so a change in ordering fails the
        // test even when the members stay the same.
        Assert.Equal(new[] { "oBusinessPartners", "oInvoices", "oItems", "oOrders" }, objetos.Select(o => o.Nombre));
        // oInvoices maps to the Documents type, so several catalogue names can share one DI API
        // interface.
        Assert.Equal(typeof(SAPbobsCOM.Documents).AssemblyQualifiedName, objetos.Single(o => o.Nombre == "oInvoices").NombreCompleto);
        Assert.Equal(typeof(SAPbobsCOM.BusinessPartners).AssemblyQualifiedName, objetos[0].NombreCompleto);
        Assert.All(objetos, o => Assert.Equal("Objeto", o.TipoObjeto));
    }

    [Fact]
    public void ConsultarTipoObjetoDaElTipoDeLaDiApiDeUnObjeto()
    {
        TipoObjetoVO articulos = new TipoObjetoVO();
        articulos.Nombre = "oItems";

        Assert.Equal("Items", Controlador.ConsultarTipoObjeto(articulos).NombreCompleto);
    }

    [Fact]
    public void ElValorAsociadoSaleDeLaTablaDeCorrespondencias()
    {
        // A unique name stops rows left by earlier runs from matching, since the test never
        // deletes the row it inserts.
        string nombre = Datos.Unico("bodega");
        Datos.Ejecutar("INSERT INTO `@HEIN_CORRESPONDENCIA` (Code, Name, Correspondencia) VALUES (@p0, @p0, 'ALMACEN01')", nombre);
        PropiedadVO conocida = new PropiedadVO();
        conocida.Nombre = nombre;
        PropiedadVO desconocida = new PropiedadVO();
        desconocida.Nombre = Datos.Unico("ninguna");

        Assert.Equal("ALMACEN01", Controlador.ObtenerValorAsociado(conocida).Nombre);
        // An unknown property still gives a VO, with an empty Nombre instead of null.
        Assert.Equal("", Controlador.ObtenerValorAsociado(desconocida).Nombre);
    }
}
