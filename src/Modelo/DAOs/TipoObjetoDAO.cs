using System.Collections.Generic;
using System.Reflection;
using com.brimerel.lanbeVex.SAP.Componentes.Integracion.Modelo.VOs;
using SAPbobsCOM;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Data.Common;
using System.Data;
using System;
using System.Configuration;
using System.Runtime.InteropServices;
namespace com.brimerel.lanbeVex.SAP.Componentes.Integracion.Modelo.DAOs
{
    /// <summary>
    /// Esta clase se encarga de la comunicación con la base de datos para lograr obtener y cargar los objetos
    /// </summary>
    public class TipoObjetoDAO
    {
        private static Database basededatos;

        /// <summary>
        /// Base de datos a utilizar
        /// </summary>
        private static Database Basededatos
        {
            get { return basededatos; }
            set { basededatos = value; }
        }

        /// <summary>
        /// Método que se dedicara a cargar los objetos que existen en el Sap
        /// </summary>
        /// <returns>Una lista con los objetos que existen en el Sap</returns>
        public static List<TipoObjetoVO> CargarObjetos()
        {
            // Only the first module of the assembly named by the "DI-API" app setting is searched
            // for types.
            Module[] misModulos=null;
            List<TipoObjetoVO> objetos=new List<TipoObjetoVO>();
            try
            {
                misModulos=Assembly.Load(AssemblyName.GetAssemblyName(ConfigurationManager.AppSettings["DI-API"])).GetModules();
                TipoObjetoVO tipoObjeto=null;
                Basededatos = DatabaseFactory.CreateDatabase();

                IDataReader miReader = basededatos.ExecuteReader(CommandType.StoredProcedure, "pau_ConsultarObjectTypes");
                Module modulo = misModulos[0];
                while (miReader.Read())
                {
                    tipoObjeto=new TipoObjetoVO();
                    tipoObjeto.Nombre=miReader.GetValue(0).ToString();
                    if (misModulos.Length>0)
                    {
                        // Each row's second column is matched against the names of the module's
                        // non-enum types. The first match supplies NombreCompleto. With no match,
                        // NombreCompleto keeps its default.
                        Type[] tipos=modulo.GetTypes();
                        foreach (Type type in tipos)
                        {
                            if(!type.IsEnum)
                                if (miReader.GetValue(1).ToString().Equals(type.Name))
                                {
                                    tipoObjeto.NombreCompleto=type.AssemblyQualifiedName;
                                    break;
                                }
                        }
                    }
                    tipoObjeto.TipoObjeto=TipoObjetoVO.TiposObjetos.Objeto.ToString();
                    objetos.Add(tipoObjeto);
                }
                miReader.Close();
            }
            catch (Exception ex)
            {
                // Callers get a plain Exception carrying the original's full text, not the
                // original exception type.
                throw new Exception(ex.ToString());
            }
            return objetos;
        }

        /// <summary>
        /// Método que se dedicara a cargar las tablas de usuario que existen en el Sap
        /// </summary>
        /// <returns>La lista recibida con las tablas de usuario que existen en el Sap</returns>
        public static List<TipoObjetoVO> CargarTablasUsuario(List<TipoObjetoVO> unosValores)
        {
            // Needs ConexionVO.Compania connected. Appends to the list it is given and returns
            // that same list.
            UserTables misTablas = ConexionVO.Compania.UserTables;
            UserTable esquema=null;
            TipoObjetoVO tipoObjeto;
            int numeroTablas = 0;
            try
            {
                while (misTablas.Count>numeroTablas)
                {
                     tipoObjeto = new TipoObjetoVO();
                    // Releases the previous UserTable before fetching the next, so at most one row
                    // object is held at a time. The finally releases the last one and the
                    // collection.
                    if (esquema != null)
                    {
                        Marshal.ReleaseComObject(esquema);
                    }
                    esquema = misTablas.Item(numeroTablas);
                    tipoObjeto.Nombre = esquema.TableName;
                    tipoObjeto.NombreCompleto = TipoObjetoVO.TiposObjetos.TablaUsuario.ToString();
                    tipoObjeto.TipoObjeto = TipoObjetoVO.TiposObjetos.TablaUsuario.ToString();
                    unosValores.Add(tipoObjeto);

                    numeroTablas+=1;
                }
            }
            catch (Exception e)
            {
                throw;
            }

            finally
            {
                Marshal.ReleaseComObject(misTablas);
                if (esquema != null)
                {
                    Marshal.ReleaseComObject(esquema);
                }
            }
            return unosValores;
        }

        /// <summary>
        /// Carga un objeto, buscando su información de acuerdo al nombre que le llegue.
        /// </summary>
        /// <param name="unObjeto">El TipoObjetoVO en el cual se almacena la información capturada en la busqueda.</param>
        /// <returns>Un objeto con la información capturada en la búsqueda.</returns>
        public static TipoObjetoVO ConsultarTipoObjeto(TipoObjetoVO unObjeto)
        {
            try
            {
                // Replaces the shared static Database field, so this also changes the one
                // CargarObjetos stored.
                basededatos = DatabaseFactory.CreateDatabase();
                DbCommand comando = Basededatos.GetStoredProcCommand("pau_Buscar_Relacion");
                basededatos.AddInParameter(comando, "@NOMBRE", DbType.String, unObjeto.Nombre);
                // If the procedure returns no row, ExecuteScalar gives null and ToString throws
                // NullReferenceException.
                unObjeto.NombreCompleto = basededatos.ExecuteScalar(comando).ToString();
            }
            catch (Exception ex)
            {
                throw;
            }
            return unObjeto;
        }
    }
}
