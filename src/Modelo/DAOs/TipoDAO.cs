/*
 * Looks up a type by name through the stored procedure pau_BuscarTipoPropiedad and copies the code
 * and regular expression it returns into the caller's object. The database handle is held in a
 * static field that each call reassigns.
 */
using System;
using System.Data;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Data.Common;
using com.brimerel.lanbeVex.SAP.Componentes.Integracion.Modelo.VOs;

namespace com.brimerel.lanbeVex.SAP.Componentes.Integracion.Modelo.DAOs
{
    internal class TipoDAO
    {
        private static Database basededatos;

        private static Database BaseDeDatos
        {
            get { return TipoDAO.basededatos; }
            set { TipoDAO.basededatos = value; }
        }

        /// <summary>
        /// Returns the same instance passed in, with Codigo and ExpresionRegular filled, or null
        /// when no code comes back. The command runs inside unaTransaccion, so the caller owns
        /// commit or rollback.
        /// </summary>
        public static TipoVO BuscarTipo(TipoVO unTipo, DbTransaction unaTransaccion)
        {
            try
            {
                //Inicializar la base de datos
                BaseDeDatos = DatabaseFactory.CreateDatabase();
                DbCommand unDbCommand = BaseDeDatos.GetStoredProcCommand("pau_BuscarTipoPropiedad");
                BaseDeDatos.AddInParameter(unDbCommand, "@NOMBRE", DbType.String, unTipo.Nombre);
                // The output sizes cap the returned code at 8 characters and the expression at
                // 100.
                BaseDeDatos.AddOutParameter(unDbCommand, "@CODIGO", DbType.String, 8);
                BaseDeDatos.AddOutParameter(unDbCommand, "@EXPRESION", DbType.String, 100);
                BaseDeDatos.ExecuteNonQuery(unDbCommand, unaTransaccion);
                //se asigna lo que retorna el procedimiento almacenado
                if (BaseDeDatos.GetParameterValue(unDbCommand, "@CODIGO").ToString().Length > 0)
                {
                    unTipo.Codigo = BaseDeDatos.GetParameterValue(unDbCommand, "@CODIGO").ToString();
                    unTipo.ExpresionRegular = BaseDeDatos.GetParameterValue(unDbCommand, "@EXPRESION").ToString();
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
            return unTipo;
        }
    }
}
