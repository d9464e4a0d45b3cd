/*
 * Covers data sources stored in the repository and ODBC sources registered for the current user.
 * The tests create, find, update and list sources, build the relational DataSet, and read user,
 * password and connection string from either place. CrearOrigen stores a source under a unique
 * name with two tables: clientes with two columns and pedidos with one. The tests read it back
 * through Datos.Buscar or the controller, and registry entries from Datos.RegistrarOdbc separate
 * registry-only sources from those stored in both places.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using com.brimerel.lanbeVex.SAP.Componentes.Integracion.Modelo.VOs;
using Xunit;
using Controlador = com.brimerel.lanbeVex.SAP.Componentes.Integracion.Modelo.Controlador.Controlador;

public class OrigenDatosTests
{
    /// <summary>
    /// The column types int and varchar must resolve to stored types, because found columns are
    /// expected to carry a non-empty type Codigo.
    /// </summary>
    private static string CrearOrigen(string cadenaConexion)
    {
        string nombre = Datos.Unico("origen");
        Assert.True(Controlador.CrearOrigenDatos(Datos.Origen(nombre, cadenaConexion,
            Datos.Tabla("clientes", Datos.Columna("id", "int", 10), Datos.Columna("nombre", "varchar", 50)),
            Datos.Tabla("pedidos", Datos.Columna("numero", "int", 10)))));
        return nombre;
    }

    [Fact]
    public void BuscarTipoDaElCodigoYLaExpresionDeUnTipoConocido()
    {
        string nombre = Datos.Unico("fecha");
        // A type inserted straight into the Tipo table is found by name, with its code and regular
        // expression; the second argument of BuscarTipo is passed as null.
        Datos.Ejecutar("INSERT INTO Tipo (Nombre, ExpresionRegular) VALUES (@p0, @p1)", nombre, @"^\d{4}-\d{2}-\d{2}$");
        TipoVO tipo = new TipoVO();
        tipo.Nombre = nombre;

        TipoVO encontrado = Controlador.BuscarTipo(tipo, null);

        Assert.NotEqual("", encontrado.Codigo);
        Assert.Equal(@"^\d{4}-\d{2}-\d{2}$", encontrado.ExpresionRegular);
        TipoVO desconocido = new TipoVO();
        desconocido.Nombre = Datos.Unico("ninguno");
        // An unknown type gives null, unlike ObtenerValorAsociado, which gives an empty VO.
        Assert.Null(Controlador.BuscarTipo(desconocido, null));
    }

    [Fact]
    public void UnOrigenCreadoSeEncuentraConSusObjetosYPropiedades()
    {
        string nombre = CrearOrigen("DSN=ventas;UID=u;PWD=p;");

        OrigenDatosVO origen = Datos.Buscar(nombre);

        Assert.NotEqual("", origen.Codigo);
        Assert.Equal("DSN=ventas;UID=u;PWD=p;", origen.CadenaConexion);
        // Objects come back in the order they were created.
        Assert.Equal(new[] { "clientes", "pedidos" }, origen.Objetos.Values.Select(o => o.Nombre));
        // A found source keys its objects by Codigo, not by name as the builders do.
        Assert.All(origen.Objetos, par => Assert.Equal(par.Key, par.Value.Codigo));
        Assert.All(origen.Objetos.Values, o => Assert.Equal("Tabla", o.TipoObjeto.TipoObjeto));
        // First() depends on dictionary enumeration order, which follows insertion order while
        // nothing has been removed.
        List<PropiedadVO> columnas = origen.Objetos.Values.First().Propiedades.Values.ToList();
        Assert.Equal(new[] { "id", "nombre" }, columnas.Select(p => p.Nombre));
        Assert.Equal(new[] { "int", "varchar" }, columnas.Select(p => p.Tipo.Nombre));
        Assert.Equal(new[] { 10, 50 }, columnas.Select(p => p.Longitud));
        Assert.All(columnas, p => Assert.NotEqual("", p.Tipo.Codigo));
        // A stored column reads back with property type "Columna", and its table with object type
        // "Tabla".
        Assert.All(columnas, p => Assert.Equal("Columna", p.TipoPropiedad.TipoPropiedad));
        Assert.Null(Datos.Buscar(Datos.Unico("ninguno")));
    }

    [Fact]
    public void ActualizarCambiaLaDescripcionYLosObjetosYPropiedades()
    {
        string nombre = CrearOrigen("DSN=ventas;");
        OrigenDatosVO encontrado = Datos.Buscar(nombre);
        // Keyed by name, as ObtenerObjetosOrigenDatos gives them to the caller.
        ObjetoVO clientes = encontrado.Objetos.Values.Single(o => o.Nombre == "clientes");
        // clientes keeps the codes read from the repository while losing "nombre". The dictionary
        // is rebuilt keyed by name, so the update receives only id.
        clientes.Propiedades = clientes.Propiedades.Values.Where(p => p.Nombre != "nombre").ToDictionary(p => p.Nombre);
        clientes.Propiedades.Add("correo", Datos.Columna("correo", "varchar", 80));
        // pedidos is left out and facturas has no code yet. The expected result treats a missing
        // object as removed and a code-less one as new.
        OrigenDatosVO cambios = Datos.Origen(nombre, encontrado.CadenaConexion, clientes, Datos.Tabla("facturas", Datos.Columna("total", "decimal", 12)));
        // The stored Codigo tells the update which row to change; Nombre stays the same.
        cambios.Codigo = encontrado.Codigo;
        cambios.Descripcion = "Nueva descripción";

        Assert.True(Controlador.ActualizarOrigenDatos(cambios));

        OrigenDatosVO origen = Datos.Buscar(nombre);
        Assert.Equal("Nueva descripción", origen.Descripcion);
        // Before the update: clientes{id, nombre}, pedidos{numero}. After it: clientes{id,
        // correo}, facturas{total}.
        Assert.Equal(new[] { "clientes", "facturas" }, origen.Objetos.Values.Select(o => o.Nombre));
        Assert.Equal(new[] { "id", "correo" }, origen.Objetos.Values.First().Propiedades.Values.Select(p => p.Nombre));
        Assert.Equal("total", origen.Objetos.Values.Last().Propiedades.Values.Single().Nombre);
    }

    [Fact]
    public void ConsultarOrigenDatosRelacionaLasCincoTablas()
    {
        string nombre = CrearOrigen("DSN=ventas;");

        // An empty VO returns every source, so the test then finds its own by name.
        DataSet datos = Controlador.ConsultarOrigenDatos(new OrigenDatosVO());

        // Relations 0 to 2 chain sources to source-object links to objects to properties, and
        // relation 3 makes Tipos the parent of Propiedades.
        Assert.Equal(new[] { "Orígenes de Datos", "Orígenes de Objetos", "Objetos", "Propiedades", "Tipos" },
            datos.Tables.Cast<DataTable>().Select(t => t.TableName));
        Assert.Equal(4, datos.Relations.Count);
        DataRow origen = datos.Tables[0].Select("Nombre = '" + nombre + "'").Single();
        // Each source has exactly one link row in "Orígenes de Objetos", and that row is the
        // parent of all its objects.
        DataRow origenObjetos = origen.GetChildRows(datos.Relations[0]).Single();
        DataRow[] objetos = origenObjetos.GetChildRows(datos.Relations[1]);
        Assert.Equal(new[] { "clientes", "pedidos" }, objetos.Select(o => o["Nombre"]));
        DataRow[] columnas = objetos[0].GetChildRows(datos.Relations[2]);
        Assert.Equal("int", columnas[0].GetParentRow(datos.Relations[3])["Nombre"]);
    }

    [Fact]
    public void ConsultarOrigenesDaLosDelRegistroYLosDelRepositorioUnaVez()
    {
        string delRegistro = Datos.Unico("registro");
        string deAmbos = Datos.Unico("ambos");
        // The delRegistro source exists only in the registry. The deAmbos source is in both the
        // registry and the repository, and delRepositorio is only stored.
        Datos.RegistrarOdbc(delRegistro, "lector", "MariaDB ODBC 3.1 Driver");
        Datos.RegistrarOdbc(deAmbos, "lector", "MariaDB ODBC 3.1 Driver");
        Assert.True(Controlador.CrearOrigenDatos(Datos.Origen(deAmbos, "DSN=" + deAmbos + ";")));
        string delRepositorio = CrearOrigen("DSN=ventas;");

        List<string> origenes = Controlador.ConsultarOrigenes(new OrigenDatosVO());

        // Assert.Single with a value counts occurrences, so a source present in both places must
        // be listed once.
        Assert.Single(origenes, delRegistro);
        Assert.Single(origenes, deAmbos);
        Assert.Single(origenes, delRepositorio);
        // The "ODBC Data Sources" subkey sits beside the source keys and must not be reported,
        // whatever its letter case.
        Assert.DoesNotContain(origenes, o => o.ToLowerInvariant() == "odbc data sources");
    }

    [Fact]
    public void ElUsuarioYLaContrasenaSalenDeLaCadenaOLaFuenteRegistrada()
    {
        OrigenDatosVO guardado = new OrigenDatosVO();
        guardado.Nombre = CrearOrigen("DSN=ventas;UID=vendedor;PWD=secreta;");
        OrigenDatosVO registrado = new OrigenDatosVO();
        registrado.Nombre = Datos.Unico("registro");
        Datos.RegistrarOdbc(registrado.Nombre, "lector", "MariaDB ODBC 3.1 Driver");

        // For a stored source, user and password come from the UID and PWD values of its
        // connection string.
        Assert.Equal("vendedor", Controlador.ObtenerUsuarioOrigenDatos(guardado));
        Assert.Equal("secreta", Controlador.ObtenerContraseñaOrigenDatos(guardado));
        // A registry-only source takes its user from LastUser; the registry holds no password, so
        // the result is empty.
        Assert.Equal("lector", Controlador.ObtenerUsuarioOrigenDatos(registrado));
        Assert.Equal("", Controlador.ObtenerContraseñaOrigenDatos(registrado));

        OrigenDatosVO conMasAjustes = new OrigenDatosVO();
        conMasAjustes.Nombre = CrearOrigen("DSN=ventas;UID=vendedor;PWD=secreta;Port=3306;");
        OrigenDatosVO sinCredenciales = new OrigenDatosVO();
        sinCredenciales.Nombre = CrearOrigen("DSN=ventas;");
        Assert.Equal("vendedor", Controlador.ObtenerUsuarioOrigenDatos(conMasAjustes));
        // The expected password excludes the Port setting that follows it in the string.
        Assert.Equal("secreta", Controlador.ObtenerContraseñaOrigenDatos(conMasAjustes));
        Assert.Equal("", Controlador.ObtenerUsuarioOrigenDatos(sinCredenciales));
        // A string without UID or PWD gives empty strings rather than null.
        Assert.Equal("", Controlador.ObtenerContraseñaOrigenDatos(sinCredenciales));
    }

    [Fact]
    public void LaCadenaDeConexionDeUnaFuenteSoloRegistradaSeArmaDelRegistro()
    {
        OrigenDatosVO guardado = new OrigenDatosVO();
        guardado.Nombre = CrearOrigen("DSN=ventas;UID=u;PWD=p;");
        OrigenDatosVO registrado = new OrigenDatosVO();
        registrado.Nombre = Datos.Unico("registro");
        Datos.RegistrarOdbc(registrado.Nombre, "lector", "MariaDB ODBC 3.1 Driver");

        // ObtenerCadenaConexion writes CadenaConexion into the VO it is given and returns true for
        // both kinds of source.
        Assert.True(Controlador.ObtenerCadenaConexion(guardado));
        Assert.True(Controlador.ObtenerCadenaConexion(registrado));

        Assert.Equal("DSN=ventas;UID=u;PWD=p;", guardado.CadenaConexion);
        // A registry-only string is built from the driver listed under "ODBC Data Sources" plus
        // the Server and Database values. LastUser does not go into it.
        Assert.Equal("Driver={MariaDB ODBC 3.1 Driver};Server=localhost;Database=integracion;", registrado.CadenaConexion);
    }
}
