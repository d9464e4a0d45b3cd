/*
 * Stores objects and their properties in a database through stored procedures, and loads the set
 * of related objects for a synchronization, mapping each one to a type found by reflection. The
 * create, update and state methods first resolve the object's type code or run the object
 * procedure inside the caller's transaction, then pass each property to PropiedadDAO with the same
 * transaction. The two Cargar methods share one pipeline: an existence count, the started
 * synchronization row, its data source, its related objects, pruning to the event object and its
 * descendants, setting the operation flags, and computing full type names. Most methods reassign
 * the shared static BaseDeDatos from DatabaseFactory before use. CalcularNombreCompletoObjeto
 * reads it without setting it, so a method that did set it must have run first.
 */
using System;
using System.Collections.Generic;
using com.brimerel.lanbeVex.SAP.Componentes.Integracion.Modelo.VOs;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Data;
using System.Configuration;
using System.Reflection;

namespace com.brimerel.lanbeVex.SAP.Componentes.Integracion.Modelo.DAOs
{
    /// <summary>
    /// All members are static, and the only state kept between calls is the database handle below.
    /// </summary>
    class ObjetoDAO
    {
        #region Propiedades
        /// <summary>
        /// One handle is shared by every caller and thread. Most public methods overwrite it with
        /// DatabaseFactory.CreateDatabase(), which returns the default database named in
        /// configuration.
        /// </summary>
        private static Database basededatos;

        private static Database BaseDeDatos
        {
            get { return basededatos; }
            set { basededatos = value; }
        }
        #endregion

        #region Metodos

        #region CrearObjeto
        /// <summary>
        /// Inserts an object under the given origin code and then inserts each of its properties
        /// under the new object code, all in unaTransaccion. It returns whether the object insert
        /// reported at least one affected row.
        /// </summary>
        public static Boolean CrearObjeto(ObjetoVO unObjeto, String unCodigoOrigen, System.Data.Common.DbTransaction unaTransaccion)
        {
            try
            {
                //ejecuto el procedimiento almacenado.
                BaseDeDatos = DatabaseFactory.CreateDatabase();
                // Translates the object's TipoObjeto.TipoObjeto string into the type code stored
                // in the database. The scalar is passed on as it is, so a type with no match
                // reaches the insert as null.
                object codigoTipoObjeto = BaseDeDatos.ExecuteScalar(unaTransaccion,"pau_Obtener_Codigo_Tipo_Objeto", unObjeto.TipoObjeto.TipoObjeto);
                String unCodigo = "";
                System.Data.Common.DbCommand cmd = BaseDeDatos.GetStoredProcCommand("pau_Crear_Objeto");
                BaseDeDatos.AddInParameter(cmd, "@NOMBRE", DbType.String, unObjeto.Nombre);
                BaseDeDatos.AddInParameter(cmd, "@DESCRIPCION", DbType.String, unObjeto.Descripcion);
                BaseDeDatos.AddInParameter(cmd, "@CODIGORIGEN", DbType.String, unCodigoOrigen);
                BaseDeDatos.AddInParameter(cmd, "@CODIGOTIPOBJETO", DbType.String, codigoTipoObjeto);
                // An empty parent code creates the object with no parent. CrearActualizarObjeto is
                // the path that links an object to a parent.
                BaseDeDatos.AddInParameter(cmd, "@CODIGOBJETOPADRE", DbType.String, "");
                // The procedure returns the new object code here, sized for up to 8 characters.
                BaseDeDatos.AddOutParameter(cmd, "@CODIGO", DbType.String, 8);
                int filasAfectadas = BaseDeDatos.ExecuteNonQuery(cmd, unaTransaccion);
                // The code must be read before the property loop, because every property row is
                // created under it.
                unCodigo = BaseDeDatos.GetParameterValue(cmd, "@CODIGO").ToString();
                foreach (PropiedadVO propiedad in unObjeto.Propiedades.Values)
                {
                    // This overwrites the type on the caller's own property objects with Columna
                    // before each one is inserted.
                    propiedad.TipoPropiedad.TipoPropiedad = TipoPropiedadVO.TiposObjetos.Columna.ToString();
                    PropiedadDAO.CrearPropiedad(propiedad, unCodigo, unaTransaccion);
                }
                // The result reflects only the object insert. The properties above have already
                // been created whether it returns true or false.
                if (filasAfectadas < 1)
                {
                    return false;
                }
                return true;

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion

        #region ActualizarObjeto
        /// <summary>
        /// Updates the object row, then brings its stored properties in line with
        /// unObjeto.Propiedades. It deletes stored properties missing by name, creates ones with an
        /// empty Codigo, and updates the rest, all in unaTransaccion.
        /// </summary>
        public static Boolean ActualizarObjeto(ObjetoVO unObjeto, System.Data.Common.DbTransaction unaTransaccion)
        {
            try
            {
                //ejecuto el procedimiento almacenado.
                BaseDeDatos = DatabaseFactory.CreateDatabase();
                object codigoTipoObjeto = BaseDeDatos.ExecuteScalar(unaTransaccion,"pau_Obtener_Codigo_Tipo_Objeto", unObjeto.TipoObjeto.TipoObjeto);
                int filasAfectadas;
                // Arguments are passed positionally, so their order must match the procedure's
                // parameter order: code, name, description, type code. ToString on the type code
                // throws if the type lookup returned null.
                filasAfectadas = BaseDeDatos.ExecuteNonQuery(unaTransaccion,"pau_Actualizar_Objeto", unObjeto.Codigo, unObjeto.Nombre, unObjeto.Descripcion, codigoTipoObjeto.ToString());
                // A minimal VO carrying only Nombre and Codigo is enough for BuscarObjeto, which
                // uses only Codigo.
                ObjetoVO objeto = new ObjetoVO();
                objeto.Nombre = unObjeto.Nombre;
                objeto.Codigo = unObjeto.Codigo;
                // Reads the currently stored properties through the same transaction, so it sees
                // the object update just made.
                Dictionary<String, PropiedadVO> propiedadesActuales = BuscarObjeto(objeto, unaTransaccion);

                if (objeto != null)
                {
                    foreach (PropiedadVO propiedad in propiedadesActuales.Values)
                    {
                        // Stored properties are matched against the incoming dictionary by name. A
                        // stored property renamed on the caller's side is deleted here and then
                        // recreated below only if its Codigo is empty.
                        if (!unObjeto.Propiedades.ContainsKey(propiedad.Nombre))
                        {
                            PropiedadDAO.BorrarPropiedad(propiedad, unaTransaccion);
                        }
                    }
                }
                foreach (PropiedadVO propiedad in unObjeto.Propiedades.Values)
                {
                    // An empty Codigo marks a property not yet stored. Codigo must not be null
                    // here, or Length throws.
                    if (propiedad.Codigo.Length == 0)
                    {
                        propiedad.TipoPropiedad.TipoPropiedad = TipoPropiedadVO.TiposObjetos.Columna.ToString();
                        PropiedadDAO.CrearPropiedad(propiedad, unObjeto.Codigo, unaTransaccion);

                    }
                    else
                    {
                        PropiedadDAO.ActualizarPropiedad(propiedad, unaTransaccion);
                    }
                }
                // As in CrearObjeto, only the object row's count decides the result. Property
                // changes above stand even when this returns false.
                if (filasAfectadas < 1)
                {
                    return false;
                }
                return true;

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion

        #region BorrarObjeto
        /// <summary>
        /// Runs the delete procedure for the object code only. This method issues no property
        /// calls, and it returns false when no row was reported affected.
        /// </summary>
        public static Boolean BorrarObjeto(ObjetoVO unObjeto, System.Data.Common.DbTransaction unaTransaccion)
        {
            try
            {
                //ejecuto el procedimiento almacenado.
                BaseDeDatos = DatabaseFactory.CreateDatabase();
                int filasAfectadas;
                filasAfectadas = BaseDeDatos.ExecuteNonQuery(unaTransaccion, "pau_Borrar_Objeto", unObjeto.Codigo);
                if (filasAfectadas < 1)
                {
                    return false;
                }
                return true;

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion

        #region BuscarObjeto
        /// <summary>
        /// Returns the stored properties of the object with unObjeto.Codigo, keyed by property
        /// name, or an empty dictionary when there are none. The database handle is created before
        /// the try, so a configuration failure propagates directly.
        /// </summary>
        public static Dictionary<String,PropiedadVO> BuscarObjeto(ObjetoVO unObjeto, System.Data.Common.DbTransaction unaTransaccion)
        {
            BaseDeDatos = DatabaseFactory.CreateDatabase();
            DataSet ds;
            int i = 0;
            Dictionary<String, PropiedadVO> propiedades = new Dictionary<String, PropiedadVO>();
            PropiedadVO propiedad;

            try
            {
                ds = BaseDeDatos.ExecuteDataSet(unaTransaccion,"pau_Buscar_Propiedades", unObjeto.Codigo);

                if (ds.Tables[0].Rows.Count > 0)
                {
                    for (i = 0; i < ds.Tables[0].Rows.Count; i++)
                    {
                        propiedad = new PropiedadVO();
                        // Columns are read by position: 0 code, 1 name, 2 description, 3 length. A
                        // change in the procedure's column order silently shifts these fields.
                        propiedad.Codigo = ds.Tables[0].Rows[i].ItemArray.GetValue(0).ToString();
                        propiedad.Nombre = ds.Tables[0].Rows[i].ItemArray.GetValue(1).ToString();
                        propiedad.Descripcion = ds.Tables[0].Rows[i].ItemArray.GetValue(2).ToString();
                        // Length goes through a string. A null length becomes an empty string, and
                        // Convert.ToInt32 then throws FormatException.
                        propiedad.Longitud = Convert.ToInt32(ds.Tables[0].Rows[i].ItemArray.GetValue(3).ToString());
                        // Dictionary.Add throws ArgumentException if two rows share a name, so
                        // property names must be unique per object.
                        propiedades.Add(propiedad.Nombre, propiedad);

                    }
                }
                return propiedades;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion
        #region CrearActualizarObjeto
        /// <summary>
        /// Creates or updates an object through a single procedure, linking it to unCodigoPadre and
        /// its Nivel, then does the same for each property. It writes the resulting codes back into
        /// unObjeto and returns that same instance.
        /// </summary>
        public static ObjetoVO CrearActualizarObjeto(ObjetoVO unObjeto, System.Data.Common.DbTransaction unaTransaccion, String unCodigoPadre)
        {
            try
            {
                //ejecuto el procedimiento almacenado.
                BaseDeDatos = DatabaseFactory.CreateDatabase();
                // Unlike the other methods, this looks up the type code by TipoObjeto.Nombre
                // rather than TipoObjeto.TipoObjeto.
                object codigoTipoObjeto = BaseDeDatos.ExecuteScalar(unaTransaccion,"pau_Obtener_Codigo_Tipo_Objeto", unObjeto.TipoObjeto.Nombre);
                System.Data.Common.DbCommand cmd = BaseDeDatos.GetStoredProcCommand("pau_Objeto");
                BaseDeDatos.AddInParameter(cmd, "@NOMBRE", DbType.String, unObjeto.Nombre);
                BaseDeDatos.AddInParameter(cmd, "@DESCRIPCION", DbType.String, unObjeto.Descripcion);
                // The origin code is fixed at "1" here, while CrearObjeto takes it from the
                // caller.
                BaseDeDatos.AddInParameter(cmd, "@CODIGORIGEN", DbType.String, "1");
                BaseDeDatos.AddInParameter(cmd, "@CODIGOTIPOBJETO", DbType.String, codigoTipoObjeto);
                BaseDeDatos.AddInParameter(cmd, "@CODIGOBJETOPADRE", DbType.String, unCodigoPadre);
                BaseDeDatos.AddInParameter(cmd, "@NIVEL", DbType.String, unObjeto.Nivel);
                BaseDeDatos.AddOutParameter(cmd, "@CODIGO", DbType.String, 8);
                BaseDeDatos.ExecuteNonQuery(cmd, unaTransaccion);
                // The procedure's output code replaces unObjeto.Codigo, so property calls below,
                // and the caller, use the stored code.
                unObjeto.Codigo = BaseDeDatos.GetParameterValue(cmd, "@CODIGO").ToString();

                foreach (PropiedadVO propiedad in unObjeto.Propiedades.Values)
                {
                    // Only Codigo and Tipo are copied back from the returned property. Other
                    // fields on the caller's property keep their incoming values.
                    PropiedadVO propiedadCodigo = PropiedadDAO.CrearActualizarPropiedad(propiedad, unObjeto.Codigo, unaTransaccion);
                    propiedad.Codigo = propiedadCodigo.Codigo;
                    propiedad.Tipo = propiedadCodigo.Tipo;
                }
 
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return unObjeto;
        }
        #endregion

        #region ActualizarEstadoRelacionObjetos
        /// <summary>
        /// Sets the state of the relation identified by CodigoRelacion, then applies the state for
        /// each property under that same relation code, in unaTransaccion.
        /// </summary>
        public static void ActualizarEstadoRelacionObjetos(ObjetoVO unObjeto, System.Data.Common.DbTransaction unaTransaccion)
        {
            try
            {
                //ejecuto el procedimiento almacenado.
                BaseDeDatos = DatabaseFactory.CreateDatabase();
                System.Data.Common.DbCommand cmd = BaseDeDatos.GetStoredProcCommand("pau_Actualizar_Relacion_Objeto");
                BaseDeDatos.AddInParameter(cmd, "@CODIGO", DbType.String, unObjeto.CodigoRelacion);
                BaseDeDatos.AddInParameter(cmd, "@ESTADO", DbType.String, unObjeto.Estado);
                BaseDeDatos.ExecuteNonQuery(cmd, unaTransaccion);
                foreach (PropiedadVO propiedad in unObjeto.Propiedades.Values)
                {
                    PropiedadDAO.ActualizarEstadoRelacionPropiedades(propiedad, unObjeto.CodigoRelacion, unaTransaccion);
                }
 
            }
            catch (Exception ex)
            {
                throw;
            }
        }
        #endregion

        #region CargarObjetosSincronizacionIniciada
        /// <summary>
        /// Metodo para cargar los objetos estado activos
        /// </summary>
        /// <param name="unObjeto"></param>
        /// <param name="unaOperacion"></param>
        /// <returns></returns>
        public static SincronizacionVO CargarObjetosSincronizacionIniciada(ObjetoVO unObjeto, string unaOperacion,string miSentido)
        {
            
            // If no active synchronization exists for this object, operation and direction, it
            // returns an empty SincronizacionVO. Otherwise it returns the started synchronization,
            // keeping only the event object and its descendants, each flagged for the operation
            // and given a full type name.
            System.Data.Common.DbCommand cmd;
            SincronizacionVO unaSincronizacion;
           
            try
            {
                unaSincronizacion = new SincronizacionVO();
                BaseDeDatos = DatabaseFactory.CreateDatabase();

                if (ValidarExistenciaObjeto(unObjeto, unaOperacion,miSentido) > 0)
                {
                    cmd = BaseDeDatos.GetStoredProcCommand("pau_Consultar_Sincronizacion_Iniciada");
                    // This reader runs without the transaction and reads only the first row.
                    // Column 2 is skipped, and state comes from column 6.
                    IDataReader dr = BaseDeDatos.ExecuteReader(cmd);

                    if (dr.Read())
                    {
                        unaSincronizacion.Codigo = dr.GetValue(0).ToString();
                        unaSincronizacion.Descripcion = dr.GetValue(1).ToString();
                        unaSincronizacion.Estado = dr.GetValue(6).ToString();
                        unaSincronizacion.Sentido = dr.GetValue(3).ToString();
                        unaSincronizacion.FuenteDatos.Codigo = dr.GetValue(4).ToString();
                        unaSincronizacion.FuenteDatos.Nombre = dr.GetValue(5).ToString();
                    }
                    // Each reader is closed before the next command runs on the shared database
                    // handle.
                    dr.Close();
                    //consulta la fuente datos
                    unaSincronizacion.FuenteDatos = OrigenDatosDAO.BuscarOrigenDatos(unaSincronizacion.FuenteDatos);
                    //consulta las Relaciones existentes
                    cmd = BaseDeDatos.GetStoredProcCommand("pau_Consultar_Relacion_Objeto");
                    BaseDeDatos.AddInParameter(cmd, "@SINCRONIZACION", DbType.String, unaSincronizacion.Codigo);

                    dr = BaseDeDatos.ExecuteReader(cmd);
                    unaSincronizacion = SincronizacionDAO.ConsultarObjetosEstadoActivo(dr, unaSincronizacion);
                    dr.Close();
                    //consulta los objetos que tengan relacion con el nombre del objeto que sabe buscar en SAP
                    //Nombre. es el objeto al que se le llego el evento del SAP
                    List<String> nombreObjetosEncontrados = new List<String>();
                    // Collects the names of the event object and every object reachable from it
                    // through Padre links.
                    nombreObjetosEncontrados = ObjetosEncontrados(unaSincronizacion, unObjeto, nombreObjetosEncontrados);

                    //Esto borra el resto de objetos que no hayan sido encontrados en la consulta
                    unaSincronizacion = BorrarObjetosNoEncontrados(unaSincronizacion, nombreObjetosEncontrados);

                    //extraemo el objeto que es el punto de partida para la base de datos en forma de objeto Relacion
                    //para poder diferenciar su operacion.
                    ObjetoVO unObjetoRelacion;

                    // The lookup is by name. The flags set below change the instance held in the
                    // dictionary, which CalcularNombreCompletoObjeto then copies to children.
                    unaSincronizacion.Objetos.TryGetValue(unObjeto.Nombre, out unObjetoRelacion);

                    // The comparison is exact and case-sensitive: "Delete" sets Borrar, "Update"
                    // sets Actualizar, and any other value, including a different casing, sets
                    // Adicionar.
                    if (unaOperacion.Equals("Delete"))
                    {
                        unObjetoRelacion.Actualizar = false;
                        unObjetoRelacion.Adicionar = false;
                        unObjetoRelacion.Borrar = true;
                    }
                    else if (unaOperacion.Equals("Update"))
                    {
                        unObjetoRelacion.Actualizar = true;
                        unObjetoRelacion.Adicionar = false;
                        unObjetoRelacion.Borrar = false;
                    }
                    else
                    {
                        unObjetoRelacion.Actualizar = false;
                        unObjetoRelacion.Adicionar = true;
                        unObjetoRelacion.Borrar = false;

                    }
                    //fin proceso asignacion de operacion
                    // este metodo relaciona la interfaz asignada para el trabajo de objeto DI - comCrear asmebly
                    //calcula los assembly respectivos para involcar los DI y teste de manera dinamica
                    unaSincronizacion = CalcularNombreCompletoObjeto(unaSincronizacion);
                }
            }
            catch (Exception ex)
            {
                // The rethrown exception is a plain Exception with only the original message, so
                // callers cannot catch by the original type.
                throw new Exception(ex.Message);
            }
            return unaSincronizacion;
        }
        #endregion

        #region CalcularNombreObjeto
        /// <summary>
        /// Metodo para formar el nombre completo del objeto para que este cargue de forma dinamica la interfaz
        /// </summary>
        /// <param name="unaSincronizacion"></param>
        public static  SincronizacionVO CalcularNombreCompletoObjeto(SincronizacionVO unaSincronizacion)
        {
            // For each object typed "Objeto", fills TipoObjeto.TipoObjeto and NombreCompleto. A
            // level "0" object gets them from the database and the DI-API assembly. A child copies
            // its parent's operation flags and derives its type from the parent's. It uses
            // BaseDeDatos without a transaction.
            System.Data.Common.DbCommand cmd;
            IDataReader dr;

            foreach (ObjetoVO objeto in unaSincronizacion.Objetos.Values)
            {

                //inicio proceso que calcula los Assembly respectivos para poder invocar la interfaz
                if (objeto.TipoObjeto.Nombre.Equals("Objeto"))
                {
                    // Nivel is compared as the string "0", so it must be stored as exactly that
                    // text.
                    if (objeto.Nivel.Equals("0"))
                    {
                        cmd = BaseDeDatos.GetStoredProcCommand("pau_Buscar_Relacion");
                        BaseDeDatos.AddInParameter(cmd, "@NOMBRE", DbType.String, objeto.Nombre);
                        dr = BaseDeDatos.ExecuteReader(cmd);
                        // If several rows come back, the last row's value is the one kept.
                        while (dr.Read())
                        {
                            objeto.TipoObjeto.TipoObjeto = dr.GetValue(0).ToString();
                        }
                        dr.Close();
                        objeto.NombreCompleto = CalcularAssembly(objeto);
                    }
                    else
                    {
                        ObjetoVO objetoPadre;
                        // The parent must already have been processed, because its flags,
                        // TipoObjeto.TipoObjeto and NombreCompleto are read here. This relies on
                        // parents being enumerated before their children.
                        unaSincronizacion.Objetos.TryGetValue(objeto.Padre, out objetoPadre);
                        objeto.Actualizar = objetoPadre.Actualizar;
                        objeto.Adicionar = objetoPadre.Adicionar;
                        objeto.Borrar = objetoPadre.Borrar;

                        // The child's first name segment is replaced by the parent type's first
                        // segment. With parent type "Lib.Orders" and child name "Documents.Lines",
                        // the parts become ["Lib","Orders"] and ["Documents","Lines"]. The child's
                        // array turns into ["Lib","Lines"], giving "Lib.Lines".
                        String[] partesTipoPadre = objetoPadre.TipoObjeto.TipoObjeto.Split('.');
                        String[] partesNombre = objeto.Nombre.Split('.');
                        partesNombre[0] = partesTipoPadre[0];
                        String unTipo = String.Join(".", partesNombre);
                        objeto.TipoObjeto.TipoObjeto = unTipo;
                        objeto.NombreCompleto = CalcularAssemblyDependientes(objeto, objetoPadre);

                    }
                }
            }
            return unaSincronizacion;
        }
        #endregion

        #region CalcularAssembly
        /// <summary>
        /// metodo para obtener el assembly respectivo para invocar el DI
        /// </summary>
        /// <param name="unObjeto"></param>
        /// <returns></returns>
        public static String CalcularAssembly(ObjetoVO unObjeto)
        {
            // AssemblyName.GetAssemblyName expects a file path, so the DI-API app setting must
            // point to the assembly file. Only the first module's types are searched.
            Module[] modulos = Assembly.Load(AssemblyName.GetAssemblyName(ConfigurationManager.AppSettings["DI-API"])).GetModules();

            Module unModulo = modulos[0];

            String assemblyQualifiedName = "";

            if (modulos.Length > 0)
            {
                foreach (Type unTipo in unModulo.GetTypes())
                {
                    if (!unTipo.IsEnum)
                    {
                        // Compares the last dot segment of the object's type with each non-enum
                        // type's simple name. For "Lib.Orders" it looks for a type named "Orders".
                        // The first match wins, and no match yields an empty string.
                        if (unObjeto.TipoObjeto.TipoObjeto.Split('.')[unObjeto.TipoObjeto.TipoObjeto.Split('.').LongLength - 1].Equals(unTipo.Name))
                        {
                            assemblyQualifiedName = unTipo.AssemblyQualifiedName;
                            break;
                        }
                    }
                }
            }
            return assemblyQualifiedName;
        }
        #endregion

        #region CalcularAssemblyDependientes
        /// <summary>
        /// metodo para calcular el assembly de los objetos dependientes si son propiedades o no 
        /// </summary>
        /// <param name="unObjeto"></param>
        /// <param name="unPadre"></param>
        /// <returns></returns>
        public static String CalcularAssemblyDependientes(ObjetoVO unObjeto, ObjetoVO unPadre)
        {
            // Type.GetType needs the parent's NombreCompleto to be a resolvable assembly-qualified
            // name. An empty name from a failed parent lookup makes GetType return null.
            Type[] tiposInterfaces = Type.GetType(unPadre.NombreCompleto).GetInterfaces();
            String assemblyQualifiedName = "";
            foreach (Type unaInterface in tiposInterfaces)
            {
                System.Reflection.PropertyInfo[] unasPropiedades = unaInterface.GetProperties();
                foreach (System.Reflection.PropertyInfo unaPropiedad in unasPropiedades)
                {

                    // Looks for a property on the parent's interfaces named like the child's last
                    // type segment, so "Lib.Lines" looks for "Lines". The result is that
                    // property's type.
                    if (unaPropiedad.Name.Equals(unObjeto.TipoObjeto.TipoObjeto.Split('.')[unObjeto.TipoObjeto.TipoObjeto.Split('.').LongLength - 1]))
                    {
                        assemblyQualifiedName = unaPropiedad.PropertyType.AssemblyQualifiedName;
                        // This break leaves only the inner loop. A later interface with a
                        // same-named property overwrites the result, so the last matching
                        // interface wins.
                        break;
                    }

                }
            }
            return assemblyQualifiedName;
        }
        #endregion

        #region ValidarExistenciaObjeto
        /// <summary>
        /// Metodo para validar existencia de relacion objetos en BD
        /// </summary>
        /// <param name="unObjeto"></param>
        /// <param name="unaOperacion"></param>
        /// <returns></returns>
        public static int ValidarExistenciaObjeto(ObjetoVO unObjeto, string unaOperacion,string miSentido)
        {
            // Counts active synchronizations matching the object name, operation and direction,
            // outside any transaction. A null scalar converts to 0, which the Cargar method treats
            // as "nothing to load".
            System.Data.Common.DbCommand cmd;
            int cantidadRegistro;
            try
            {
                BaseDeDatos = DatabaseFactory.CreateDatabase();

                cmd = BaseDeDatos.GetStoredProcCommand("pau_Consultar_Existencia_Sincronizacion_Activa");
                BaseDeDatos.AddInParameter(cmd, "@OBJETO", DbType.String, unObjeto.Nombre);
                BaseDeDatos.AddInParameter(cmd, "@OPERACION", DbType.String, unaOperacion);
                BaseDeDatos.AddInParameter(cmd, "@SENTIDO", DbType.String, miSentido);

                cantidadRegistro = Convert.ToInt32(BaseDeDatos.ExecuteScalar(cmd));

            }
            catch (Exception ex)
            {
                throw;
            }
            return cantidadRegistro;
        }
        #endregion

        #region BorrarObjetosNoEncontrados
        /// <summary>
        /// Metodo para borrar de la coleccion de objetos los que no hayan sido encontrados en el proceso de sincronizacion
        /// </summary>
        /// <param name="unaSincronizacion"></param>
        /// <param name="unaLista"></param>
        /// <returns></returns>
        public static SincronizacionVO BorrarObjetosNoEncontrados(SincronizacionVO unaSincronizacion, List<String> unaLista)
        {
            // Names are gathered first and removed in a second loop because removing from a
            // Dictionary while enumerating its Values throws InvalidOperationException.
            List<String> borrarObjeto = new List<string>();
            foreach (ObjetoVO unObjeto in unaSincronizacion.Objetos.Values)
            {
                if (!unaLista.Contains(unObjeto.Nombre))
                {
                    borrarObjeto.Add(unObjeto.Nombre);
                }
            }

            for (int i = 0; i < borrarObjeto.Count; i++)
            {
                // Remove takes the object's Nombre as the key, matching the name-based lookups
                // used elsewhere. It does nothing for names not present.
                unaSincronizacion.Objetos.Remove(borrarObjeto[i]);
            }
            return unaSincronizacion;
        }
        #endregion

        #region ObjetosEncontrados
        /// <summary>
        /// metodo que sirve para formar la lista con los nombres de los objetos encontrados en el proceso de sincronizacion en curso
        /// </summary>
        /// <param name="unaSincronizacion"></param>
        /// <param name="unObjeto"></param>
        public static List<String> ObjetosEncontrados(SincronizacionVO unaSincronizacion, ObjetoVO unObjeto, List<String> unaLista)
        {

            // Adds the object named like unObjeto and each object whose Padre is that name,
            // recursing into each such child. With A as the event object, B under A and C under B,
            // the list gets A, B, B again from the recursion, and C. The duplicates do no harm
            // because only Contains is used. Padre links must not form a cycle, or the recursion
            // never ends.
            foreach (ObjetoVO objeto in unaSincronizacion.Objetos.Values)
            {
                if (objeto.Nombre.Equals(unObjeto.Nombre))
                {
                    unaLista.Add(objeto.Nombre);
                }
                else if (objeto.Padre != null)
                {
                    if (objeto.Padre.Equals(unObjeto.Nombre))
                    {
                        unaLista.Add(objeto.Nombre);
                        ObjetosEncontrados(unaSincronizacion, objeto, unaLista);
                    }
                }
            }

            return unaLista;
        }
        #endregion

        #region CargarObjetosReSincronizar
        /// <summary>
        /// Metodo para cargar los objetos estado activos
        /// </summary>
        /// <param name="unObjeto"></param>
        /// <param name="unaOperacion"></param>
        /// <returns></returns>
        public static SincronizacionVO CargarObjetosReSincronizar(ObjetoVO unObjeto, string unaOperacion,string unSentido)
        {
            
            // Follows the same pipeline as CargarObjetosSincronizacionIniciada but gates on the
            // resynchronization existence check. On failure it rethrows the original exception
            // unchanged.
            System.Data.Common.DbCommand cmd;
            SincronizacionVO unaSincronizacion;
           
            try
            {
                unaSincronizacion = new SincronizacionVO();
                BaseDeDatos = DatabaseFactory.CreateDatabase();

                // A zero count returns an empty SincronizacionVO, as in the
                // started-synchronization path.
                if (ValidarExistenciaObjetoReSincronizar(unObjeto, unaOperacion,unSentido) > 0)
                {
                    cmd = BaseDeDatos.GetStoredProcCommand("pau_Consultar_Sincronizacion_Iniciada");
                    IDataReader dr = BaseDeDatos.ExecuteReader(cmd);

                    if (dr.Read())
                    {
                        unaSincronizacion.Codigo = dr.GetValue(0).ToString();
                        unaSincronizacion.Descripcion = dr.GetValue(1).ToString();
                        unaSincronizacion.Estado = dr.GetValue(6).ToString();
                        unaSincronizacion.Sentido = dr.GetValue(3).ToString();
                        unaSincronizacion.FuenteDatos.Codigo = dr.GetValue(4).ToString();
                        unaSincronizacion.FuenteDatos.Nombre = dr.GetValue(5).ToString();
                    }
                    dr.Close();
                    //consulta la fuente datos
                    unaSincronizacion.FuenteDatos = OrigenDatosDAO.BuscarOrigenDatos(unaSincronizacion.FuenteDatos);
                    //consulta las Relaciones existentes
                    cmd = BaseDeDatos.GetStoredProcCommand("pau_Consultar_Relacion_Objeto");
                    BaseDeDatos.AddInParameter(cmd, "@SINCRONIZACION", DbType.String, unaSincronizacion.Codigo);

                    dr = BaseDeDatos.ExecuteReader(cmd);
                    unaSincronizacion = SincronizacionDAO.ConsultarObjetosEstadoActivo(dr, unaSincronizacion);
                    dr.Close();

                    List<String> nombreObjetosEncontrados = new List<String>();
                    nombreObjetosEncontrados = ObjetosEncontrados(unaSincronizacion, unObjeto, nombreObjetosEncontrados);

                    //Esto borra el resto de objetos que no hayan sido encontrados en la consulta
                    unaSincronizacion = BorrarObjetosNoEncontrados(unaSincronizacion, nombreObjetosEncontrados);

                    ObjetoVO unObjetoRelacion;

                    // The event object's instance is taken from the pruned dictionary so its
                    // operation flags reach its children in CalcularNombreCompletoObjeto.
                    unaSincronizacion.Objetos.TryGetValue(unObjeto.Nombre, out unObjetoRelacion);

                    if (unaOperacion.Equals("Delete"))
                    {
                        unObjetoRelacion.Actualizar = false;
                        unObjetoRelacion.Adicionar = false;
                        unObjetoRelacion.Borrar = true;
                    }
                    else if (unaOperacion.Equals("Update"))
                    {
                        unObjetoRelacion.Actualizar = true;
                        unObjetoRelacion.Adicionar = false;
                        unObjetoRelacion.Borrar = false;
                    }
                    else
                    {
                        unObjetoRelacion.Actualizar = false;
                        unObjetoRelacion.Adicionar = true;
                        unObjetoRelacion.Borrar = false;

                    }
                    //fin proceso asignacion de operacion
                    // este metodo relaciona la interfaz asignada para el trabajo de objeto DI - comCrear asmebly
                    //calcula los assembly respectivos para involcar los DI y teste de manera dinamica
                    unaSincronizacion = CalcularNombreCompletoObjeto(unaSincronizacion);
                }
            }
            catch (Exception ex)
            {
                throw;
            }
            return unaSincronizacion;
        }
        #endregion

        #region ValidarExistenciaObjetoReSincronizar
        /// <summary>
        /// Metodo para validar existencia de relacion objetos en BD
        /// </summary>
        /// <param name="unObjeto"></param>
        /// <param name="unaOperacion"></param>
        /// <returns></returns>
        public static int ValidarExistenciaObjetoReSincronizar(ObjetoVO unObjeto, string unaOperacion,string unSentido)
        {
            // Same count query shape as ValidarExistenciaObjeto, run against the resynchronization
            // procedure. A null scalar converts to 0.
            System.Data.Common.DbCommand cmd;
            int cantidadRegistro;
            try
            {
                BaseDeDatos = DatabaseFactory.CreateDatabase();
                cmd = BaseDeDatos.GetStoredProcCommand("pau_Consultar_Existencia_ReSincronizacion");
                BaseDeDatos.AddInParameter(cmd, "@OBJETO", DbType.String, unObjeto.Nombre);
                BaseDeDatos.AddInParameter(cmd, "@OPERACION", DbType.String, unaOperacion);
                BaseDeDatos.AddInParameter(cmd, "@SENTIDO", DbType.String, unSentido);
                cantidadRegistro = Convert.ToInt32(BaseDeDatos.ExecuteScalar(cmd));
            }
            catch (Exception ex)
            {
                throw;
            }
            return cantidadRegistro;
        }
        #endregion

        /// <summary>
        /// Returns the name of the object paired with the given object and operation in the active
        /// synchronization. A null or DBNull scalar comes back as an empty string through
        /// Convert.ToString. Failures are rethrown as a plain Exception with only the message.
        /// </summary>
        internal static string ObtenerObjetoCorrespondiente(string unNombreObjeto, string unNombreOperacion)
        {
            try
            {
                BaseDeDatos = DatabaseFactory.CreateDatabase();
                System.Data.Common.DbCommand cmd = BaseDeDatos.GetStoredProcCommand("pau_Obtener_Objeto_Correspondiente_Sincronizacion_Activa");
                BaseDeDatos.AddInParameter(cmd, "@NOMBRE", DbType.String, unNombreObjeto);
                BaseDeDatos.AddInParameter(cmd, "@OPERACION", DbType.String, unNombreOperacion);
                string unNombre = Convert.ToString(BaseDeDatos.ExecuteScalar(cmd));
                return unNombre;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        #endregion
    }
}
