using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using Microsoft.Practices.EnterpriseLibrary.Data;
using com.brimerel.lanbeVex.SAP.Componentes.Integracion.Modelo.VOs;
using System.Text.RegularExpressions;
using Microsoft.Win32;

namespace com.brimerel.lanbeVex.SAP.Componentes.Integracion.Modelo.DAOs
{
    /// <summary>
    /// Every public method reassigns BaseDeDatos from the default configured database before using
    /// it.
    /// </summary>
    internal class OrigenDatosDAO
    {
        // Propiedades Estáticas
        private static Database basededatos;
        private static Database BaseDeDatos { get { return OrigenDatosDAO.basededatos; } set { OrigenDatosDAO.basededatos = value; } }

        // Funciones auxiliares privadas
        #region Funciones auxiliares privadas

        /// <summary>
        /// Relaciona los objetos asociados al origen de datos.
        /// </summary>
        /// <param name="unOrigenDatos">Origen de datos al cual asociar y guardar los objetos</param>
        /// <param name="unCodigoOrigen">Codigo del origen de datos</param>
        /// <param name="unaTransaccion">Transacción a la que pertenece la operación</param>
        private static void AsociarObjetos(OrigenDatosVO unOrigenDatos, String unCodigoOrigen, DbTransaction unaTransaccion)
        {
            try
            {
                // Stored objects are removed first, then the current ones are created or updated,
                // all within the caller's transaction.
                OrigenDatosVO datosComparar = new OrigenDatosVO();
                datosComparar.Nombre = unOrigenDatos.Nombre;
                // Stored objects are compared by origin name, inside the same transaction. When
                // called from CrearOrigenDatos, this finds the row inserted just before.
                datosComparar = BuscarOrigenDatos(datosComparar, unaTransaccion);

                // Null means no stored origin has this name. Nothing is deleted, and every object
                // goes through the create or update loop.
                if (datosComparar != null)
                {
                    // Borrar los objetos que ya no pertenecen al origen de datos
                    foreach (ObjetoVO objeto in datosComparar.Objetos.Values)
                    {
                        // This lookup uses the stored object's Nombre as the key, so the caller's
                        // Objetos must be keyed by name, as ObtenerObjetosOrigenDatos builds it. A
                        // dictionary keyed by Codigo would delete every stored object here.
                        if (!(unOrigenDatos.Objetos.ContainsKey(objeto.Nombre)))
                        {
                            ObjetoDAO.BorrarObjeto(objeto, unaTransaccion);
                        }
                    }

                   
                }

                //Crear los objetos nuevos y actualizar los existentes del origen de datos
                foreach (ObjetoVO objeto in unOrigenDatos.Objetos.Values)
                {
                    // An empty Codigo marks an object that is not stored yet. Codigo must not be
                    // null. Every new object is stored with the Tabla type, whatever its source
                    // was.
                    if (objeto.Codigo.Length == 0)
                    {
                        objeto.TipoObjeto.TipoObjeto = TipoObjetoVO.TiposObjetos.Tabla.ToString();
                        ObjetoDAO.CrearObjeto(objeto, unCodigoOrigen, unaTransaccion);
                    }
                    else
                    {
                        ObjetoDAO.ActualizarObjeto(objeto, unaTransaccion);
                    }

                }                
                
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }

        #endregion

        // Funciones de la clase
        #region Funciones de la clase

        /// <summary>
        /// Crear en base de datos el nuevo orígen de datos con los objetos relacionados.
        /// </summary>
        /// <param name="unOrigenDatos">Origen de datos a adicionar en el sistema.</param>
        /// <returns>Verdadero si se adiciona satisfactoriamente, falso en caso contrario.</returns>
        public static bool CrearOrigenDatos(OrigenDatosVO unOrigenDatos)
        {
            try
            {
                // Abrir una conexión a la base de datos.
                BaseDeDatos = DatabaseFactory.CreateDatabase();                
                using (DbConnection conexion = BaseDeDatos.CreateConnection())
                {
                    conexion.Open();
                    // Snapshot isolation is accepted only when the database allows it. Otherwise
                    // the transaction fails on first use. ActualizarOrigenDatos uses ReadCommitted
                    // instead.
                    DbTransaction transaccion = conexion.BeginTransaction(IsolationLevel.Snapshot);

                    try
                    {
                        // Variables
                        String codigoOrigen = "";

                        // Crear origen de objetos
                        DbCommand cmd = BaseDeDatos.GetStoredProcCommand("pau_Crear_OrigenDatos");
                        BaseDeDatos.AddInParameter(cmd, "@NOMBRE", DbType.String, unOrigenDatos.Nombre);
                        BaseDeDatos.AddInParameter(cmd, "@DESCRIPCION", DbType.String, unOrigenDatos.Descripcion);
                        BaseDeDatos.AddInParameter(cmd, "@CADENACONEXION", DbType.String, unOrigenDatos.CadenaConexion);
                        BaseDeDatos.AddOutParameter(cmd, "@CODIGOORIGEN", DbType.String, 8);
                        // The count is checked only after Commit, so a false result does not undo
                        // the objects already committed by AsociarObjetos.
                        int regInsertados = BaseDeDatos.ExecuteNonQuery(cmd, transaccion);
                        codigoOrigen = BaseDeDatos.GetParameterValue(cmd, "@CODIGOORIGEN").ToString();

                        // Crear los objetos que lo componen
                        AsociarObjetos(unOrigenDatos, codigoOrigen, transaccion);

                        // Finalizar transacción
                        transaccion.Commit();

                        // Verificar que si haya insertado los datos.
                        if (regInsertados < 1) return false;

                        return true;
                    }
                    catch (Exception ex)
                    {
                        transaccion.Rollback();
                        throw ex;
                    }
                    finally
                    {
                        // This runs before the using block disposes the connection, on both the
                        // commit and rollback paths.
                        conexion.Close();
                    }
                }

                    
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Actualizar en base de datos el nuevo orígen de datos con los objetos relacionados.
        /// </summary>
        /// <param name="unOrigenDatos">Origen de datos a actualizar en el sistema.</param>
        /// <returns>Verdadero si se actualiza satisfactoriamente, falso en caso contrario.</returns>
        public static bool ActualizarOrigenDatos(OrigenDatosVO unOrigenDatos)
        {
            try
            {
                // Abrir una conexión a la base de datos.
                BaseDeDatos = DatabaseFactory.CreateDatabase();
                using (DbConnection conexion = BaseDeDatos.CreateConnection())
                {
                    conexion.Open();
                    DbTransaction transaccion = conexion.BeginTransaction(IsolationLevel.ReadCommitted);

                    try
                    {
                        // Variables
                        int regConsultados = 0;
                        // -1 means no origen de objeto has been found yet.
                        int regInsertados = -1;
                        String codigoOrigen = "";

                        // Buscar el origen de objetos
                        DbCommand cmd2 = BaseDeDatos.GetStoredProcCommand("pau_Consultar_OrigenObjeto");
                        BaseDeDatos.AddInParameter(cmd2, "@CODIGOFUENTEDATOS", DbType.String, unOrigenDatos.Codigo);
                        BaseDeDatos.AddOutParameter(cmd2, "@CODIGOORIGEN", DbType.String, 8);
                        regConsultados = BaseDeDatos.ExecuteNonQuery(cmd2, transaccion);
                        // A null output value converts to an empty string, which leaves
                        // regInsertados at -1 and means no origen de objeto exists for this
                        // Codigo.
                        String codigotemp = BaseDeDatos.GetParameterValue(cmd2, "@CODIGOORIGEN").ToString();

                        // Si no existe crear el origen de objetos
                        if (codigotemp.Length > 0)
                        {
                            // The returned code must be numeric text. Anything else throws
                            // FormatException, and the transaction is rolled back.
                            regInsertados = Convert.ToInt32(BaseDeDatos.GetParameterValue(cmd2, "@CODIGOORIGEN").ToString());
                        }

                        if (regInsertados.Equals(-1))
                        {
                            // Crear origen de objetos
                            DbCommand cmd3 = BaseDeDatos.GetStoredProcCommand("pau_Crear_OrigenObjeto");
                            BaseDeDatos.AddInParameter(cmd3, "@NOMBRE", DbType.String, unOrigenDatos.Nombre);
                            BaseDeDatos.AddInParameter(cmd3, "@CODIGOFUENTEDATOS", DbType.String, unOrigenDatos.Codigo);
                            BaseDeDatos.AddOutParameter(cmd3, "@CODIGO", DbType.String, 8);
                            regConsultados = BaseDeDatos.ExecuteNonQuery(cmd3, transaccion);
                            regInsertados = Convert.ToInt32(BaseDeDatos.GetParameterValue(cmd3, "@CODIGO").ToString());

                            // This returns before Commit, so nothing from this transaction is
                            // committed.
                            if (regConsultados < 1) return false;
                        }

                        // The objects are linked to the origen de objeto code, not to the origen
                        // de datos code. For example, an @CODIGOORIGEN of "12" becomes
                        // regInsertados 12 and codigoOrigen "12".
                        codigoOrigen = regInsertados.ToString();

                        // Actualizar origen de datps
                        DbCommand cmd = BaseDeDatos.GetStoredProcCommand("pau_Actualizar_OrigenDatos");
                        BaseDeDatos.AddInParameter(cmd, "@CODIGO", DbType.String, unOrigenDatos.Codigo);
                        BaseDeDatos.AddInParameter(cmd, "@NOMBRE", DbType.String, unOrigenDatos.Nombre);
                        BaseDeDatos.AddInParameter(cmd, "@DESCRIPCION", DbType.String, unOrigenDatos.Descripcion);
                        BaseDeDatos.AddInParameter(cmd, "@CADENACONEXION", DbType.String, unOrigenDatos.CadenaConexion);
                        BaseDeDatos.AddOutParameter(cmd, "@CODIGOORIGEN", DbType.String, 8);
                        // regConsultados is overwritten here. The final result reflects only this
                        // update, not the earlier lookup or insert.
                        regConsultados = BaseDeDatos.ExecuteNonQuery(cmd, transaccion);

                        // Crear los objetos que lo componen
                        AsociarObjetos(unOrigenDatos, codigoOrigen, transaccion);

                        // Finalizar transacción
                        transaccion.Commit();

                        // Verificar que si haya insertado los datos.
                        if (regConsultados < 1) return false;

                        return true;
                    }
                    catch (Exception ex)
                    {
                        transaccion.Rollback();
                        throw ex;
                    }
                    finally
                    {
                        conexion.Close();
                    }
                }


            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Buscar en base de datos las propiedades de un origen de datos.
        /// </summary>
        /// <param name="unOrigenDatos">Origen de datos a consultar en el sistema.</param>
        /// <returns>Origen de datos que consultó, en caso de no enocntrar alguno retorna nulo.</returns>
        public static OrigenDatosVO BuscarOrigenDatos(OrigenDatosVO unOrigenDatos)
        {
            try
            {
                BaseDeDatos = DatabaseFactory.CreateDatabase();
                // The values are assigned to the procedure's parameters by position.
                DataSet resultados = BaseDeDatos.ExecuteDataSet("pau_Buscar_OrigenDatos", unOrigenDatos.Nombre);

                // Only the first row is used. If several rows share the name, the rest are
                // ignored.
                if (resultados.Tables[0].Rows.Count > 0)
                {
                    // Fixed column order: 0 code, 1 name, 2 description, 3 connection string.
                    unOrigenDatos.Codigo = resultados.Tables[0].Rows[0].ItemArray.GetValue(0).ToString();
                    unOrigenDatos.Nombre = resultados.Tables[0].Rows[0].ItemArray.GetValue(1).ToString();
                    unOrigenDatos.Descripcion = resultados.Tables[0].Rows[0].ItemArray.GetValue(2).ToString();
                    unOrigenDatos.CadenaConexion = resultados.Tables[0].Rows[0].ItemArray.GetValue(3).ToString();

                    //Consultar objetos del origen
                    DataSet resultadosobjetos = BaseDeDatos.ExecuteDataSet("pau_Buscar_Objetos", unOrigenDatos.Codigo);
                    if (resultadosobjetos.Tables[0].Rows.Count > 0)
                    {
                        foreach (DataRow row in resultadosobjetos.Tables[0].Rows)
                        {
                            ObjetoVO unObjeto = new ObjetoVO();
                            unObjeto.Codigo = row.ItemArray.GetValue(0).ToString();
                            unObjeto.Nombre = row.ItemArray.GetValue(1).ToString();
                            unObjeto.Descripcion = row.ItemArray.GetValue(2).ToString();
                            // TipoObjeto.Nombre copies the object name. Column 4 holds the full
                            // name and column 3 the type, in that crossed order.
                            unObjeto.TipoObjeto.Nombre = unObjeto.Nombre;
                            unObjeto.TipoObjeto.NombreCompleto = row.ItemArray.GetValue(4).ToString();
                            unObjeto.TipoObjeto.TipoObjeto = row.ItemArray.GetValue(3).ToString();

                            //Consultar propiedades del objeto
                            DataSet resultadospropiedades = BaseDeDatos.ExecuteDataSet("pau_Buscar_Propiedades", unObjeto.Codigo);
                            foreach (DataRow rowpropiedad in resultadospropiedades.Tables[0].Rows)
                            {
                                PropiedadVO unaPropiedad = new PropiedadVO();
                                unaPropiedad.Codigo = rowpropiedad.ItemArray.GetValue(0).ToString();
                                unaPropiedad.Nombre = rowpropiedad.ItemArray.GetValue(1).ToString();
                                unaPropiedad.Descripcion = rowpropiedad.ItemArray.GetValue(2).ToString();
                                // The length column must convert to an int. A null value becomes
                                // an empty string and throws FormatException.
                                unaPropiedad.Longitud = Convert.ToInt32(rowpropiedad.ItemArray.GetValue(3).ToString());
                                unaPropiedad.Tipo.Codigo = rowpropiedad.ItemArray.GetValue(4).ToString();
                                unaPropiedad.Tipo.Nombre = rowpropiedad.ItemArray.GetValue(5).ToString();
                                unaPropiedad.Tipo.ExpresionRegular = rowpropiedad.ItemArray.GetValue(6).ToString();
                                unaPropiedad.TipoPropiedad.Nombre = unaPropiedad.Nombre;
                                unaPropiedad.TipoPropiedad.TipoPropiedad = rowpropiedad.ItemArray.GetValue(7).ToString();

                                // Properties are keyed by Codigo. A repeated code throws
                                // ArgumentException.
                                unObjeto.Propiedades.Add(unaPropiedad.Codigo, unaPropiedad);
                                unaPropiedad = null;
                            }

                            // Here Objetos is keyed by Codigo, while ObtenerObjetosOrigenDatos
                            // keys by Nombre. Entries already in the caller's dictionary under
                            // other keys are kept alongside the loaded ones.
                            if (unOrigenDatos.Objetos.ContainsKey(unObjeto.Codigo))
                            {
                                unOrigenDatos.Objetos[unObjeto.Codigo] = unObjeto;
                            }
                            else
                            {
                                unOrigenDatos.Objetos.Add(unObjeto.Codigo, unObjeto);
                            }

                            unObjeto = null;

                        }
                    }

                    return unOrigenDatos;
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Buscar en base de datos las propiedades de un origen de datos.
        /// </summary>
        /// <param name="unOrigenDatos">Origen de datos a consultar en el sistema.</param>
        /// <param name="unaTransaccion">Transacción a la que pertenece la operación</param>
        /// <returns>Origen de datos que consultó, en caso de no enocntrar alguno retorna nulo.</returns>
        public static OrigenDatosVO BuscarOrigenDatos(OrigenDatosVO unOrigenDatos, DbTransaction unaTransaccion)
        {
            try
            {
                // This runs the same queries as the overload above, but inside the caller's
                // transaction, so rows written earlier in that transaction are visible. It also
                // reassigns the shared BaseDeDatos while the caller is still using it, so both
                // must come from the same default configuration.
                BaseDeDatos = DatabaseFactory.CreateDatabase();
                DataSet resultados = BaseDeDatos.ExecuteDataSet(unaTransaccion, "pau_Buscar_OrigenDatos", unOrigenDatos.Nombre);

                if (resultados.Tables[0].Rows.Count > 0)
                {
                    unOrigenDatos.Codigo = resultados.Tables[0].Rows[0].ItemArray.GetValue(0).ToString();
                    unOrigenDatos.Nombre = resultados.Tables[0].Rows[0].ItemArray.GetValue(1).ToString();
                    unOrigenDatos.Descripcion = resultados.Tables[0].Rows[0].ItemArray.GetValue(2).ToString();
                    unOrigenDatos.CadenaConexion = resultados.Tables[0].Rows[0].ItemArray.GetValue(3).ToString();

                    //Consultar objetos del origen
                    DataSet resultadosobjetos = BaseDeDatos.ExecuteDataSet(unaTransaccion, "pau_Buscar_Objetos", unOrigenDatos.Codigo);
                    if (resultadosobjetos.Tables[0].Rows.Count > 0)
                    {
                        foreach (DataRow row in resultadosobjetos.Tables[0].Rows)
                        {
                            ObjetoVO unObjeto = new ObjetoVO();
                            unObjeto.Codigo = row.ItemArray.GetValue(0).ToString();
                            unObjeto.Nombre = row.ItemArray.GetValue(1).ToString();
                            unObjeto.Descripcion = row.ItemArray.GetValue(2).ToString();
                            unObjeto.TipoObjeto.Nombre = unObjeto.Nombre;
                            unObjeto.TipoObjeto.NombreCompleto = row.ItemArray.GetValue(4).ToString();
                            unObjeto.TipoObjeto.TipoObjeto = row.ItemArray.GetValue(3).ToString();

                            //Consultar propiedades del objeto
                            DataSet resultadospropiedades = BaseDeDatos.ExecuteDataSet(unaTransaccion, "pau_Buscar_Propiedades", unObjeto.Codigo);
                            foreach (DataRow rowpropiedad in resultadospropiedades.Tables[0].Rows)
                            {
                                PropiedadVO unaPropiedad = new PropiedadVO();
                                unaPropiedad.Codigo = rowpropiedad.ItemArray.GetValue(0).ToString();
                                unaPropiedad.Nombre = rowpropiedad.ItemArray.GetValue(1).ToString();
                                unaPropiedad.Descripcion = rowpropiedad.ItemArray.GetValue(2).ToString();
                                unaPropiedad.Longitud = Convert.ToInt32(rowpropiedad.ItemArray.GetValue(3).ToString());
                                unaPropiedad.Tipo.Codigo = rowpropiedad.ItemArray.GetValue(4).ToString();
                                unaPropiedad.Tipo.Nombre = rowpropiedad.ItemArray.GetValue(5).ToString();
                                unaPropiedad.Tipo.ExpresionRegular = rowpropiedad.ItemArray.GetValue(6).ToString();
                                unaPropiedad.TipoPropiedad.Nombre = unaPropiedad.Nombre;
                                unaPropiedad.TipoPropiedad.TipoPropiedad = rowpropiedad.ItemArray.GetValue(7).ToString();

                                unObjeto.Propiedades.Add(unaPropiedad.Codigo, unaPropiedad);
                                unaPropiedad = null;
                            }

                            if (unOrigenDatos.Objetos.ContainsKey(unObjeto.Codigo))
                            {
                                unOrigenDatos.Objetos[unObjeto.Codigo] = unObjeto;
                            }
                            else
                            {
                                unOrigenDatos.Objetos.Add(unObjeto.Codigo, unObjeto);
                            }

                            unObjeto = null;
                            
                        }
                    }

                    return unOrigenDatos;
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Consultar en base de datos los origenes de datos. La consulta la realiza independientemente del registro de un sistema, retorna los origenes de datos almacenados. 
        /// </summary>
        /// <param name="unOrigenDatos">Origen de datos a consultar en el sistema (buscará segun los valores cargados en el objeto).</param>
        /// <returns>Un dataset dependiendo de los filtros seleccionados en el método.</returns>
        public static DataSet ConsultarOrigenDatos(OrigenDatosVO unOrigenDatos)
        {
            try
            {
                BaseDeDatos = DatabaseFactory.CreateDatabase();

                DataSet resultados = BaseDeDatos.ExecuteDataSet("pau_Consultar_OrigenDatos");

                int i;
                int c = resultados.Tables.Count;
                // The last result set is a single row whose column i holds the name for table i.
                // For example, with 6 tables, tables 0 to 4 are named from row 0 of table 5.
                for (i = 0; i < c - 1; i++)
                {
                    resultados.Tables[i].TableName = resultados.Tables[resultados.Tables.Count - 1].Rows[0].ItemArray.GetValue(i).ToString();
                }

                // Relation names join the two table names with "_". Each relation also creates
                // constraints, so the parent "Código" values must be unique and every child value
                // must exist in its parent. This needs at least five named tables with these exact
                // column names.
                resultados.Relations.Add(resultados.Tables[0].TableName + "_" + resultados.Tables[1].TableName, resultados.Tables[0].Columns["Código"], resultados.Tables[1].Columns["Código Origen de Datos"]);
                resultados.Relations.Add(resultados.Tables[1].TableName + "_" + resultados.Tables[2].TableName, resultados.Tables[1].Columns["Código"], resultados.Tables[2].Columns["Código Origen de Objeto"]);
                resultados.Relations.Add(resultados.Tables[2].TableName + "_" + resultados.Tables[3].TableName, resultados.Tables[2].Columns["Código"], resultados.Tables[3].Columns["Objeto"]);
                // The direction is reversed here: table 4 is the parent of table 3 through "Tipo".
                resultados.Relations.Add(resultados.Tables[4].TableName + "_" + resultados.Tables[3].TableName, resultados.Tables[4].Columns["Código"], resultados.Tables[3].Columns["Tipo"]);

                // The naming table is dropped only after the names have been read.
                resultados.Tables.RemoveAt(resultados.Tables.Count - 1);

                return resultados;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Determina si en la propiedad de objetos existe la propiedad deseada.
        /// </summary>
        /// <param name="unasPropiedades">Colección de propiedades a buscar.</param>
        /// <param name="unNombre">Nombre de la propiedad a determinar.</param>
        /// <returns>Retorna la propiedad si existe o nulo si no se cumple la condición.</returns>
        private static PropiedadVO ContienePropiedad(Dictionary<String, PropiedadVO>.ValueCollection unasPropiedades, String unNombre)
        {
            foreach (PropiedadVO temp in unasPropiedades)
            {
                // This is an exact, case-sensitive match on Nombre. It returns the first match.
                if (temp.Nombre.Equals(unNombre))
                {
                    return temp;
                }
            }

            return null;
        }

        /// <summary>
        /// Determina si en la colección de objetos existe el objeto deseado.
        /// </summary>
        /// <param name="unosObjetos">Colección de objetos a buscar.</param>
        /// <param name="unNombre">Nombre del objeto a determinar.</param>
        /// <returns>Retorna el objeto cuando existe o nulo cuando no exista.</returns>
        private static ObjetoVO ContieneObjeto(Dictionary<String, ObjetoVO>.ValueCollection unosObjetos, String unNombre)
        {
            foreach (ObjetoVO temp in unosObjetos)
            {
                // This is an exact, case-sensitive match on Nombre. It returns the first match.
                if (temp.Nombre.Equals(unNombre))
                {
                    return temp;
                }
            }

            return null;
        }

        /// <summary>
        /// Mediante la liberia Odbc y/o con los origenes de datos registrados obtiene las tablas y/o vistas que corresponden al origen de datos.
        /// </summary>
        /// <param name="unOrigenDatos">Origen de datos al cual se le buscarán los objetos.</param>
        /// <returns>Colección de objetos que integran el origen de datos (Cuando ya son registrados reemplaza ciertos valores del objeto).</returns>
        /// <exception cref="Exception">Errores retornados por la excepción del método Open().</exception>
        /// <exception cref="Exception">Errores retornados por la excepción del método GetSchema().</exception>
        public static Dictionary<String, ObjetoVO> ObtenerObjetosOrigenDatos(OrigenDatosVO unOrigenDatos)
        {
            // The connection uses the caller's connection string as given.
            System.Data.Odbc.OdbcConnection conn = new System.Data.Odbc.OdbcConnection();
            conn.ConnectionString = unOrigenDatos.CadenaConexion;

            try
            {
                conn.Open();
                Dictionary<String, ObjetoVO> unosObjetos = new Dictionary<String, ObjetoVO>();                
                System.Data.DataTable schemaTable;
                String[] restrictions = new String[3];
                // BuscarOrigenDatos fills and returns the same instance it is given, or null, so
                // origenTemp is either unOrigenDatos itself or null. Its stored connection string
                // may replace CadenaConexion, but conn already holds the value copied before the
                // call.
                OrigenDatosVO origenTemp = BuscarOrigenDatos(unOrigenDatos);                

                schemaTable = conn.GetSchema(System.Data.Odbc.OdbcMetaDataCollectionNames.Tables);               
                foreach (DataRow fila in schemaTable.Rows)
                {
                    ObjetoVO unObjeto = new ObjetoVO();
                    unObjeto.Nombre = fila.ItemArray.GetValue(fila.Table.Columns["TABLE_NAME"].Ordinal).ToString();
                    // The same table name can appear under several catalogs or schemas. Only the
                    // first row is kept.
                    if (unosObjetos.ContainsKey(unObjeto.Nombre)) continue;

                    if (origenTemp != null)
                    {
                        ObjetoVO objetoTemp = ContieneObjeto(origenTemp.Objetos.Values, unObjeto.Nombre);
                        if (objetoTemp != null)
                        {
                            // A stored object with the same name is reused and keeps its Codigo,
                            // so AsociarObjetos later updates it instead of creating it. Estado
                            // marks it as both stored and present in the source.
                            unObjeto = objetoTemp;
                            unObjeto.Estado = true;
                        }
                    }

                    // "as String" turns a null catalog or schema into null, which leaves that
                    // restriction open. All three slots are rewritten on each row, so the shared
                    // array carries nothing over.
                    restrictions[0] = fila.ItemArray.GetValue(fila.Table.Columns["TABLE_CAT"].Ordinal) as String;
                    restrictions[1] = fila.ItemArray.GetValue(fila.Table.Columns["TABLE_SCHEM"].Ordinal) as String;
                    restrictions[2] = unObjeto.Nombre;
                    System.Data.DataTable propiedadesTable = conn.GetSchema(System.Data.Odbc.OdbcMetaDataCollectionNames.Columns, restrictions);
                    foreach (DataRow fila2 in propiedadesTable.Rows)
                    {
                        PropiedadVO unaPropiedad = new PropiedadVO();
                        unaPropiedad.Nombre = fila2.ItemArray.GetValue(fila2.Table.Columns["COLUMN_NAME"].Ordinal).ToString();
                        // COLUMN_SIZE must convert to an int. A null value throws FormatException.
                        unaPropiedad.Longitud = Convert.ToInt32(fila2.ItemArray.GetValue(fila2.Table.Columns["COLUMN_SIZE"].Ordinal).ToString());
                        unaPropiedad.Tipo.Nombre = fila2.ItemArray.GetValue(fila2.Table.Columns["TYPE_NAME"].Ordinal).ToString();

                        if (origenTemp != null)
                        {
                            PropiedadVO propiedadTemp = ContienePropiedad(unObjeto.Propiedades.Values, unaPropiedad.Nombre);

                            if (propiedadTemp != null)
                            {
                                unaPropiedad = propiedadTemp;
                                unaPropiedad.Estado = true;
                                // Stored properties are keyed by Codigo. A matched one is removed
                                // from that key and added again under its column name below.
                                // Stored properties with no matching column stay under their
                                // Codigo key.
                                unObjeto.Propiedades.Remove(propiedadTemp.Codigo);
                            }
                        }

                        // A repeated column name, or a name equal to a remaining stored Codigo
                        // key, throws ArgumentException.
                        unObjeto.Propiedades.Add(unaPropiedad.Nombre, unaPropiedad);
                        unaPropiedad = null;
                    }


                    unosObjetos.Add(unObjeto.Nombre, unObjeto);
                    unObjeto = null;
                }


                return unosObjetos;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // This also runs when Open fails. Closing a connection that never opened does not
                // throw.
                conn.Close();
            }

        }

        /// <summary>
        /// Obtiene el usuario de la cadena de conexión del origen de datos.
        /// </summary>
        /// <param name="unOrigenDatos">Origen de datos que contiene la cadena de conexión.</param>
        /// <returns>El nombre del usuario que hay el la cadena de conexión.</returns>
        public static String ObtenerUsuarioOrigenDatos(OrigenDatosVO unOrigenDatos)
        {
            try
            {
                OrigenDatosVO origenTemp = new OrigenDatosVO();
                origenTemp.Nombre = unOrigenDatos.Nombre;
                origenTemp = BuscarOrigenDatos(origenTemp);
                String usuario;
                
                if (origenTemp == null)
                {
                    // The DSN must be defined under the current user's ODBC.INI, since OpenSubKey
                    // returns null otherwise. A missing LastUser value gives an empty string.
                    RegistryKey hkcu = Registry.CurrentUser.OpenSubKey(@"Software\ODBC\ODBC.INI\" + unOrigenDatos.Nombre);

                    usuario = hkcu.GetValue("LastUser", "").ToString();
                    hkcu.Close();
                }
                else
                {
                    // This captures the text after "UID=" up to the next semicolon and is
                    // case-sensitive. For example, "UID=user1;PWD=p1" gives "user1". With no
                    // match, Groups[1].Value is an empty string.
                    Regex r = new Regex(@"UID=([^;]*)");
                    Match m = r.Match(origenTemp.CadenaConexion);

                    usuario = m.Groups[1].Value;
                }

                return usuario;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Obtiene la contraseña de la cadena de conexión del origen de datos.
        /// </summary>
        /// <param name="unOrigenDatos">Origen de datos que contiene la cadena de conexión.</param>
        /// <returns>La contraseña que hay en la cadena de conexión.</returns>
        public static String ObtenerContraseñaOrigenDatos(OrigenDatosVO unOrigenDatos)
        {
            try
            {
                OrigenDatosVO origenTemp = new OrigenDatosVO();
                origenTemp.Nombre = unOrigenDatos.Nombre;
                origenTemp = BuscarOrigenDatos(origenTemp);
                String contraseña;

                // Unlike the user name, the password has no registry fallback. It is empty when
                // the origin is not stored.
                if (origenTemp == null)
                {
                    contraseña = "";
                }
                else
                {
                    // This uses the same capture rule as UID: "PWD=p1;" gives "p1", and no match
                    // gives an empty string.
                    Regex r = new Regex(@"PWD=([^;]*)");
                    Match m = r.Match(origenTemp.CadenaConexion);

                    contraseña = m.Groups[1].Value;
                }

                return contraseña;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Consultar listado de origenes de datos. La consulta la realiza mediante los os origenes de datos registrados en el sistema y los que hay almacenados en el repositorio.
        /// </summary>
        /// <param name="unOrigenDatos">Origen de datos a consultar en el sistema (buscará segun los valores cargados en el objeto).</param>
        /// <returns>Una colección de los nombres de los origenes de datos registrados.</returns>
        public static List<String> ConsultarOrigenes(OrigenDatosVO unOrigenDatos)
        {
            try
            {
                //Consultar origenes registrados en el sistema
                RegistryKey hkcu = Registry.CurrentUser.OpenSubKey(@"Software\ODBC\ODBC.INI");
                String[] names = hkcu.GetSubKeyNames();
                List<String> origenes = new List<string>();
                foreach (String name in names)
                {
                    RegistryKey hkcuSubKey = hkcu.OpenSubKey(name);
                    // Only leaf keys with a LastUser value count as data sources.
                    if (hkcuSubKey.SubKeyCount == 0)
                    {
                        Object temp = hkcuSubKey.GetValue("LastUser");
                        if (temp != null)
                        {
                            origenes.Add(name);
                        }
                    }
                    hkcuSubKey.Close();
                }
                hkcu.Close();


                //Consultar origenes almacenados en el repositorio
                OrigenDatosVO origenTemp = new OrigenDatosVO();
                DataSet resultadosRep = ConsultarOrigenDatos(origenTemp);
                
                DataTable tablaorigenes = resultadosRep.Tables[0];
                foreach (DataRow row in tablaorigenes.Rows)
                {
                    // Column 1 of the first table holds the origin name. Registry names come
                    // first, and stored names are added only when not already listed, using an
                    // exact, case-sensitive comparison.
                    if (!origenes.Contains(row.ItemArray.GetValue(1).ToString()))
                    {
                        origenes.Add(row.ItemArray.GetValue(1).ToString());
                    }                    
                }

                return origenes;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        
        /// <summary>
        /// Obtener la cadena de conexión de un origen de datos. La busca en el repositorio y a falta en los origenes registrados en el sistema.
        /// </summary>
        /// <param name="unOrigenDatos">Origen de datos a consultar en el sistema (buscará segun los valores cargados en el objeto).</param>
        /// <returns>Verdadero cuando se consulta satisfactoriamente, falso en caso contrario.</returns>
        /// <exception cref="Exception">Errores retornados por la excepción del método OpenSubKey().</exception>
        internal static bool ObtenerCadenaConexion(OrigenDatosVO unOrigenDatos)
        {
            try
            {
                // When the origin is stored, BuscarOrigenDatos fills CadenaConexion on this same
                // instance and the registry is not read. The method returns true on both paths.
                OrigenDatosVO temporigen = BuscarOrigenDatos(unOrigenDatos);
                
                if(temporigen == null)
                {
                    RegistryKey hkcu = Registry.CurrentUser.OpenSubKey(@"Software\ODBC\ODBC.INI");
                    RegistryKey subkey = hkcu.OpenSubKey("ODBC Data Sources");
                    // Under "ODBC Data Sources", each value is named after a DSN and holds its
                    // driver name.
                    Object unDriver = subkey.GetValue(unOrigenDatos.Nombre, "");
                    Object unServidor;
                    Object unaBaseDatos;
                    subkey.Close();
                    // The subkey variable is reused for the DSN's own key, which must exist.
                    subkey = hkcu.OpenSubKey(unOrigenDatos.Nombre);

                    unServidor = subkey.GetValue("Server", "");
                    unaBaseDatos = subkey.GetValue("Database", "");

                    // Only the driver, server and database are included. For example, driver D1,
                    // server S1 and database B1 give "Driver={D1};Server=S1;Database=B1;".
                    unOrigenDatos.CadenaConexion = "Driver={" + unDriver.ToString() + "};Server="+ unServidor.ToString() +";Database="+ unaBaseDatos.ToString() + ";";
                    
                    hkcu.Close();
                    subkey.Close();
                }
                return true;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        #endregion
    }
}
