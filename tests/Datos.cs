/*
 * Helpers that create unique names, run one parameterised statement against the "Integracion"
 * connection string, and write ODBC sources for the current user. The builders Tabla, Columna and
 * Origen assemble VOs whose dictionaries are keyed by name in argument order. Buscar looks a
 * source up through the controller by name only.
 */
using System;
using System.Configuration;
using com.brimerel.lanbeVex.SAP.Componentes.Integracion.Modelo.VOs;
using Microsoft.Win32;
using MySqlConnector;

/// <summary>Data that the tests make: rows in the repository, ODBC entries in the registry, and VOs.</summary>
static class Datos
{
    public static string Unico(string prefijo)
    {
        // A prefix plus eight hex characters of a GUID, for example "bodega" gives something like
        // "bodega_3f9a1c2e". The N format has no hyphens, so the name is also safe inside
        // DataTable.Select filters.
        return prefijo + "_" + Guid.NewGuid().ToString("N").Substring(0, 8);
    }

    public static object Ejecutar(string sql, params object[] valores)
    {
        using (MySqlConnection conexion = new MySqlConnection(ConfigurationManager.ConnectionStrings["Integracion"].ConnectionString))
        using (MySqlCommand comando = new MySqlCommand(sql, conexion))
        {
            conexion.Open();
            // Values bind by position as @p0, @p1 and so on. A value that appears twice in the
            // SQL, as @p0 does in the correspondence insert, needs only one argument.
            for (int i = 0; i < valores.Length; i++)
            {
                comando.Parameters.AddWithValue("@p" + i, valores[i]);
            }
            // Returns the first column of the first row; for an INSERT there is no row and the
            // callers ignore the result.
            return comando.ExecuteScalar();
        }
    }

    /// <summary>Registers an ODBC source for the current user, as the ODBC administrator does.</summary>
    public static void RegistrarOdbc(string nombre, string usuario, string driver)
    {
        // CreateSubKey opens a key that already exists, so registering the same name again
        // overwrites its values.
        using (RegistryKey ini = Registry.CurrentUser.CreateSubKey(@"Software\ODBC\ODBC.INI"))
        {
            using (RegistryKey fuentes = ini.CreateSubKey("ODBC Data Sources"))
            {
                // The "ODBC Data Sources" list maps each source name to its driver name. That list
                // is itself a subkey of ODBC.INI, beside the per-source keys.
                fuentes.SetValue(nombre, driver);
            }
            using (RegistryKey fuente = ini.CreateSubKey(nombre))
            {
                // LastUser is what the controller reports as the user of a registry-only source.
                // Server and Database go into the connection string it builds.
                fuente.SetValue("LastUser", usuario);
                fuente.SetValue("Server", "localhost");
                fuente.SetValue("Database", "integracion");
            }
        }
    }

    public static ObjetoVO Tabla(string nombre, params PropiedadVO[] columnas)
    {
        ObjetoVO tabla = new ObjetoVO();
        tabla.Nombre = nombre;
        tabla.Descripcion = "Tabla " + nombre;
        foreach (PropiedadVO columna in columnas)
        {
            // Dictionary.Add throws on a repeated column name, and insertion order is the order
            // the tests expect back.
            tabla.Propiedades.Add(columna.Nombre, columna);
        }
        return tabla;
    }

    public static PropiedadVO Columna(string nombre, string tipo, int longitud)
    {
        PropiedadVO columna = new PropiedadVO();
        columna.Nombre = nombre;
        // Relies on a new PropiedadVO already holding a Tipo object to write into.
        columna.Tipo.Nombre = tipo;
        columna.Longitud = longitud;
        return columna;
    }

    public static OrigenDatosVO Origen(string nombre, string cadenaConexion, params ObjetoVO[] tablas)
    {
        OrigenDatosVO origen = new OrigenDatosVO();
        origen.Nombre = nombre;
        origen.Descripcion = "Origen " + nombre;
        origen.CadenaConexion = cadenaConexion;
        foreach (ObjetoVO tabla in tablas)
        {
            origen.Objetos.Add(tabla.Nombre, tabla);
        }
        return origen;
    }

    public static OrigenDatosVO Buscar(string nombre)
    {
        OrigenDatosVO origen = new OrigenDatosVO();
        origen.Nombre = nombre;
        // Returns null when no stored source has that name.
        return com.brimerel.lanbeVex.SAP.Componentes.Integracion.Modelo.Controlador.Controlador.BuscarOrigenDatos(origen);
    }
}
