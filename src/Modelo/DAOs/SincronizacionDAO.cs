/*
 * Stores, reads, deletes and changes the state of synchronization definitions, each pairing
 * objects and properties with corresponding objects and properties of a data source, all through
 * stored procedures. Every method shares one static Database field; the public entry points set it
 * from DatabaseFactory, and AlmacenarRelaciones and BorrarRelaciones use it without setting it, so
 * they must run after a method that did. Saving goes header first, then objects level by level so
 * parents get codes before children, then old relations are deleted and new object and property
 * relations written, all in one transaction. Reading goes header, relation rows, then per relation
 * lookups of both objects, the parent and the paired properties.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using com.brimerel.lanbeVex.SAP.Componentes.Integracion.Modelo.VOs;
using Microsoft.Practices.EnterpriseLibrary.Data;
using com.brimerel.lanbeVex.SAP.Componentes.Integracion.Modelo.DAOs;
using System.Data.Common;



namespace com.brimerel.lanbeVex.SAP.Componentes.Integracion.Modelo.DAOs {
    static class SincronizacionDAO {
        
        /// <summary>
        /// Almacena los datos de la base de datos.
        /// </summary>
        private static Database basededatos;
        /// <summary>
        /// Shared by every method; helpers that do not assign it depend on the caller having done
        /// so first.
        /// </summary>
        private static Database BaseDeDatos
        {
            get { return basededatos; }
            set { basededatos = value; }
        }

        /// <summary>
        /// Consulta el árbol de sincronizaciones
        /// </summary>
        public static IDataReader ConsultarArbol() {
            // try catch
            try {
                basededatos = DatabaseFactory.CreateDatabase();
                // Returned as an open reader; the caller must close it to release the connection.
                return basededatos.ExecuteReader(CommandType.StoredProcedure, "pau_ConsultarArbolSincronizacion");
            } catch (Exception) {
                // atrapa la exception
                throw;
            }


        }

        /// <summary>
        /// Almacena una sincronizacion, llamando al store procedure
        /// </summary>
        /// <param name="unaSincronizacion">Recibe la sincronizacion</param>
        /// <returns>Retorna el indicador de sincronizacion encontrada</returns>
        public static string AlmacenarSincronizacion(SincronizacionVO unaSincronizacion) {
            // Holds the @ENCONTRADO output as text; only "0" leads to objects and relations being
            // saved.
            string estado = "0";
            try {
                BaseDeDatos = DatabaseFactory.CreateDatabase();
                using (DbConnection conexion = BaseDeDatos.CreateConnection()) {

                    conexion.Open();
                    DbTransaction transaccion = conexion.BeginTransaction(IsolationLevel.ReadCommitted);

                    try {
                        DbCommand comando = BaseDeDatos.GetStoredProcCommand("pau_Crear_Sincronizacion");
                        // The caller's current code goes in as @CODIGOENTRADA, and the code to use
                        // from now on comes back in @CODIGO and is written onto unaSincronizacion.
                        BaseDeDatos.AddInParameter(comando, "@CODIGOENTRADA", DbType.String, unaSincronizacion.Codigo);
                        BaseDeDatos.AddInParameter(comando, "@NOMBRE", DbType.String, unaSincronizacion.Nombre);
                        BaseDeDatos.AddInParameter(comando, "@DESCRIPCION", DbType.String, unaSincronizacion.Descripcion);
                        BaseDeDatos.AddInParameter(comando, "@SENTIDO", DbType.String, unaSincronizacion.Sentido);
                        BaseDeDatos.AddInParameter(comando, "@FUENTE", DbType.String, unaSincronizacion.FuenteDatos.Codigo);
                        BaseDeDatos.AddInParameter(comando, "@ESTADO", DbType.String, unaSincronizacion.Estado);
                        BaseDeDatos.AddOutParameter(comando, "@CODIGO", DbType.Int32, 8);
                        // Both outputs are integers, so ToString yields plain digits such as "0",
                        // which the comparison below relies on.
                        BaseDeDatos.AddOutParameter(comando, "@ENCONTRADO", DbType.Int32, 8);

                        BaseDeDatos.ExecuteNonQuery(comando, transaccion);


                        
                        unaSincronizacion.Codigo = BaseDeDatos.GetParameterValue(comando, "@CODIGO").ToString();
                        estado = BaseDeDatos.GetParameterValue(comando, "@ENCONTRADO").ToString();

                        // For any value other than "0" nothing after the header runs and no commit
                        // is issued; the value is returned so the caller can tell the cases apart.
                        if (estado.Equals("0")) {
                            // Starting at level 0 means each parent has its stored Codigo before
                            // its children look it up through ConsultarPadre.
                            unaSincronizacion = AlmacenarObjeto(unaSincronizacion,0,transaccion);
                            // Old relations are removed before new ones are written, so a re-save
                            // replaces rather than adds; being in the same transaction, a later
                            // failure brings the old set back.
                            BorrarRelaciones(unaSincronizacion.Codigo,transaccion);
                            AlmacenarRelaciones(unaSincronizacion, ref transaccion);
                            
                            transaccion.Commit();
                        }

                    } catch (Exception ex) {
                        // Any failure while saving the header, objects or relations undoes all of
                        // it before the exception is passed up.
                        transaccion.Rollback();
                        throw(ex);
                    } finally {
                        conexion.Close();
                    }

                }
            } catch (Exception ex) {
                throw(ex);
            }

            return estado;


        }//Fin almacenar sincronizacion

        /// <summary>
        /// Finds the parent by name among the synchronization's objects and returns its Codigo;
        /// with no match it returns an empty string, and with several matches the last one wins
        /// because the loop never stops early.
        /// </summary>
        public static string ConsultarPadre(SincronizacionVO unaSincronizacion, ObjetoVO unObjeto) {
            string padre="";
            foreach (ObjetoVO objeto in unaSincronizacion.Objetos.Values) {
                if (objeto.Nombre.Equals(unObjeto.Padre)) {
                    padre = objeto.Codigo;
                }
            }
            return padre;
        }//Consulta el Padre

        /// <summary>
        /// Saves every object of one level, then calls itself for the next level. Example: objects
        /// at levels 0, 0, 1 and 2 are saved in calls 0, 1 and 2, and call 3 finds none and stops.
        /// Levels must run without gaps from the starting one: with objects at 0 and 2 only, call 1
        /// finds nothing and the level 2 object is never saved.
        /// </summary>
        public static SincronizacionVO AlmacenarObjeto(SincronizacionVO unaSincronizacion, int unNivel, DbTransaction unaTransaccion) {
            bool continuar = false;
            List<ObjetoVO> lista = new List<ObjetoVO>();
            ObjetoVO objetoRetorno;

            foreach (ObjetoVO objeto in unaSincronizacion.Objetos.Values) {
                
                // Nivel is text; a value that is not an integer makes Convert.ToInt32 throw
                // FormatException, which the caller's transaction turns into a rollback.
                if (Convert.ToInt32(objeto.Nivel) == unNivel) {
                    // The parent code is looked up before this call, so it is only filled when the
                    // parent sits on an earlier level already saved.
                    objetoRetorno = ObjetoDAO.CrearActualizarObjeto(objeto, unaTransaccion, ConsultarPadre(unaSincronizacion, objeto));
                    // The stored code and properties replace the object's own, so later levels and
                    // AlmacenarRelaciones work with the values ObjetoDAO returned.
                    objeto.Codigo = objetoRetorno.Codigo;
                    objeto.Propiedades = objetoRetorno.Propiedades;
                    continuar = true;
                }
            }

            // Set when at least one object matched this level; an empty level ends the recursion.
            if (continuar) {
                unaSincronizacion = AlmacenarObjeto(unaSincronizacion, unNivel + 1, unaTransaccion);
            }



            return unaSincronizacion;
        }//Fin almacenar objeto

        /// <summary>
        /// For each object writes one relation row, then one row per property tied to that
        /// relation's code, all inside the caller's transaction. Uses BaseDeDatos as set by the
        /// caller.
        /// </summary>
        public static bool AlmacenarRelaciones(SincronizacionVO unaSincronizacion, ref DbTransaction unaTransaccion) {
            bool estado=true;
            try {

                foreach (ObjetoVO objeto in unaSincronizacion.Objetos.Values) {
                    
                    DbCommand comandoRelacion = BaseDeDatos.GetStoredProcCommand("pau_Crear_Relacion_Objeto");
                    BaseDeDatos.AddInParameter(comandoRelacion, "@SINCRONIZACION", DbType.String, unaSincronizacion.Codigo);
                    BaseDeDatos.AddInParameter(comandoRelacion, "@OBJETOSAP", DbType.String, objeto.Codigo);
                    BaseDeDatos.AddInParameter(comandoRelacion, "@OBJETOFUENTE", DbType.String, objeto.ObjetoCorrespondiente.Codigo);
                    // Each bool becomes a byte, 1 for true and 0 for false, before being sent as a
                    // string parameter.
                    BaseDeDatos.AddInParameter(comandoRelacion, "@ADICIONAR", DbType.String, Convert.ToByte(objeto.Adicionar));
                    BaseDeDatos.AddInParameter(comandoRelacion, "@ACTUALIZAR", DbType.String, Convert.ToByte(objeto.Actualizar));
                    BaseDeDatos.AddInParameter(comandoRelacion, "@BORRAR", DbType.String, Convert.ToByte(objeto.Borrar));
                    BaseDeDatos.AddInParameter(comandoRelacion, "@ESTADO", DbType.String, Convert.ToByte(objeto.Estado));
                    BaseDeDatos.AddOutParameter(comandoRelacion, "@CODIGO", DbType.String, 8);
                    BaseDeDatos.ExecuteNonQuery(comandoRelacion, unaTransaccion);
                    // The new relation's code, read after its execute, is what links each property
                    // row below to this object.
                    string codigoRelacion = BaseDeDatos.GetParameterValue(comandoRelacion, "@CODIGO").ToString();
                    
                    // The properties are the ones set by AlmacenarObjeto, so they carry the codes
                    // ObjetoDAO returned.
                    foreach (PropiedadVO propiedad in objeto.Propiedades.Values) {
                        comandoRelacion = BaseDeDatos.GetStoredProcCommand("pau_Crear_Relacion_Propiedad");
                        BaseDeDatos.AddInParameter(comandoRelacion, "@PROPIEDADSAP", DbType.String, propiedad.Codigo);
                        BaseDeDatos.AddInParameter(comandoRelacion, "@PROPIEDADFUENTE", DbType.String, propiedad.PropiedadAsociada.Codigo);
                        BaseDeDatos.AddInParameter(comandoRelacion, "@SINCRONIZACIONOBJETO", DbType.String, codigoRelacion);
                        BaseDeDatos.AddInParameter(comandoRelacion, "@VALORDEFECTO", DbType.String, propiedad.ValorDefecto);
                        BaseDeDatos.AddInParameter(comandoRelacion, "@ESTADO", DbType.String, propiedad.Estado);
                        BaseDeDatos.AddInParameter(comandoRelacion, "@OBLIGATORIO", DbType.String, propiedad.Obligatorio);

                        BaseDeDatos.ExecuteNonQuery(comandoRelacion, unaTransaccion);
                    }//fin por propiedades

                }//fin por objetos
            } catch (Exception ex) {
                throw;
            }
           
            // Never changed from true; any failure leaves by exception instead.
            return estado;
        }

        
        /// <summary>
        /// Removes all object relations of the given synchronization code inside the caller's
        /// transaction, using BaseDeDatos as the caller set it.
        /// </summary>
        public static void BorrarRelaciones(string unaSincronizacion, DbTransaction unaTransaccion) {

            // try catch
            try {
                
                DbCommand comando = BaseDeDatos.GetStoredProcCommand("pau_Borrar_Relacion_Objeto");
                BaseDeDatos.AddInParameter(comando, "@SINCRONIZACION", DbType.String, unaSincronizacion);
                BaseDeDatos.ExecuteNonQuery(comando, unaTransaccion);
            } catch (Exception ex) {
                // atrapa la exception
                throw;
            }

        }

        /// <summary>
        /// Loads a synchronization by its Nombre: header fields first, then its relations through
        /// ConsultarObjetos, which fills Objetos on the same instance that is returned.
        /// </summary>
        public static SincronizacionVO ConsultarSincronizacion(SincronizacionVO unaSincronizacion)
        {
            // try catch
            try
            {
                BaseDeDatos = DatabaseFactory.CreateDatabase();
                DbCommand comando = BaseDeDatos.GetStoredProcCommand("pau_Consultar_Sincronizacion");
                BaseDeDatos.AddInParameter(comando, "@SINCRONIZACION", DbType.String, unaSincronizacion.Nombre);
                IDataReader misDatos = BaseDeDatos.ExecuteReader(comando);
                // At most the first row is used; with no row the header fields keep what the
                // caller passed, including Codigo, which the relation query then uses.
                if (misDatos.Read())
                {
                    unaSincronizacion.Codigo = misDatos.GetValue(0).ToString();
                    unaSincronizacion.Descripcion = misDatos.GetValue(1).ToString();
                    unaSincronizacion.Estado =  misDatos.GetValue(2).ToString();
                    // ConsultarNombreEstado sends the value just read and returns its name, so
                    // Estado ends holding the name rather than the stored value. That call also
                    // reassigns BaseDeDatos.
                    unaSincronizacion.Estado = ConsultarNombreEstado(unaSincronizacion);
                    unaSincronizacion.Sentido = misDatos.GetValue(3).ToString();
                    unaSincronizacion.FuenteDatos.Codigo = misDatos.GetValue(4).ToString();
                    unaSincronizacion.FuenteDatos.Nombre = misDatos.GetValue(5).ToString();
                    
                }
                // Closed before the next query so its connection is released before another is
                // opened.
                misDatos.Close();



                // Relations are looked up by the Codigo just loaded, so this must follow the
                // header read.
                comando = BaseDeDatos.GetStoredProcCommand("pau_Consultar_Relacion_Objeto");
                BaseDeDatos.AddInParameter(comando, "@SINCRONIZACION", DbType.String, unaSincronizacion.Codigo);
                misDatos = BaseDeDatos.ExecuteReader(comando);

                unaSincronizacion = ConsultarObjetos(misDatos,unaSincronizacion);
                misDatos.Close();
            }
            catch (Exception)
            {
                // atrapa la exception
                throw;
            }


            // retorn los datos
            return unaSincronizacion;
        }//fin consultar sincronizacion

        public static int BorrarSincronizacion(SincronizacionVO unaSincronizacion) {
            DbCommand comando;
            int borrado=0;
            try {
                BaseDeDatos = DatabaseFactory.CreateDatabase();
                comando = BaseDeDatos.GetStoredProcCommand("pau_Borrar_Sincronizacion");
                BaseDeDatos.AddInParameter(comando, "@SINCRONIZACION", DbType.String, unaSincronizacion.Nombre);
                BaseDeDatos.AddOutParameter(comando, "@ESTADO", DbType.Int32, 2);
                BaseDeDatos.ExecuteNonQuery(comando);
                borrado = Convert.ToInt32(BaseDeDatos.GetParameterValue(comando, "@ESTADO").ToString());
            } catch (Exception ex) {
                //Lanza la exception
                throw;
            }
            return borrado;
        }//fin borrar sincronizacion

        public static DataSet ConsultarSincronizaciones(string unCriterio, string unParametro)
        {
            // try catch
            try
            {
                DbCommand comando = null;
                DataSet misDatos = null;
                BaseDeDatos = DatabaseFactory.CreateDatabase();

                comando = BaseDeDatos.GetStoredProcCommand("pau_Consultar_Sincronizaciones_Busqueda");
                BaseDeDatos.AddInParameter(comando, "@PARAMETRO", DbType.String, unParametro);
                BaseDeDatos.AddInParameter(comando, "@CRITERIO", DbType.String, unCriterio);
                // ExecuteDataSet loads all rows before returning, so unlike the reader methods
                // there is nothing for the caller to close.
                misDatos = BaseDeDatos.ExecuteDataSet(comando);
                

                
                // retorn los datos
                return misDatos;
            }
            catch (Exception)
            {
                // atrapa la exception
                throw;
            }
        }

        public static string ConsultarNombreEstado(SincronizacionVO unaSincronizacionVO) {

            DbCommand comando = null;
            String nombreEstado="";

            try {
                BaseDeDatos = DatabaseFactory.CreateDatabase();
                comando = BaseDeDatos.GetStoredProcCommand("pau_Consultar_Nombre_Estado");
                BaseDeDatos.AddInParameter(comando, "@ESTADO", DbType.String, unaSincronizacionVO.Estado);
                BaseDeDatos.AddOutParameter(comando, "@NOMBRE", DbType.String, 30);
                BaseDeDatos.ExecuteNonQuery(comando);
                nombreEstado = BaseDeDatos.GetParameterValue(comando, "@NOMBRE").ToString();
            } catch (Exception) {
                throw;
            }
            return nombreEstado;

        }//Fin consultar nombre del estado

        public static IDataReader ConsultarNombreSincronizaciones(SincronizacionVO unaSincronizacion) {

            DbCommand comando = null;
            IDataReader misDatos = null;

            try
            {
                BaseDeDatos = DatabaseFactory.CreateDatabase();
                comando = BaseDeDatos.GetStoredProcCommand("pau_Consultar_Sincronizaciones");
                // Returned open; the caller must close the reader.
                misDatos = BaseDeDatos.ExecuteReader(comando);
            }
            catch (Exception)
            {
                throw;
            }

            return misDatos;

        }//Fin consultar Sincronizaciones

        /// <summary>
        /// Updates the relation state of every object in one transaction, so either all objects
        /// change or, on any failure, none do.
        /// </summary>
        public static void ConfigurarSincronizacion(SincronizacionVO unaSincronizacion) {
            try {
                BaseDeDatos = DatabaseFactory.CreateDatabase();
                using (DbConnection conexion = BaseDeDatos.CreateConnection()) {

                    conexion.Open();
                    DbTransaction transaccion = conexion.BeginTransaction(IsolationLevel.ReadCommitted);

                    try {
                        foreach (ObjetoVO objeto in unaSincronizacion.Objetos.Values) {
                            ObjetoDAO.ActualizarEstadoRelacionObjetos(objeto, transaccion);
                        }
                        transaccion.Commit();
                    } catch (Exception) {
                        transaccion.Rollback();
                        throw;
                    } 
                }

            } catch (Exception) {
                throw;
            }
            

        }//fin configurar sincronizacion

        public static string ActualizarEstadoSincronizacion(SincronizacionVO unaSincronizacion){
            DbCommand comando = null;
            String estadoActualizacion = "1";

            try {
                BaseDeDatos = DatabaseFactory.CreateDatabase();
                comando = BaseDeDatos.GetStoredProcCommand("pau_Actualizar_Estado_Sincronizacion");
                BaseDeDatos.AddInParameter(comando, "@ESTADO", DbType.String, unaSincronizacion.Estado);
                BaseDeDatos.AddInParameter(comando, "@SINCRONIZACION", DbType.String, unaSincronizacion.Codigo);
                //Estado actualización: 1 No se actualizó la sincronización, 2 Se actualizó la sincronización
                BaseDeDatos.AddOutParameter(comando, "@ESTADOACTUALIZACION", DbType.Int32, 1);
                BaseDeDatos.ExecuteNonQuery(comando);
                estadoActualizacion = BaseDeDatos.GetParameterValue(comando, "@ESTADOACTUALIZACION").ToString();
            } catch (Exception) {
                throw;
            }
            return estadoActualizacion;
        }//Fin actualizar estado sincronizacion

        /// <summary>
        /// Builds an ObjetoVO for every relation row in misDatos and adds it to the
        /// synchronization's Objetos. Per row it looks up the object, its corresponding object, the
        /// object's parent and the paired properties, each through a separate reader. The caller
        /// owns misDatos and closes it afterwards.
        /// </summary>
        public static SincronizacionVO ConsultarObjetos(IDataReader misDatos,SincronizacionVO unaSincronizacion) {
            
            BaseDeDatos = DatabaseFactory.CreateDatabase();
            

            while (misDatos.Read()) {
                DbCommand comando;
                ObjetoVO unObjeto = new ObjetoVO();

                IDataReader datosObjeto1 = null;
                IDataReader datosObjeto2 = null;

                // Relation row layout: 0 relation code, 1 object code, 2 corresponding object
                // code, 3 to 6 the add, update, delete and state flags.
                unObjeto.CodigoRelacion = misDatos.GetValue(0).ToString();
                unObjeto.Codigo = misDatos.GetValue(1).ToString();
                unObjeto.ObjetoCorrespondiente = new ObjetoVO();
                unObjeto.ObjetoCorrespondiente.Codigo = misDatos.GetValue(2).ToString();

                // Column 3 is converted directly while 4 to 6 go through ToString; a bit value
                // prints as "True" or "False", which Convert.ToBoolean parses back.
                unObjeto.Adicionar = Convert.ToBoolean(misDatos.GetValue(3));
                unObjeto.Actualizar = Convert.ToBoolean(misDatos.GetValue(4).ToString());
                unObjeto.Borrar = Convert.ToBoolean(misDatos.GetValue(5).ToString());
                unObjeto.Estado = Convert.ToBoolean(misDatos.GetValue(6).ToString());


                comando = BaseDeDatos.GetStoredProcCommand("pau_Buscar_Objeto");
                BaseDeDatos.AddInParameter(comando, "@CODIGO", DbType.String, unObjeto.Codigo);
                datosObjeto1 = BaseDeDatos.ExecuteReader(comando);

                if (datosObjeto1.Read()) {
                    unObjeto.Nombre = datosObjeto1.GetValue(0).ToString();
                    unObjeto.Descripcion = datosObjeto1.GetValue(1).ToString();
                    unObjeto.TipoObjeto.Nombre = datosObjeto1.GetValue(3).ToString();
                    unObjeto.TipoObjeto.NombreCompleto = datosObjeto1.GetValue(4).ToString();
                    // Nivel is taken only from the object's own lookup; the corresponding object
                    // gets no level.
                    unObjeto.Nivel= datosObjeto1.GetValue(5).ToString();
                }//fin


                comando = BaseDeDatos.GetStoredProcCommand("pau_Buscar_Objeto");
                BaseDeDatos.AddInParameter(comando, "@CODIGO", DbType.String, unObjeto.ObjetoCorrespondiente.Codigo);
                datosObjeto2 = BaseDeDatos.ExecuteReader(comando);

                if (datosObjeto2.Read()) {
                    unObjeto.ObjetoCorrespondiente.Nombre = datosObjeto2.GetValue(0).ToString();
                    unObjeto.ObjetoCorrespondiente.Descripcion = datosObjeto2.GetValue(1).ToString();
                    unObjeto.ObjetoCorrespondiente.TipoObjeto.Nombre = datosObjeto2.GetValue(3).ToString();
                    unObjeto.ObjetoCorrespondiente.TipoObjeto.NombreCompleto = datosObjeto2.GetValue(4).ToString();

                }//fin


                //Busca el padre
                comando = BaseDeDatos.GetStoredProcCommand("pau_Buscar_Objeto");
                // Column 2 of the object lookup holds the parent's code and is read here, while
                // datosObjeto1 is still on its row, because the reader is closed and reused for
                // the parent query just after.
                BaseDeDatos.AddInParameter(comando, "@CODIGO", DbType.String, datosObjeto1.GetValue(2).ToString());
                datosObjeto1.Close();
                datosObjeto2.Close();

                datosObjeto1 = BaseDeDatos.ExecuteReader(comando);

                if (datosObjeto1.Read()) {
                    // Padre ends up holding the parent's name, the same value ConsultarPadre
                    // compares against when saving.
                    unObjeto.Padre = datosObjeto1.GetValue(0).ToString();
                }//fin
                datosObjeto1.Close();



                //Asociar Propiedades  
                
                comando = BaseDeDatos.GetStoredProcCommand("Buscar_Relacion_Propiedades");
                // Property rows are found through the relation code read from column 0, not
                // through the object code.
                BaseDeDatos.AddInParameter(comando, "@CODIGORELACION", DbType.String, unObjeto.CodigoRelacion);
                IDataReader datosPropiedad = BaseDeDatos.ExecuteReader(comando);

                while (datosPropiedad.Read()) {

                    PropiedadVO unaPropiedad = new PropiedadVO();

                    unaPropiedad.Codigo = datosPropiedad.GetValue(0).ToString();
                    unaPropiedad.PropiedadAsociada = new PropiedadVO();
                    unaPropiedad.PropiedadAsociada.Codigo = datosPropiedad.GetValue(1).ToString();
                    unaPropiedad.Estado = Convert.ToBoolean(datosPropiedad.GetValue(2).ToString());
                    unaPropiedad.Obligatorio = datosPropiedad.GetValue(3).ToString();
                    unaPropiedad.ValorDefecto = datosPropiedad.GetValue(4).ToString();
                    unaPropiedad.Nombre = datosPropiedad.GetValue(6).ToString();
                    unaPropiedad.Descripcion = datosPropiedad.GetValue(7).ToString();
                    unaPropiedad.TipoPropiedad.Nombre = datosPropiedad.GetValue(9).ToString();
                    unaPropiedad.Tipo.Codigo = datosPropiedad.GetValue(10).ToString();
                    unaPropiedad.Tipo.Nombre = datosPropiedad.GetValue(11).ToString();


                    //datos codigo
                    comando = BaseDeDatos.GetStoredProcCommand("pau_Buscar_Propiedad");
                    BaseDeDatos.AddInParameter(comando, "@CODIGO", DbType.String, unaPropiedad.PropiedadAsociada.Codigo);
                    // The second lookup fills the name and type of the paired property, which the
                    // key below needs.
                    IDataReader datosPropiedad1 = BaseDeDatos.ExecuteReader(comando);

                    if (datosPropiedad1.Read()) {
                        unaPropiedad.PropiedadAsociada.Tipo.Nombre = datosPropiedad1.GetValue(0).ToString();
                        unaPropiedad.PropiedadAsociada.Nombre = datosPropiedad1.GetValue(1).ToString();
                    }


                    

                    // Properties are keyed by both names joined by a space, for example "Nombre"
                    // and "Name" give "Nombre Name".
                    unObjeto.Propiedades.Add(unaPropiedad.Nombre + " " + unaPropiedad.PropiedadAsociada.Nombre, unaPropiedad);

                    datosPropiedad1.Close();
                }
                datosPropiedad.Close();

                // Objects are keyed by their Nombre; an object whose lookup returned no row is
                // added with whatever Nombre the new ObjetoVO holds.
                unaSincronizacion.Objetos.Add(unObjeto.Nombre, unObjeto);
            }//fin while

            return unaSincronizacion;
        }//Fin Consultar Objetos

        /// <summary>
        /// Same walk as ConsultarObjetos, but relations whose state flag is false are skipped
        /// whole, and within an active relation only properties whose state is true are filled and
        /// added.
        /// </summary>
        public static SincronizacionVO ConsultarObjetosEstadoActivo(IDataReader misDatos, SincronizacionVO unaSincronizacion) {

            BaseDeDatos = DatabaseFactory.CreateDatabase();


            while (misDatos.Read())
            {
                DbCommand comando;
                ObjetoVO unObjeto = new ObjetoVO();

                IDataReader datosObjeto1 = null;
                IDataReader datosObjeto2 = null;

                unObjeto.CodigoRelacion = misDatos.GetValue(0).ToString();
                unObjeto.Codigo = misDatos.GetValue(1).ToString();
                unObjeto.ObjetoCorrespondiente = new ObjetoVO();
                unObjeto.ObjetoCorrespondiente.Codigo = misDatos.GetValue(2).ToString();

                unObjeto.Adicionar = Convert.ToBoolean(misDatos.GetValue(3));
                unObjeto.Actualizar = Convert.ToBoolean(misDatos.GetValue(4).ToString());
                unObjeto.Borrar = Convert.ToBoolean(misDatos.GetValue(5).ToString());
                unObjeto.Estado = Convert.ToBoolean(misDatos.GetValue(6).ToString());
               

                // An inactive relation gets no lookups and is never added to Objetos.
                if (unObjeto.Estado)
                {
                    comando = BaseDeDatos.GetStoredProcCommand("pau_Buscar_Objeto");
                    BaseDeDatos.AddInParameter(comando, "@CODIGO", DbType.String, unObjeto.Codigo);
                    datosObjeto1 = BaseDeDatos.ExecuteReader(comando);

                    if (datosObjeto1.Read())
                    {
                        unObjeto.Nombre = datosObjeto1.GetValue(0).ToString();
                        unObjeto.Descripcion = datosObjeto1.GetValue(1).ToString();
                        unObjeto.TipoObjeto.Nombre = datosObjeto1.GetValue(3).ToString();
                        unObjeto.TipoObjeto.NombreCompleto = datosObjeto1.GetValue(4).ToString();
                        unObjeto.Nivel = datosObjeto1.GetValue(5).ToString();
                    }//fin


                    comando = BaseDeDatos.GetStoredProcCommand("pau_Buscar_Objeto");
                    BaseDeDatos.AddInParameter(comando, "@CODIGO", DbType.String, unObjeto.ObjetoCorrespondiente.Codigo);
                    datosObjeto2 = BaseDeDatos.ExecuteReader(comando);

                    if (datosObjeto2.Read())
                    {
                        unObjeto.ObjetoCorrespondiente.Nombre = datosObjeto2.GetValue(0).ToString();
                        unObjeto.ObjetoCorrespondiente.Descripcion = datosObjeto2.GetValue(1).ToString();
                        unObjeto.ObjetoCorrespondiente.TipoObjeto.Nombre = datosObjeto2.GetValue(3).ToString();
                        unObjeto.ObjetoCorrespondiente.TipoObjeto.NombreCompleto = datosObjeto2.GetValue(4).ToString();

                    }//fin

                    // The corresponding object's reader is closed first; datosObjeto1 stays open
                    // until its column 2 has been read for the parent query.
                    datosObjeto2.Close();

                    //Busca el padre
                    comando = BaseDeDatos.GetStoredProcCommand("pau_Buscar_Objeto");
                    BaseDeDatos.AddInParameter(comando, "@CODIGO", DbType.String, datosObjeto1.GetValue(2).ToString());
                    datosObjeto1.Close();

                    datosObjeto1 = BaseDeDatos.ExecuteReader(comando);

                    if (datosObjeto1.Read())
                    {
                        unObjeto.Padre = datosObjeto1.GetValue(0).ToString();
                    }//fin
                    datosObjeto1.Close();



                    //Asociar Propiedades  

                    comando = BaseDeDatos.GetStoredProcCommand("Buscar_Relacion_Propiedades");
                    BaseDeDatos.AddInParameter(comando, "@CODIGORELACION", DbType.String, unObjeto.CodigoRelacion);
                    IDataReader datosPropiedad = BaseDeDatos.ExecuteReader(comando);

                    while (datosPropiedad.Read())
                    {

                        PropiedadVO unaPropiedad = new PropiedadVO();

                        unaPropiedad.Codigo = datosPropiedad.GetValue(0).ToString();
                        unaPropiedad.PropiedadAsociada = new PropiedadVO();
                        unaPropiedad.PropiedadAsociada.Codigo = datosPropiedad.GetValue(1).ToString();
                        unaPropiedad.Estado = Convert.ToBoolean(datosPropiedad.GetValue(2).ToString());

                        // An inactive property is read up to its state and then dropped, so it is
                        // never added to Propiedades.
                        if (unaPropiedad.Estado)
                        {
                            unaPropiedad.Obligatorio = datosPropiedad.GetValue(3).ToString();
                            unaPropiedad.ValorDefecto = datosPropiedad.GetValue(4).ToString();
                            unaPropiedad.Nombre = datosPropiedad.GetValue(6).ToString();
                            unaPropiedad.Descripcion = datosPropiedad.GetValue(7).ToString();
                            unaPropiedad.TipoPropiedad.Nombre = datosPropiedad.GetValue(9).ToString();
                            unaPropiedad.Tipo.Codigo = datosPropiedad.GetValue(10).ToString();
                            unaPropiedad.Tipo.Nombre = datosPropiedad.GetValue(11).ToString();


                            //datos codigo
                            comando = BaseDeDatos.GetStoredProcCommand("pau_Buscar_Propiedad");
                            BaseDeDatos.AddInParameter(comando, "@CODIGO", DbType.String, unaPropiedad.PropiedadAsociada.Codigo);
                            IDataReader datosPropiedad1 = BaseDeDatos.ExecuteReader(comando);

                            if (datosPropiedad1.Read())
                            {
                                unaPropiedad.PropiedadAsociada.Tipo.Nombre = datosPropiedad1.GetValue(0).ToString();
                                unaPropiedad.PropiedadAsociada.Nombre = datosPropiedad1.GetValue(1).ToString();
                            }


                            datosPropiedad1.Close();

                            unObjeto.Propiedades.Add(unaPropiedad.Nombre + " " + unaPropiedad.PropiedadAsociada.Nombre, unaPropiedad);
                        }
                        

                        
                    }
                    datosPropiedad.Close();
                    // Added only for active relations, keyed by Nombre as in ConsultarObjetos.
                    unaSincronizacion.Objetos.Add(unObjeto.Nombre, unObjeto);
                }

                
            }//fin while

            return unaSincronizacion;
        }//Fin Consultar Objetos con estado activo
    }
}
