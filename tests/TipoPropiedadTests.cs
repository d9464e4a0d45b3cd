/*
 * Checks how the controller reflects over SAPbobsCOM types. It lists the simple and enumeration
 * properties of an object and reports whether the object has user fields. It also lists dependents
 * that are object properties, marking the lines collection. A local interface pair shaped like DI
 * API types shows a type whose dependents include no lines, and the full-chain variant gives each
 * dependent's type with an empty nested list.
 */
using System.Collections.Generic;
using System.Linq;
using com.brimerel.lanbeVex.SAP.Componentes.Integracion.Modelo.VOs;
using Xunit;
using Controlador = com.brimerel.lanbeVex.SAP.Componentes.Integracion.Modelo.Controlador.Controlador;

public class TipoPropiedadTests
{
    /// <summary>
    /// Passed as an assembly-qualified name because the controller resolves types from that string.
    /// </summary>
    private static readonly string Documentos = typeof(SAPbobsCOM.Documents).AssemblyQualifiedName;

    [Fact]
    public void LasPropiedadesDeUnObjetoSonSusValoresSimplesYEnumeraciones()
    {
        TipoObjetoVO objeto = new TipoObjetoVO();
        objeto.NombreCompleto = Documentos;

        List<TipoPropiedadVO> propiedades = Controlador.ConsultarPropiedades(objeto);

        // Names and their order are fixed by the assertion, so a change in reflection order fails
        // it.
        Assert.Equal(new[] { "DocEntry", "CardCode", "DocDate", "DocTotal", "DocType" }, propiedades.Select(p => p.Nombre));
        Assert.Equal(new[] { "Int32", "String", "DateTime", "Double", "BoDocumentTypes" }, propiedades.Select(p => p.Tipo.Nombre));
        Assert.All(propiedades, p => Assert.Equal("Propiedad", p.TipoPropiedad));
        // CargarPropiedades must yield the same names in the same order as ConsultarPropiedades.
        Assert.Equal(propiedades.Select(p => p.Nombre), Controlador.CargarPropiedades(objeto).Select(p => p.Nombre));
    }

    [Fact]
    public void ContieneCamposUsuarioSoloSiUnaInterfazTieneUserFields()
    {
        Assert.True(Controlador.ContieneCamposUsuario(Documentos));
        // AddressExtension has no UserFields member, so it gives false.
        Assert.False(Controlador.ContieneCamposUsuario(typeof(SAPbobsCOM.AddressExtension).AssemblyQualifiedName));
    }

    [Fact]
    public void LosObjetosDependientesDistinguenLasLineas()
    {
        TipoPropiedadVO documento = new TipoPropiedadVO();
        documento.Nombre = "Documents";
        documento.Tipo.Nombre = Documentos;

        List<TipoPropiedadVO> dependientes = Controlador.ConsultarObjetosDependientes(documento).Lista;

        // A dependent's name is the parent name plus the property name, as "Documents" plus
        // ".Lines".
        Assert.Equal(new[] { "Documents.Lines", "Documents.AddressExtension" }, dependientes.Select(d => d.Nombre));
        Assert.Equal(new[] { true, false }, dependientes.Select(d => d.EsLineas));
        Assert.Equal(typeof(SAPbobsCOM.Document_Lines).AssemblyQualifiedName, dependientes[0].Tipo.Nombre);
        // NombrePropiedad holds the short type name, while Tipo.Nombre holds the
        // assembly-qualified one.
        Assert.Equal("Document_Lines", dependientes[0].Tipo.NombrePropiedad);
        Assert.All(dependientes, d => Assert.Equal("Objeto", d.TipoPropiedad));

        TipoPropiedadVO pedido = new TipoPropiedadVO();
        pedido.Nombre = "Pedido";
        pedido.Tipo.Nombre = typeof(Pedido).AssemblyQualifiedName;
        // Pedido's two value-type properties still come back as two dependents, and neither is
        // flagged as lines.
        Assert.Equal(new[] { false, false }, Controlador.ConsultarObjetosDependientes(pedido).Lista.Select(d => d.EsLineas));
    }

    // Shaped as the DI API shapes its objects, with value-type properties that no interface matches.
    public interface IPedido
    {
        bool Cerrado { get; }
        long Numero { get; }
    }

    /// <summary>
    /// Pedido declares nothing itself, so its properties are reachable only through the inherited
    /// IPedido.
    /// </summary>
    public interface Pedido : IPedido { }

    [Fact]
    public void LaCadenaCompletaDaElTipoDeCadaDependiente()
    {
        TipoPropiedadVO documento = new TipoPropiedadVO();
        documento.Nombre = "Documents";
        documento.Tipo.Nombre = Documentos;

        List<TipoPropiedadVO> dependientes = Controlador.ConsultarObjetosDependientesCadenaCompleta(documento).Lista;

        Assert.Equal(new[] { "Documents.Lines", "Documents.AddressExtension" }, dependientes.Select(d => d.Nombre));
        // In the full-chain result, the short type name is held in Tipo.ExpresionRegular rather
        // than in NombrePropiedad.
        Assert.Equal(new[] { "Document_Lines", "AddressExtension" }, dependientes.Select(d => d.Tipo.ExpresionRegular));
        Assert.Equal(typeof(SAPbobsCOM.AddressExtension).AssemblyQualifiedName, dependientes[1].Tipo.Nombre);
        // Neither dependent gets a nested list of its own.
        Assert.All(dependientes, d => Assert.Empty(d.Lista));
    }
}
