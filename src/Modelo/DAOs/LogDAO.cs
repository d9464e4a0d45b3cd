/*
 * Writes integration log entries, each with its key/value pairs, to the database through stored
 * procedures, and queries stored entries by a filter. Both methods get a Database from
 * DatabaseFactory's default configuration and keep it in a shared static field. AdicionarLog sends
 * the header row and every key row in one ReadCommitted transaction, so an entry and its keys are
 * kept together or not at all. ConsultarLog hands back an open reader instead of a loaded
 * collection.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using com.brimerel.lanbeVex.SAP.Componentes.Integracion.Modelo.VOs;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Data.Common;

namespace com.brimerel.lanbeVex.SAP.Componentes.Integracion.Modelo.DAOs {
    class LogDAO {
        
        /// <summary>
        /// Almacena los datos de la base de datos.
        /// </summary>
        private static Database basededatos;
        /// <summary>
        /// Static, so every call on the class shares whichever Database was assigned last; each
        /// public method assigns it before using it.
        /// </summary>
        private static Database BaseDeDatos
        {
            get { return basededatos; }
            set { basededatos = value; }
        }

       
        /// <summary>
        /// Almacena un LOG, llamando al store procedure
        /// </summary>
        /// <param name="unLog">Recibe el log</param>
        /// <returns>Retorna verdadero si el log se almacenó</returns>
        public static bool AdicionarLog(LogVO unLog) {
            try {
                // A new Database from the default configuration is created on every call and used
                // to open this call's own connection.
                BaseDeDatos = DatabaseFactory.CreateDatabase();
                using (DbConnection conexion = BaseDeDatos.CreateConnection()) {

                    conexion.Open();
                    // The header and all key rows go through this transaction, so a failure on any
                    // key also discards the header.
                    DbTransaction transaccion = conexion.BeginTransaction(IsolationLevel.ReadCommitted);

                    try {
                        BaseDeDatos = DatabaseFactory.CreateDatabase();                        
                        DbCommand comando = BaseDeDatos.GetStoredProcCommand("pau_Almacenar_Log");
                        BaseDeDatos.AddInParameter(comando, "@NOMBRE", DbType.String, unLog.Nombre);
                        BaseDeDatos.AddInParameter(comando, "@RESULTADO", DbType.String, unLog.Resultado);
                        BaseDeDatos.AddInParameter(comando, "@COMENTARIO", DbType.String, unLog.Comentario);
                        BaseDeDatos.AddInParameter(comando, "@SINCRONIZACION", DbType.String, unLog.Sincronizacion);
                        BaseDeDatos.AddInParameter(comando, "@OBJETO", DbType.String, unLog.Objeto);
                        BaseDeDatos.AddInParameter(comando, "@OPERACION", DbType.String, unLog.Operacion);
                        BaseDeDatos.AddInParameter(comando, "@SENTIDO", DbType.String, unLog.Sentido);
                        // @CODIGO returns up to 8 characters: the code of the new log row, which
                        // every key row needs as its @LOG.
                        BaseDeDatos.AddOutParameter(comando, "@CODIGO", DbType.String, 8);
                        
                        BaseDeDatos.ExecuteNonQuery(comando, transaccion);

                        // Read only after the execute, since the output parameter has no value
                        // before it; writing it onto unLog also lets the caller see which row was
                        // created.
                        unLog.Codigo = BaseDeDatos.GetParameterValue(comando, "@CODIGO").ToString();

                        // Each pair in Llaves becomes one row tied to the log by its code; an
                        // empty collection stores only the header.
                        foreach(KeyValuePair<String,Object> llave in unLog.Llaves){
                            comando = BaseDeDatos.GetStoredProcCommand("pau_Almacenar_LlaveLog");
                            BaseDeDatos.AddInParameter(comando, "@NOMBRE", DbType.String, llave.Key);
                            BaseDeDatos.AddInParameter(comando, "@VALOR", DbType.String, llave.Value);
                            BaseDeDatos.AddInParameter(comando, "@LOG", DbType.String, unLog.Codigo);
                            
                            BaseDeDatos.ExecuteNonQuery(comando,transaccion);
                        }
                        
                        // Committed only after the last key row, so a partial entry is never kept.
                        transaccion.Commit();
                    } catch (Exception ex) {
                        // Any failure in the header or in a key undoes every row of this call
                        // before the exception is passed up.
                        transaccion.Rollback();
                        throw(ex);
                    } finally {
                        conexion.Close();
                    }

                }
            } catch (Exception ex) {
                throw( ex);
            }

            // Reached only after a successful commit; every failure leaves by exception, so false
            // is never returned.
            return true;
        }//Fin almacenar LOG
        
        /// <summary>
        /// Consulta en la base de datos los logs, llamando al store procedure
        /// </summary>
        /// <param name="unLog">Recibe el filtro de logs</param>
        /// <returns>Retorna los logs encontrados</returns>
        public static IDataReader ConsultarLog(LogVO unLog){
            try {
                BaseDeDatos = DatabaseFactory.CreateDatabase();
                // The filter's fields map to the procedure parameters; note that Resultado is sent
                // as @ESTADO.
                DbCommand comando = BaseDeDatos.GetStoredProcCommand("pau_Consultar_Log");
                BaseDeDatos.AddInParameter(comando, "@OBJETO", DbType.String, unLog.Objeto);
                BaseDeDatos.AddInParameter(comando, "@FECHAINICIAL", DbType.String, unLog.Fechainicial);
                BaseDeDatos.AddInParameter(comando, "@FECHAFINAL", DbType.String, unLog.Fechafinal);
                BaseDeDatos.AddInParameter(comando, "@SINCRONIZACION", DbType.String, unLog.Sincronizacion);
                BaseDeDatos.AddInParameter(comando, "@ESTADO", DbType.String, unLog.Resultado);
                // The reader is returned still open over its connection, so the caller must close
                // it.
                return BaseDeDatos.ExecuteReader(comando);

            } catch (Exception ex) {
                throw(ex);
            }
        }
    }//Fin LOG DAO
}
