using System;
using System.Data.Common;
using System.Collections.Generic;
using System.Data;
using Microsoft.Practices.EnterpriseLibrary.Data;
using com.brimerel.lanbeVex.SAP.Componentes.Integracion.Modelo.VOs;
using SAPbobsCOM;

namespace com.brimerel.lanbeVex.SAP.Componentes.Integracion.Modelo.DAOs
{
    /// <summary>
    /// Clase que contiene métodos para relizar transacciones con la base de datos en lo relacionado
    /// a propiedades
    /// </summary>
    public class TipoPropiedadDAO
    {
        /// <summary>
        /// Este método se encarga de buscar las propiedades de un objeto
        /// </summary>
        /// <param name="miTipoObjeto">El tipoObjetoVO al que le vamos a buscar sus propiedades</param>
        /// <returns>Un listado TipoPropiedadVO con las propiedades del objeto recibido que están definidas en la tabla de propiedades</returns>
        public static List<TipoPropiedadVO> ConsultarPropiedades(TipoObjetoVO miTipoObjeto)
        {
            // Columns are read by position: name, type, property kind, required flag.
            List<TipoPropiedadVO> lista = new List<TipoPropiedadVO>();
            try
            {
                Database miBD = DatabaseFactory.CreateDatabase();
                DbCommand comando = miBD.GetStoredProcCommand("pau_TraerPropiedades");
                miBD.AddInParameter(comando, "@Objeto", DbType.String, miTipoObjeto.Nombre);

                IDataReader miReader = miBD.ExecuteReader(comando);
                TipoPropiedadVO miPropiedad;
                while (miReader.Read())
                {
                    miPropiedad = new TipoPropiedadVO();
                    miPropiedad.Nombre = miReader.GetValue(0).ToString();
                    miPropiedad.Tipo = miReader.GetValue(1).ToString();
                    miPropiedad.TipoPropiedad = miReader.GetValue(2).ToString();
                    // Column 3 must be the text of an integer: "0" gives false, any other integer
                    // true. A NULL or non-numeric value throws FormatException.
                    miPropiedad.Obligatorio = Convert.ToBoolean(Convert.ToInt32(miReader.GetValue(3).ToString()));
                    lista.Add(miPropiedad);
                }
                miReader.Close();

            }
            catch (Exception ex)
            {
                throw;
            }
            return lista;
        }

        /// <summary>
        /// True when the scalar is a non-zero integer, false when the procedure returns no row. A
        /// NULL value throws InvalidCastException.
        /// </summary>
        public static bool ContieneCamposUsuario(string unObjeto)
        {
            try
            {
                Database miBD = DatabaseFactory.CreateDatabase();
                DbCommand comando = miBD.GetStoredProcCommand("pau_BuscarUDF");
                miBD.AddInParameter(comando,"@wTabla",DbType.String,unObjeto);

                Object miObjeto = miBD.ExecuteScalar(comando);
                if (miObjeto!=null)
                    return (Convert.ToBoolean(Convert.ToInt32(miObjeto)));
            }
            catch (Exception ex)
            {
                // Rethrown as a plain Exception with the original's text, so the original
                // exception type is lost.
                throw new Exception(ex.ToString());
            }
            return false;
        }

        /// <summary>
        /// Column 0 is the field name and column 1 its type. Every row is marked CampoUsuario and
        /// Obligatorio keeps its default.
        /// </summary>
        public static List<TipoPropiedadVO> CargarCamposUsuario(TipoObjetoVO unObjeto)
        {
            List<TipoPropiedadVO> lista=new List<TipoPropiedadVO>();
            try
            {
                Database miBD = DatabaseFactory.CreateDatabase();
                DbCommand comando = miBD.GetStoredProcCommand("pau_BuscarCamposUDF");
                miBD.AddInParameter(comando, "@Tabla", DbType.String, unObjeto.Nombre);

                IDataReader miReader = miBD.ExecuteReader(comando);
                TipoPropiedadVO tipoPropiedad;
                while (miReader.Read())
                {
                    tipoPropiedad = new TipoPropiedadVO();
                    tipoPropiedad.Nombre = miReader.GetValue(0).ToString();
                    tipoPropiedad.Tipo = miReader.GetValue(1).ToString();
                    tipoPropiedad.TipoPropiedad  = TipoPropiedadVO.TiposPropiedades.CampoUsuario.ToString();
                    lista.Add(tipoPropiedad);
                }
                miReader.Close();
            }
            catch (Exception ex)
            {
                throw new Exception(ex.ToString());                
            }
            return lista;
        }

        /// <summary>
        /// Método para conocer los objetos dependientes de la consulta de los TipoPropiedadVO
        /// </summary>
        /// <param name="miObjetoPropiedad">El TipoPropiedadVO que queremos consultar para saber cuales son dependientes de el</param>
        /// <returns>El TipoPropiedadVO con los dependientes correspondientes a su consulta</returns>
        public static TipoPropiedadVO ConsultarObjetosDependientes(TipoPropiedadVO miObjetoPropiedad)
        {
            // Each row overwrites TipoPropiedad and Nombre, so the last row wins. With no rows the
            // object comes back unchanged.
            try
            {
                Database miBD = DatabaseFactory.CreateDatabase();
                DbCommand comando = miBD.GetStoredProcCommand("pau_ConsultarDependienteTablaRelacion");
                miBD.AddInParameter(comando, "@wPROPIEDAD", DbType.String, miObjetoPropiedad.PropiedadAsociada);
                miBD.AddInParameter(comando, "@wTIPO", DbType.String, miObjetoPropiedad.Tipo);

                IDataReader miReader = miBD.ExecuteReader(comando);
                while (miReader.Read())
                {
                    miObjetoPropiedad.TipoPropiedad = miReader.GetValue(0).ToString();
                    miObjetoPropiedad.Nombre = miReader.GetValue(1).ToString();
                }
                miReader.Close();
            }
            catch (Exception ex)
            {
                throw;
            }
            return miObjetoPropiedad;
        }


        /// <summary>
        /// Método para conocer los objetos dependientes de la consulta de los TipoPropiedadVO
        /// </summary>
        /// <param name="miObjetoPropiedad">El TipoPropiedadVO que queremos consultar para saber cuales son dependientes de el</param>
        /// <returns>El TipoPropiedadVO con los dependientes correspondientes a su consulta</returns>
        public static TipoPropiedadVO ConsultarObjetosDependientesCadenaCompleta(TipoPropiedadVO miObjetoPropiedad)
        {
            // Same as ConsultarObjetosDependientes, but calls pau_ConsultarDependienteCadenaVO and
            // passes PropiedadAsociada as @wNOMBRE.
            try
            {
                Database miBD = DatabaseFactory.CreateDatabase();
                DbCommand comando = miBD.GetStoredProcCommand("pau_ConsultarDependienteCadenaVO");
                miBD.AddInParameter(comando, "@wNOMBRE", DbType.String, miObjetoPropiedad.PropiedadAsociada);
                miBD.AddInParameter(comando, "@wTIPO", DbType.String, miObjetoPropiedad.Tipo);
                
                IDataReader miReader = miBD.ExecuteReader(comando);
                while (miReader.Read())
                {
                    miObjetoPropiedad.TipoPropiedad = miReader.GetValue(0).ToString();
                    miObjetoPropiedad.Nombre = miReader.GetValue(1).ToString();
                }
                miReader.Close();
            }
            catch (Exception ex)
            {
                throw new Exception(ex.ToString());
            }
            return miObjetoPropiedad;
        }
    }
}
