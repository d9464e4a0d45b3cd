/*
 * Persists property records through stored procedures, running each write inside a transaction
 * that the caller supplies. Every method first reassigns the shared static BaseDeDatos from
 * DatabaseFactory.CreateDatabase(), so each call works on the default configured database. Before
 * a property is written, the create paths resolve two codes. The property-kind code comes from a
 * scalar lookup. The type code comes from Controlador.BuscarTipo, or from pau_Crear_Tipo when that
 * lookup finds nothing. ObtenerValorAsociado alone runs outside any transaction and reads a
 * mapping table directly.
 */
using System;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Data;
using System.Data.Common;
using com.brimerel.lanbeVex.SAP.Componentes.Integracion.Modelo.VOs;
using com.brimerel.lanbeVex.SAP.Componentes.Integracion.Modelo.Controlador;

namespace com.brimerel.lanbeVex.SAP.Componentes.Integracion.Modelo.DAOs {
    class PropiedadDAO{
        /// <summary>
        /// Shared by every method and overwritten at the start of each one, so its value only
        /// reflects the most recent call.
        /// </summary>
        private static Database basededatos;
        private static Database BaseDeDatos{
            get { return basededatos; }
            set { basededatos = value; }
        }

        /// <summary>
        /// Creates one property under the object code unCodigoObjeto. It returns true when the
        /// insert reports at least one affected row: a count of 1 gives true and 0 gives false.
        /// Exceptions from any step reach the caller, who owns the transaction and decides whether
        /// to roll back.
        /// </summary>
        public static bool CrearPropiedad(PropiedadVO unaPropiedad, string unCodigoObjeto, DbTransaction unaTransaccion) {
            try{
                BaseDeDatos = DatabaseFactory.CreateDatabase();

                // Resolves the property-kind code from TipoPropiedad.TipoPropiedad inside the same
                // transaction. The raw scalar is passed on unchanged as @CODIGOTIPOPROPIEDAD.
                object tipo = BaseDeDatos.ExecuteScalar(unaTransaccion, "pau_Obtener_Codigo_Tipo_Propiedad", new object[] {unaPropiedad.TipoPropiedad.TipoPropiedad});

                TipoVO unTipo = new TipoVO();
                unTipo.Nombre = unaPropiedad.Tipo.Nombre;
                // Only Nombre is set on the probe, so the type is matched by name. Passing the
                // transaction lets the lookup see types created earlier in it.
                unTipo = Controlador.Controlador.BuscarTipo(unTipo, unaTransaccion);
                if (unTipo == null){
                    // BuscarTipo returned null, so a fresh TipoVO is built. Only Nombre is copied
                    // from the property's type, so @EXPRESIONREGULAR below comes from this new
                    // object rather than from unaPropiedad.Tipo.
                    unTipo = new TipoVO();
                    unTipo.Nombre = unaPropiedad.Tipo.Nombre;

                    System.Data.Common.DbCommand unComando = BaseDeDatos.GetStoredProcCommand("pau_Crear_Tipo");
                    BaseDeDatos.AddInParameter(unComando, "@NOMBRE", DbType.String, unTipo.Nombre);
                    BaseDeDatos.AddInParameter(unComando, "@EXPRESIONREGULAR", DbType.String, unTipo.ExpresionRegular);
                    BaseDeDatos.AddOutParameter(unComando, "@CODIGO", DbType.String, 8);
                    BaseDeDatos.ExecuteNonQuery(unComando, unaTransaccion);
                    // The database assigns the new type's code through the output parameter, which
                    // allows up to 8 characters. It is read back here so the property insert can
                    // reference it as @CODIGOTIPO.
                    unTipo.Codigo = BaseDeDatos.GetParameterValue(unComando, "@CODIGO").ToString();

                    unComando = null;
                }


                System.Data.Common.DbCommand comando = BaseDeDatos.GetStoredProcCommand("pau_Crear_Propiedad");

                BaseDeDatos.AddInParameter(comando, "@NOMBRE", DbType.String, unaPropiedad.Nombre);
                BaseDeDatos.AddInParameter(comando, "@DESCRIPCION", DbType.String, unaPropiedad.Descripcion);
                BaseDeDatos.AddInParameter(comando, "@CODIGOBJETO", DbType.String, unCodigoObjeto);
                BaseDeDatos.AddInParameter(comando, "@CODIGOTIPO", DbType.String, unTipo.Codigo);
                BaseDeDatos.AddInParameter(comando, "@CODIGOTIPOPROPIEDAD", DbType.String, tipo);
                BaseDeDatos.AddInParameter(comando, "@LONGITUD", DbType.Int32, unaPropiedad.Longitud);
                BaseDeDatos.AddOutParameter(comando, "@CODIGO", DbType.String, 8);

                // ExecuteNonQuery gives the affected-row count reported for the procedure, and
                // that count alone decides the result.
                int fila = BaseDeDatos.ExecuteNonQuery(comando, unaTransaccion);

                if (fila < 1){
                    return false;
                }
                else{
                    return true;
                }
            }
            catch (Exception ex){
               throw ex;
            }
        }

        /// <summary>
        /// Updates the property identified by unaPropiedad.Codigo and returns true when at least
        /// one row changes. Unlike creation, it neither looks up nor creates the type, so
        /// unaPropiedad.Tipo.Codigo must already hold a stored code.
        /// </summary>
        public static bool ActualizarPropiedad(PropiedadVO unaPropiedad, DbTransaction unaTransaccion){
            try{
                BaseDeDatos = DatabaseFactory.CreateDatabase();

                object tipo = BaseDeDatos.ExecuteScalar(unaTransaccion, "pau_Obtener_Codigo_Tipo_Propiedad", new object[] { unaPropiedad.TipoPropiedad.TipoPropiedad });

                // The object array is matched to the procedure's parameters by position. The order
                // here (code, name, description, type code, kind code, length) must follow the
                // procedure's declaration.
                int fila = BaseDeDatos.ExecuteNonQuery(unaTransaccion, "pau_Actualizar_Propiedad", new object[] { unaPropiedad.Codigo, unaPropiedad.Nombre, unaPropiedad.Descripcion, unaPropiedad.Tipo.Codigo, tipo.ToString(), unaPropiedad.Longitud });
                if (fila < 1){
                    return false;
                }
                else{
                    return true;
                }
            }
            catch (Exception ex){
                throw ex;
            }
        }

        /// <summary>
        /// Deletes by unaPropiedad.Codigo alone. It returns false when no row matched, for example
        /// for a code that was already removed.
        /// </summary>
        public static bool BorrarPropiedad(PropiedadVO unaPropiedad, DbTransaction unaTransaccion){
            try{
                BaseDeDatos = DatabaseFactory.CreateDatabase();
                int fila = BaseDeDatos.ExecuteNonQuery(unaTransaccion, "pau_Borrar_Propiedad", new object[] { unaPropiedad.Codigo });
                if (fila < 1){
                    return false;
                }
                else{
                    return true;
                }
            }
            catch (Exception ex){
                throw ex;
            }
        }

        /// <summary>
        /// Create-or-update variant that returns the same PropiedadVO it received, after mutating
        /// it. Tipo is either replaced by the stored type or given a new code, and Codigo receives
        /// the code that pau_Propiedad reports.
        /// </summary>
        public static PropiedadVO CrearActualizarPropiedad(PropiedadVO unaPropiedad, string unCodigoObjeto,DbTransaction unaTransaccion) 
        {
            try{
                DbCommand comando;
                BaseDeDatos = DatabaseFactory.CreateDatabase();

                // Here the kind is resolved by TipoPropiedad.Nombre. CrearPropiedad and
                // ActualizarPropiedad resolve it by TipoPropiedad.TipoPropiedad instead.
                object tipoPropiedad = BaseDeDatos.ExecuteScalar(unaTransaccion, "pau_Obtener_Codigo_Tipo_Propiedad", new object[] { unaPropiedad.TipoPropiedad.Nombre});

                // The caller's own Tipo object is used as the search probe.
                TipoVO unTipo = Controlador.Controlador.BuscarTipo(unaPropiedad.Tipo, unaTransaccion);
                if (unTipo == null){
                    comando = BaseDeDatos.GetStoredProcCommand("pau_Crear_Tipo");
                    BaseDeDatos.AddInParameter(comando, "@NOMBRE", DbType.String, unaPropiedad.Tipo.Nombre);
                    BaseDeDatos.AddInParameter(comando, "@EXPRESIONREGULAR", DbType.String, unaPropiedad.Tipo.ExpresionRegular);
                    BaseDeDatos.AddOutParameter(comando, "@CODIGO", DbType.String, 8);
                    BaseDeDatos.ExecuteNonQuery(comando, unaTransaccion);

                    // Writes the generated code into the caller's existing Tipo object, which
                    // keeps its name and regular expression.
                    unaPropiedad.Tipo.Codigo = BaseDeDatos.GetParameterValue(comando, "@CODIGO").ToString();
                    comando = null;
                }
                else{
                    // Swaps in the stored type, so later reads of unaPropiedad.Tipo return the
                    // database record.
                    unaPropiedad.Tipo = unTipo;
                }

                comando = BaseDeDatos.GetStoredProcCommand("pau_Propiedad");

                BaseDeDatos.AddInParameter(comando, "@NOMBRE", DbType.String, unaPropiedad.Nombre);
                BaseDeDatos.AddInParameter(comando, "@DESCRIPCION", DbType.String, unaPropiedad.Descripcion);
                BaseDeDatos.AddInParameter(comando, "@CODIGOBJETO", DbType.String, unCodigoObjeto);
                BaseDeDatos.AddInParameter(comando, "@CODIGOTIPO", DbType.String, unaPropiedad.Tipo.Codigo);
                BaseDeDatos.AddInParameter(comando, "@CODIGOTIPOPROPIEDAD", DbType.String, tipoPropiedad);
                BaseDeDatos.AddInParameter(comando, "@LONGITUD", DbType.Int32, unaPropiedad.Longitud);
                BaseDeDatos.AddOutParameter(comando, "@CODIGO", DbType.String, 8);

                BaseDeDatos.ExecuteNonQuery(comando, unaTransaccion);

                // The output code is the only result taken from this call; the row count is not
                // checked.
                unaPropiedad.Codigo = BaseDeDatos.GetParameterValue(comando, "@CODIGO").ToString();
            }
            catch (Exception){
                throw;
            }
            return unaPropiedad;
        }


        public static void ActualizarEstadoRelacionPropiedades(PropiedadVO unaPropiedad, string unCodigoRelacion,DbTransaction unaTransaccion){
            try{
                BaseDeDatos = DatabaseFactory.CreateDatabase();
                    DbCommand unComando = BaseDeDatos.GetStoredProcCommand("pau_Actualizar_Relacion_Propiedad ");

                    BaseDeDatos.AddInParameter(unComando, "@SINCRONIZACIONOBJETO", DbType.String, unCodigoRelacion);
                    BaseDeDatos.AddInParameter(unComando, "@PROPIEDADSAP", DbType.String, unaPropiedad.Codigo);
                    BaseDeDatos.AddInParameter(unComando, "@PROPIEDADFUENTE", DbType.String, unaPropiedad.PropiedadAsociada.Codigo);
                    BaseDeDatos.AddInParameter(unComando, "@ESTADO", DbType.String, unaPropiedad.Estado);


                    BaseDeDatos.ExecuteNonQuery(unComando, unaTransaccion);
            }
            catch (Exception){
                throw;
            }
        }


        /// <summary>
        /// Looks up the mapping for the property's name and returns a new PropiedadVO whose only
        /// set field is Nombre. The input object is left unchanged.
        /// </summary>
        public static PropiedadVO ObtenerValorAsociado(PropiedadVO unaPropiedad){
            BaseDeDatos = DatabaseFactory.CreateDatabase();

            DbCommand unComando;

            string correspondencia = "";
            PropiedadVO unaPropiedadCorrespondencia = new PropiedadVO();
            unComando = BaseDeDatos.GetSqlStringCommand("SELECT Correspondencia FROM [@HEIN_CORRESPONDENCIA] WHERE Name=@NOMBRE");
            BaseDeDatos.AddInParameter(unComando, "@NOMBRE", DbType.String, unaPropiedad.Nombre);
            // ExecuteScalar returns null when no row matches Name. In that case the returned
            // object keeps its default Nombre.
            correspondencia = (string)BaseDeDatos.ExecuteScalar(unComando);

            if (correspondencia!=null){
                unaPropiedadCorrespondencia.Nombre = correspondencia;
            }

            return unaPropiedadCorrespondencia;
        }

    }
}
