/*
 * Covers storing, reading, configuring, starting and deleting synchronizations between SAP
 * invoices with their lines and two tables of a data source. It also covers the event and log
 * paths that use a started synchronization. Almacenar builds each synchronization as a caller
 * would: a new source with tables facturas and detalle, the oInvoices catalogue entry, and its
 * lines dependent. SAP properties are paired with columns through ObjetoSap. State "1" reads back
 * as "Detenida" and "2" as "Iniciada"; only one may be started, so tests that start one stop it in
 * finally. Filas drains and disposes the IDataReader returned by the controller.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using com.brimerel.lanbeVex.SAP.Componentes.Integracion.Modelo.VOs;
using Xunit;
using Controlador = com.brimerel.lanbeVex.SAP.Componentes.Integracion.Modelo.Controlador.Controlador;

public class SincronizacionTests
{
    /// <summary>
    /// The direction is stored with the synchronization and passed again when loading by event or
    /// for re-synchronization, so the values must match.
    /// </summary>
    private const string Sentido = "SAP-Origen";

    /// <summary>
    /// Stores a synchronization of SAP's invoices and their lines with two tables of a new data source,
    /// built as a caller builds it from CargarObjetos, ConsultarPropiedades and ConsultarObjetosDependientes.
    /// </summary>
    private static SincronizacionVO Almacenar()
    {
        string nombreOrigen = Datos.Unico("origen");
        Assert.True(Controlador.CrearOrigenDatos(Datos.Origen(nombreOrigen, "DSN=ventas;",
            Datos.Tabla("facturas", Datos.Columna("cliente", "varchar", 15), Datos.Columna("fecha", "date", 10)),
            Datos.Tabla("detalle", Datos.Columna("articulo", "varchar", 20), Datos.Columna("cantidad", "decimal", 12)))));
        // Read back so its objects and columns carry the repository codes that the synchronization
        // refers to.
        OrigenDatosVO origen = Datos.Buscar(nombreOrigen);

        TipoObjetoVO factura = Controlador.CargarObjetos().Single(o => o.Nombre == "oInvoices");
        TipoPropiedadVO dependiente = new TipoPropiedadVO();
        // The dependent takes the catalogue name and full type, so its dependents are named
        // "oInvoices.Lines", the key read back later.
        dependiente.Nombre = factura.Nombre;
        dependiente.Tipo.Nombre = factura.NombreCompleto;
        // Exactly one dependent of invoices is flagged as lines; Single throws if there are none
        // or several.
        TipoPropiedadVO lineas = Controlador.ConsultarObjetosDependientes(dependiente).Lista.Single(d => d.EsLineas);
        TipoObjetoVO tipoLineas = new TipoObjetoVO();
        // Only NombreCompleto is set, because properties are read from the type that this
        // assembly-qualified name resolves to.
        tipoLineas.NombreCompleto = lineas.Tipo.Nombre;

        SincronizacionVO sincronizacion = new SincronizacionVO();
        sincronizacion.Nombre = Datos.Unico("sincronizacion");
        sincronizacion.Descripcion = "Facturas de SAP";
        sincronizacion.Sentido = Sentido;
        // "1" is the stopped state, which is read back as "Detenida".
        sincronizacion.Estado = "1";
        sincronizacion.FuenteDatos = origen;
        // Invoices go in at level 0 with no parent, and lines at level 1 with the invoice name as
        // parent. Each object pairs two SAP properties with columns of its table.
        foreach (ObjetoVO objeto in new[] {
            ObjetoSap(factura.Nombre, factura.TipoObjeto, "0", null, Tabla(origen, "facturas"), Controlador.ConsultarPropiedades(factura),
                "CardCode", "cliente", "DocDate", "fecha"),
            ObjetoSap(lineas.Nombre, lineas.TipoPropiedad, "1", factura.Nombre, Tabla(origen, "detalle"), Controlador.ConsultarPropiedades(tipoLineas),
                "ItemCode", "articulo", "Quantity", "cantidad") })
        {
            sincronizacion.Objetos.Add(objeto.Nombre, objeto);
        }
        // "0" means stored; a second synchronization with the same name gets "1".
        Assert.Equal("0", Controlador.AlmacenarSincronizacion(sincronizacion));
        return sincronizacion;
    }

    private static ObjetoVO Tabla(OrigenDatosVO origen, string nombre)
    {
        // Table names are unique within a source, so Single finds exactly one.
        return origen.Objetos.Values.Single(o => o.Nombre == nombre);
    }

    private static ObjetoVO ObjetoSap(string nombre, string tipo, string nivel, string padre, ObjetoVO tabla,
        List<TipoPropiedadVO> propiedades, params string[] pares)
    {
        ObjetoVO objeto = new ObjetoVO();
        objeto.Nombre = nombre;
        objeto.TipoObjeto.Nombre = tipo;
        objeto.Nivel = nivel;
        objeto.Padre = padre;
        objeto.ObjetoCorrespondiente = tabla;
        objeto.Adicionar = true;
        objeto.Actualizar = true;
        objeto.Estado = true;
        // pares alternates SAP property and column, so ("CardCode","cliente","DocDate","fecha")
        // runs with i = 0 and i = 2.
        for (int i = 0; i < pares.Length; i += 2)
        {
            // Single throws if the SAP type has no property of that name, so the names must match
            // the reflected catalogue.
            TipoPropiedadVO tipoPropiedad = propiedades.Single(p => p.Nombre == pares[i]);
            PropiedadVO propiedad = new PropiedadVO();
            propiedad.Nombre = tipoPropiedad.Nombre;
            propiedad.Tipo.Nombre = tipoPropiedad.Tipo.Nombre;
            // The property type name is copied from the string that ConsultarPropiedades returns,
            // and it is read back as "Propiedad".
            propiedad.TipoPropiedad.Nombre = tipoPropiedad.TipoPropiedad;
            propiedad.Estado = true;
            // Only the first pair is mandatory: i = 0 stores "True" and i = 2 stores "False", as
            // text.
            propiedad.Obligatorio = (i == 0).ToString();
            // The associated column comes from the source read back from the repository, so it
            // carries that column's stored code and type.
            propiedad.PropiedadAsociada = tabla.Propiedades.Values.Single(c => c.Nombre == pares[i + 1]);
            // Keyed here by SAP name only, but read back under "property column", for example
            // "CardCode cliente".
            objeto.Propiedades.Add(propiedad.Nombre, propiedad);
        }
        return objeto;
    }

    private static SincronizacionVO Consultar(string nombre)
    {
        SincronizacionVO sincronizacion = new SincronizacionVO();
        sincronizacion.Nombre = nombre;
        return Controlador.ConsultarSincronizacion(sincronizacion);
    }

    private static string CambiarEstado(SincronizacionVO sincronizacion, string estado)
    {
        sincronizacion.Estado = estado;
        return Controlador.ActualizarEstadoSincronizacion(sincronizacion);
    }

    private static List<object[]> Filas(IDataReader lector)
    {
        List<object[]> filas = new List<object[]>();
        // The using disposes the reader even if Read throws, and each row is copied out before
        // moving to the next.
        using (lector)
        {
            while (lector.Read())
            {
                object[] fila = new object[lector.FieldCount];
                lector.GetValues(fila);
                filas.Add(fila);
            }
        }
        return filas;
    }

    [Fact]
    public void UnaSegundaSincronizacionDelMismoNombreNoSeAlmacena()
    {
        SincronizacionVO primera = Almacenar();
        SincronizacionVO segunda = new SincronizacionVO();
        segunda.Nombre = primera.Nombre;
        segunda.Descripcion = "Otra";
        segunda.Estado = "1";

        // "1" means refused. The original description and the single row by name confirm nothing
        // was overwritten.
        Assert.Equal("1", Controlador.AlmacenarSincronizacion(segunda));

        Assert.Equal("Facturas de SAP", Consultar(primera.Nombre).Descripcion);
        Assert.Single(Controlador.ConsultarSincronizaciones("Nombre", primera.Nombre).Tables[0].Rows.Cast<DataRow>());
    }

    [Fact]
    public void ConsultarSincronizacionDaSuEstadoOrigenObjetosYPropiedades()
    {
        SincronizacionVO almacenada = Almacenar();

        SincronizacionVO sincronizacion = Consultar(almacenada.Nombre);

        Assert.Equal(almacenada.Codigo, sincronizacion.Codigo);
        // The stored state "1" is translated to its name when read.
        Assert.Equal("Detenida", sincronizacion.Estado);
        Assert.Equal(Sentido, sincronizacion.Sentido);
        Assert.Equal(almacenada.FuenteDatos.Nombre, sincronizacion.FuenteDatos.Nombre);
        Assert.Equal(new[] { "oInvoices", "oInvoices.Lines" }, sincronizacion.Objetos.Keys);
        ObjetoVO factura = sincronizacion.Objetos["oInvoices"];
        ObjetoVO lineas = sincronizacion.Objetos["oInvoices.Lines"];
        Assert.Equal("0", factura.Nivel);
        // A level-0 object reads back with a null parent.
        Assert.Null(factura.Padre);
        Assert.Equal("1", lineas.Nivel);
        Assert.Equal("oInvoices", lineas.Padre);
        Assert.Equal("detalle", lineas.ObjetoCorrespondiente.Nombre);
        // Borrar is never set when building the objects, so it reads back false.
        Assert.True(factura.Adicionar && factura.Actualizar && !factura.Borrar && factura.Estado);
        Assert.Equal(new[] { "CardCode cliente", "DocDate fecha" }, factura.Propiedades.Keys);
        PropiedadVO cliente = factura.Propiedades["CardCode cliente"];
        // The SAP side carries the CLR type name ("String"), while the column side keeps its
        // database type ("varchar").
        Assert.Equal("String", cliente.Tipo.Nombre);
        Assert.Equal("Propiedad", cliente.TipoPropiedad.Nombre);
        Assert.Equal("varchar", cliente.PropiedadAsociada.Tipo.Nombre);
        Assert.Equal("True", cliente.Obligatorio);
        Assert.Equal(new[] { "ItemCode articulo", "Quantity cantidad" }, lineas.Propiedades.Keys);
        SincronizacionVO iniciada = new SincronizacionVO();
        iniciada.Estado = "2";
        // ConsultarNombreEstado maps a state code to its name without needing a stored row.
        Assert.Equal("Iniciada", Controlador.ConsultarNombreEstado(iniciada));
    }

    [Fact]
    public void ConsultarSincronizacionesFiltraPorElCriterio()
    {
        SincronizacionVO sincronizacion = Almacenar();

        DataTable porFuente = Controlador.ConsultarSincronizaciones("Fuente", sincronizacion.FuenteDatos.Nombre).Tables[0];
        // Uses Contains rather than Single, because stopped synchronizations from other tests
        // share this state.
        DataTable porEstado = Controlador.ConsultarSincronizaciones("Estado", "Detenida").Tables[0];

        // Single holds because each Almacenar creates a fresh source used by only one
        // synchronization.
        Assert.Equal(sincronizacion.Nombre, porFuente.Rows.Cast<DataRow>().Single()["Nombre"]);
        Assert.Contains(porEstado.Rows.Cast<DataRow>(), r => r["Nombre"].Equals(sincronizacion.Nombre));
        // A criterion with no match gives an empty table, not a missing one.
        Assert.Empty(Controlador.ConsultarSincronizaciones("Descripcion", Datos.Unico("ninguna")).Tables[0].Rows);
    }

    [Fact]
    public void ConsultarNombreSincronizacionesDaCodigoYNombre()
    {
        SincronizacionVO sincronizacion = Almacenar();

        List<object[]> filas = Filas(Controlador.ConsultarNombreSincronizaciones(new SincronizacionVO()));

        // Column 0 is the code, compared as text, and column 1 is the name.
        Assert.Contains(filas, f => f[0].ToString() == sincronizacion.Codigo && f[1].Equals(sincronizacion.Nombre));
    }

    [Fact]
    public void ElArbolDaLosObjetosDeCadaSincronizacionPorNivel()
    {
        SincronizacionVO sincronizacion = Almacenar();
        SincronizacionVO vacia = new SincronizacionVO();
        vacia.Nombre = Datos.Unico("vacia");
        vacia.Estado = "1";
        // A synchronization with no objects can still be stored.
        Assert.Equal("0", Controlador.AlmacenarSincronizacion(vacia));

        List<object[]> filas = Filas(Controlador.ConsultarArbol());

        List<object[]> ramas = filas.Where(f => f[1].Equals(sincronizacion.Nombre)).ToList();
        // From column 2 on, each row holds the state name, object, level, parent (DBNull at level
        // 0) and table; the object rows come in level order.
        Assert.Equal(new object[] { "Detenida", "oInvoices", 0, DBNull.Value, "facturas" }, ramas[0].Skip(2));
        Assert.Equal(new object[] { "Detenida", "oInvoices.Lines", 1, "oInvoices", "detalle" }, ramas[1].Skip(2));
        Assert.Equal(2, ramas.Count);
        // A synchronization without objects still yields exactly one tree row.
        Assert.Single(filas, f => f[1].Equals(vacia.Nombre));
    }

    [Fact]
    public void ConfigurarApagaUnaRelacionYUnaPropiedad()
    {
        // Read back first so the VO has the keys and shape that ConsultarSincronizacion produces,
        // which the configuration works on.
        SincronizacionVO sincronizacion = Consultar(Almacenar().Nombre);
        sincronizacion.Objetos["oInvoices.Lines"].Estado = false;
        sincronizacion.Objetos["oInvoices"].Propiedades["DocDate fecha"].Estado = false;

        Controlador.ConfigurarSincronizacion(sincronizacion);

        SincronizacionVO configurada = Consultar(sincronizacion.Nombre);
        Assert.False(configurada.Objetos["oInvoices.Lines"].Estado);
        Assert.True(configurada.Objetos["oInvoices"].Estado);
        Assert.False(configurada.Objetos["oInvoices"].Propiedades["DocDate fecha"].Estado);
        // Only the relation and property that were turned off change; their siblings stay on.
        Assert.True(configurada.Objetos["oInvoices"].Propiedades["CardCode cliente"].Estado);
    }

    [Fact]
    public void SoloUnaSincronizacionPuedeEstarIniciada()
    {
        SincronizacionVO primera = Almacenar();
        SincronizacionVO segunda = Almacenar();
        try
        {
            // CambiarEstado returns the resulting state: "2" when started, "1" when another is
            // already started.
            Assert.Equal("2", CambiarEstado(primera, "2"));
            Assert.Equal("1", CambiarEstado(segunda, "2"));
            Assert.Equal("Iniciada", Consultar(primera.Nombre).Estado);
            Assert.Equal("Detenida", Consultar(segunda.Nombre).Estado);
        }
        finally
        {
            // Stopping in finally lets later tests start their own synchronization.
            CambiarEstado(primera, "1");
        }
    }

    [Fact]
    public void UnEventoDeSapCargaLaSincronizacionIniciadaParaSuObjeto()
    {
        SincronizacionVO almacenada = Almacenar();
        Assert.Equal("2", CambiarEstado(almacenada, "2"));
        try
        {
            ObjetoVO evento = new ObjetoVO();
            evento.Nombre = "oInvoices";
            ObjetoVO otro = new ObjetoVO();
            otro.Nombre = "oItems";

            // The Update operation leaves only Actualizar set of the three operation flags, as the
            // assertion below requires.
            SincronizacionVO sincronizacion = Controlador.CargarObjetosSincronizacionIniciada(evento, "Update", Sentido);

            Assert.Equal(almacenada.Codigo, sincronizacion.Codigo);
            // The source is loaded with both of its tables.
            Assert.Equal(2, sincronizacion.FuenteDatos.Objetos.Count);
            Assert.All(sincronizacion.Objetos.Values, o => Assert.True(o.Actualizar && !o.Adicionar && !o.Borrar));
            Assert.Equal(typeof(SAPbobsCOM.Documents).AssemblyQualifiedName, sincronizacion.Objetos["oInvoices"].NombreCompleto);
            Assert.Equal(typeof(SAPbobsCOM.Document_Lines).AssemblyQualifiedName, sincronizacion.Objetos["oInvoices.Lines"].NombreCompleto);
            // An object that no started synchronization covers gives a VO with empty Objetos
            // rather than null.
            Assert.Empty(Controlador.CargarObjetosSincronizacionIniciada(otro, "Update", Sentido).Objetos);
            // Returns the name of the table mapped to oInvoices in the started synchronization.
            Assert.Equal("facturas", Controlador.ObtenerObjetoCorrespondiente("oInvoices", "Add"));
        }
        finally
        {
            CambiarEstado(almacenada, "1");
        }
    }

    [Fact]
    public void UnLogFallidoSeConsultaYSeReSincroniza()
    {
        SincronizacionVO sincronizacion = Almacenar();
        Assert.Equal("2", CambiarEstado(sincronizacion, "2"));
        try
        {
            LogVO log = new LogVO();
            log.Objeto = "oInvoices";
            log.Resultado = false;
            // A unique comment lets the date-filtered query be matched to exactly one row.
            log.Comentario = Datos.Unico("fallo");
            log.Sincronizacion = sincronizacion.Codigo;
            log.Operacion = "Add";
            log.Sentido = Sentido;
            // Key values are stored as text in LlaveLog, so 15 reads back as "15".
            log.Llaves.Add("DocEntry", 15);
            // AlmacenarLog fills log.Codigo, which the LlaveLog query below uses.
            Controlador.AlmacenarLog(log);
            LogVO filtro = new LogVO();
            filtro.Objeto = "oInvoices";
            // Both filter dates are today in yyyy-MM-dd, so the range covers just the current day.
            filtro.Fechainicial = DateTime.Today.ToString("yyyy-MM-dd");
            filtro.Fechafinal = filtro.Fechainicial;
            filtro.Sincronizacion = sincronizacion.Codigo;
            ObjetoVO evento = new ObjetoVO();
            evento.Nombre = "oInvoices";

            // Column 3 of a log row is the comment.
            Assert.Equal(log.Comentario, Filas(Controlador.ConsultarLog(filtro)).Single()[3]);
            Assert.Equal("15", Datos.Ejecutar("SELECT Valor FROM LlaveLog WHERE Log = @p0 AND Nombre = 'DocEntry'", log.Codigo));
            // Asking for successful entries excludes this failed one.
            filtro.Resultado = true;
            Assert.Empty(Filas(Controlador.ConsultarLog(filtro)));
            // With operation Add, the reloaded invoice object has Adicionar set.
            SincronizacionVO pendiente = Controlador.CargarObjetosReSincronizar(evento, "Add", Sentido);
            Assert.True(pendiente.Objetos["oInvoices"].Adicionar);
        }
        finally
        {
            CambiarEstado(sincronizacion, "1");
        }
    }

    [Fact]
    public void BorrarSincronizacionDiceSiHabiaUna()
    {
        SincronizacionVO sincronizacion = Almacenar();

        // Returns the number of synchronizations deleted: 1 the first time, 0 once it is gone.
        Assert.Equal(1, Controlador.BorrarSincronizacion(sincronizacion));
        Assert.Equal(0, Controlador.BorrarSincronizacion(sincronizacion));
        // A name with no synchronization gives a VO with a null Codigo, not a null VO.
        Assert.Null(Consultar(sincronizacion.Nombre).Codigo);
    }
}
