/*
 * Runs the library end to end against SAP and one data source, printing each result. It connects,
 * lists the SAP object types and the properties of oInvoices, and makes sure the data source with
 * its table is stored. It then builds a synchronization that maps three invoice properties onto
 * that table's columns, stores it and sets its state. Finally it loads the started synchronization
 * for an Add on invoices, records a log entry and disconnects. GuardarOrigen runs before the
 * mapping is built because the mapping uses the column objects from the data source as read back
 * after saving, and both helper lookups search by name alone.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.brimerel.lanbeVex.SAP.Componentes.Integracion.Modelo.VOs;
using Controlador = com.brimerel.lanbeVex.SAP.Componentes.Integracion.Modelo.Controlador.Controlador;

/// <summary>
/// Ejemplo de uso de la librería: sincroniza las facturas de SAP con una tabla de un origen de datos.
/// Se puede ejecutar varias veces sobre la misma base de datos.
/// </summary>
static class Programa
{
    private const string NombreOrigen = "ejemplo_ventas";
    private const string NombreSincronizacion = "ejemplo_facturas";
    private const string Sentido = "SAP-Origen";

    static void Main()
    {
        Console.WriteLine("ConectarCompania: " + Controlador.ConectarCompania());

        List<TipoObjetoVO> objetos = Controlador.CargarObjetos();
        Console.WriteLine("CargarObjetos: " + string.Join(", ", objetos.Select(o => o.Nombre)));
        // Single throws InvalidOperationException if the loaded types hold no entry named
        // oInvoices, or more than one.
        TipoObjetoVO factura = objetos.Single(o => o.Nombre == "oInvoices");
        List<TipoPropiedadVO> propiedades = Controlador.ConsultarPropiedades(factura);
        Console.WriteLine("ConsultarPropiedades(oInvoices): " + string.Join(", ", propiedades.Select(p => p.Nombre + " " + p.Tipo.Nombre)));

        OrigenDatosVO origen = GuardarOrigen();
        // The stored data source must hold exactly one object, or Single throws; after a first run
        // that is the facturas table built in GuardarOrigen.
        ObjetoVO tabla = origen.Objetos.Values.Single();
        Console.WriteLine("Tabla " + tabla.Nombre + ": " + string.Join(", ", tabla.Propiedades.Values.Select(p => p.Nombre + " " + p.Tipo.Nombre)));

        SincronizacionVO sincronizacion = new SincronizacionVO();
        // The code comes from the synchronization already stored under NombreSincronizacion, so
        // the object sent to AlmacenarSincronizacion carries that stored code.
        sincronizacion.Codigo = ConsultarSincronizacion().Codigo;
        sincronizacion.Nombre = NombreSincronizacion;
        sincronizacion.Descripcion = "Facturas de SAP a la tabla de facturas";
        sincronizacion.Sentido = Sentido;
        sincronizacion.Estado = "1";
        sincronizacion.FuenteDatos = origen;
        ObjetoVO objeto = new ObjetoVO();
        objeto.Nombre = factura.Nombre;
        objeto.TipoObjeto.Nombre = factura.TipoObjeto;
        objeto.Nivel = "0";
        objeto.ObjetoCorrespondiente = tabla;
        objeto.Adicionar = true;
        objeto.Actualizar = true;
        objeto.Estado = true;
        // Each pair is an invoice property name and the table column it maps to, for example
        // DocTotal to total; both sides are found with Single, so a name missing on either side
        // throws.
        foreach (string[] par in new[] { new[] { "CardCode", "cliente" }, new[] { "DocDate", "fecha" }, new[] { "DocTotal", "total" } })
        {
            TipoPropiedadVO tipoPropiedad = propiedades.Single(p => p.Nombre == par[0]);
            PropiedadVO propiedad = new PropiedadVO();
            propiedad.Nombre = tipoPropiedad.Nombre;
            propiedad.Tipo.Nombre = tipoPropiedad.Tipo.Nombre;
            propiedad.TipoPropiedad.Nombre = tipoPropiedad.TipoPropiedad;
            propiedad.Estado = true;
            // Links to the column object of the data source as read back by GuardarOrigen, not to
            // a column built here.
            propiedad.PropiedadAsociada = tabla.Propiedades.Values.Single(c => c.Nombre == par[1]);
            objeto.Propiedades.Add(propiedad.Nombre, propiedad);
        }
        sincronizacion.Objetos.Add(objeto.Nombre, objeto);
        Console.WriteLine("AlmacenarSincronizacion: " + Controlador.AlmacenarSincronizacion(sincronizacion) + " (0 = almacenada)");

        // The state is changed on the synchronization just stored, and the printed note reads 2 as
        // started; the following line reads it back by name to show the state that was kept.
        sincronizacion.Estado = "2";
        Console.WriteLine("ActualizarEstadoSincronizacion: " + Controlador.ActualizarEstadoSincronizacion(sincronizacion) + " (2 = iniciada)");
        Console.WriteLine("ConsultarSincronizacion: estado " + ConsultarSincronizacion().Estado);

        // Only the name is set; with the operation Add and the same direction string used when
        // storing, it selects the started synchronization whose objects are loaded.
        ObjetoVO evento = new ObjetoVO();
        evento.Nombre = factura.Nombre;
        SincronizacionVO iniciada = Controlador.CargarObjetosSincronizacionIniciada(evento, "Add", Sentido);
        foreach (ObjetoVO cargado in iniciada.Objetos.Values)
        {
            Console.WriteLine("CargarObjetosSincronizacionIniciada: " + cargado.Nombre + " -> " + cargado.ObjetoCorrespondiente.Nombre
                + ", adicionar " + cargado.Adicionar + ", " + cargado.NombreCompleto);
        }

        LogVO log = new LogVO();
        log.Objeto = factura.Nombre;
        log.Resultado = true;
        log.Comentario = "Factura adicionada en " + tabla.Nombre;
        // The log points at the code of the synchronization loaded for the event, and its key map
        // records DocEntry with the value 1.
        log.Sincronizacion = iniciada.Codigo;
        log.Operacion = "Add";
        log.Sentido = Sentido;
        log.Llaves.Add("DocEntry", 1);
        Controlador.AlmacenarLog(log);
        // Codigo is read only after AlmacenarLog has run on the log.
        Console.WriteLine("AlmacenarLog: entrada " + log.Codigo);

        Console.WriteLine("DesconectarCompania: conectada " + Controlador.DesconectarCompania());
    }

    /// <summary>Crea el origen de datos con su tabla, o lo actualiza si ya existe.</summary>
    private static OrigenDatosVO GuardarOrigen()
    {
        // The lookup by name decides between creating the data source with its table and updating
        // the one already stored.
        OrigenDatosVO guardado = BuscarOrigen();
        OrigenDatosVO origen = new OrigenDatosVO();
        origen.Nombre = NombreOrigen;
        origen.Descripcion = "Ventas de la tienda";
        origen.CadenaConexion = "DSN=ventas;UID=vendedor;PWD=secreta;";
        if (guardado == null)
        {
            ObjetoVO tabla = new ObjetoVO();
            tabla.Nombre = "facturas";
            foreach (string[] columna in new[] { new[] { "cliente", "varchar" }, new[] { "fecha", "date" }, new[] { "total", "decimal" } })
            {
                PropiedadVO propiedad = new PropiedadVO();
                propiedad.Nombre = columna[0];
                propiedad.Tipo.Nombre = columna[1];
                // All three columns get length 15, the date and decimal ones included.
                propiedad.Longitud = 15;
                tabla.Propiedades.Add(propiedad.Nombre, propiedad);
            }
            origen.Objetos.Add(tabla.Nombre, tabla);
            Console.WriteLine("CrearOrigenDatos: " + Controlador.CrearOrigenDatos(origen));
        }
        else
        {
            // El repositorio los da por código; la librería los actualiza por nombre.
            origen.Codigo = guardado.Codigo;
            foreach (ObjetoVO tabla in guardado.Objetos.Values)
            {
                // Rekeys the stored columns by their names; ToDictionary throws ArgumentException
                // if two columns share a name.
                tabla.Propiedades = tabla.Propiedades.Values.ToDictionary(p => p.Nombre);
                origen.Objetos.Add(tabla.Nombre, tabla);
            }
            Console.WriteLine("ActualizarOrigenDatos: " + Controlador.ActualizarOrigenDatos(origen));
        }
        // Reads the data source back by name, so the caller gets the stored version, with its
        // codes, rather than the object that was sent.
        return BuscarOrigen();
    }

    private static OrigenDatosVO BuscarOrigen()
    {
        OrigenDatosVO origen = new OrigenDatosVO();
        origen.Nombre = NombreOrigen;
        // Only Nombre is filled in, so the search is by name alone; ConsultarSincronizacion below
        // searches the same way.
        return Controlador.BuscarOrigenDatos(origen);
    }

    private static SincronizacionVO ConsultarSincronizacion()
    {
        SincronizacionVO sincronizacion = new SincronizacionVO();
        sincronizacion.Nombre = NombreSincronizacion;
        return Controlador.ConsultarSincronizacion(sincronizacion);
    }
}
