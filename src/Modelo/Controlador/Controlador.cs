/*
 * Gives the rest of the program one static entry point to the data layer: every method passes its
 * arguments straight to a DAO and returns that DAO's result unchanged. The class keeps no state of
 * its own. TipoObjetoDAO and TipoPropiedadDAO build a fresh Database from DatabaseFactory on each
 * call and run stored procedures. Their errors are either rethrown or rewrapped, so failures reach
 * the caller as exceptions. The user-table path instead reads the SAP company held in
 * ConexionVO.Compania, which must already be set.
 */
using System.Collections.Generic;
using com.brimerel.lanbeVex.SAP.Componentes.Integracion.Modelo.VOs;
using com.brimerel.lanbeVex.SAP.Componentes.Integracion.Modelo.DAOs;
using System.Data;

namespace com.brimerel.lanbeVex.SAP.Componentes.Integracion.Modelo.Controlador
{
    public class Controlador
    {
        #region Conexion
        /// <summary>
        /// Método para conectar a la compañía
        /// </summary>
        public static bool ConectarCompania()
        {
            return ConexionDAO.ConectarCompania();
        }

        /// <summary>
        /// Método para desconectarse a la compañía
        /// </summary>
        public static bool DesconectarCompania()
        {
            return ConexionDAO.DesconectarCompania();
        }
        #endregion
        #region Tipo
        /// <summary>
        /// This is the only method here that takes a transaction, and it passes it through
        /// untouched, so committing or rolling it back stays with the caller.
        /// </summary>
        public static TipoVO BuscarTipo(TipoVO unTipo, System.Data.Common.DbTransaction unaTransaccion)
        {
            return TipoDAO.BuscarTipo(unTipo, unaTransaccion);
        }
        #endregion
        #region Origen de Datos

        /// <summary>
        /// Crea un Origen de Datos para el sistema.
        /// </summary>
        /// <param name="unOrigenDatos">El Origen de Datos a guardar</param>
        /// <returns>TRUE - En caso positivo. FALSE - En caso negativo. Excepción - En caso de problemas de conexión o similares.</returns>
        public static bool CrearOrigenDatos(OrigenDatosVO unOrigenDatos)
        {
            return OrigenDatosDAO.CrearOrigenDatos(unOrigenDatos);
        }

        public static bool ActualizarOrigenDatos(OrigenDatosVO unOrigenDatos)
        {   
            return OrigenDatosDAO.ActualizarOrigenDatos(unOrigenDatos);
        }

        public static OrigenDatosVO BuscarOrigenDatos(OrigenDatosVO unOrigenDatos)
        {
            return OrigenDatosDAO.BuscarOrigenDatos(unOrigenDatos);
        }

        public static DataSet ConsultarOrigenDatos(OrigenDatosVO unOrigenDatos)
        {
            return OrigenDatosDAO.ConsultarOrigenDatos(unOrigenDatos);
        }

        public static Dictionary<string, ObjetoVO> ObtenerObjetosOrigenDatos(OrigenDatosVO unOrigenDatos)
        {
            return OrigenDatosDAO.ObtenerObjetosOrigenDatos(unOrigenDatos);
        }

        public static string ObtenerContraseñaOrigenDatos(OrigenDatosVO unOrigenDatos)
        {
            return OrigenDatosDAO.ObtenerContraseñaOrigenDatos(unOrigenDatos);
        }

        public static string ObtenerUsuarioOrigenDatos(OrigenDatosVO unOrigenDatos)
        {
            return OrigenDatosDAO.ObtenerUsuarioOrigenDatos(unOrigenDatos);
        }

        public static List<string>  ConsultarOrigenes(OrigenDatosVO unOrigenDatos)
        {
            return OrigenDatosDAO.ConsultarOrigenes(unOrigenDatos);
        }
        #endregion
        #region Sincronizacion
        public static IDataReader ConsultarArbol()
        {
            // The data reader is returned as is, so the caller owns it and must close it when done
            // reading.
            return SincronizacionDAO.ConsultarArbol();
        }

        public static bool ContieneCamposUsuario(string unObjeto)
        {
            // The DAO runs pau_BuscarUDF and converts the scalar to an int, then to a bool. A
            // result of 3 gives true and 0 gives false. A null result, meaning no row, also gives
            // false, and any error is rewrapped as a new Exception built from the original's text.
            return TipoPropiedadDAO.ContieneCamposUsuario(unObjeto);
        }
        #endregion
        #region Propiedad
        public static List<TipoPropiedadVO> ConsultarPropiedades(TipoObjetoVO unObjeto)
        {
            // Reads one item per row from pau_TraerPropiedades for the object's Nombre: name,
            // type, property type and a required flag. The flag arrives as text, so "1" becomes
            // true and "0" false. CargarPropiedades below calls the same DAO method.
            return TipoPropiedadDAO.ConsultarPropiedades(unObjeto);
        }

        #endregion
        #region TipoObjeto
        public static List<TipoObjetoVO> CargarObjetos()
        {
            // Loads the assembly whose path is set under the DI-API app setting and takes its
            // first module. For each row of pau_ConsultarObjectTypes, it compares column 1 with
            // the names of that module's non-enum types. On a match, NombreCompleto gets the
            // type's assembly-qualified name. Without a match, NombreCompleto is left unset. Every
            // entry is tagged as Objeto.
            return TipoObjetoDAO.CargarObjetos();
        }

        public static List<TipoObjetoVO> CargarTablasUsuario(List<TipoObjetoVO> unosValores)
        {
            // Adds to and returns the same list it receives, so the caller's list grows. Each SAP
            // user table from ConexionVO.Compania becomes one entry, with both NombreCompleto and
            // TipoObjeto set to TablaUsuario. The COM objects are released in a finally block.
            return TipoObjetoDAO.CargarTablasUsuario(unosValores);
        }

        public static List<TipoPropiedadVO> CargarCamposTablasUsuario(TipoObjetoVO unObjeto)
        {
            // Rows come from pau_BuscarCamposUDF for the table's Nombre. Each field is tagged
            // CampoUsuario, and Obligatorio is not set.
            return TipoPropiedadDAO.CargarCamposUsuario(unObjeto);
        }
        #endregion
        

        public static string AlmacenarSincronizacion(SincronizacionVO unaSincronizacion)
        {
            return SincronizacionDAO.AlmacenarSincronizacion(unaSincronizacion);
        }

        public static SincronizacionVO ConsultarSincronizacion(SincronizacionVO unaSincronizacion)
        {
            return SincronizacionDAO.ConsultarSincronizacion(unaSincronizacion);
        }

        public static int BorrarSincronizacion(SincronizacionVO unaSincronizacion)
        {
            return SincronizacionDAO.BorrarSincronizacion(unaSincronizacion);
        }

        public static DataSet ConsultarSincronizaciones(string unCriterio, string unParametro)
        {
            return SincronizacionDAO.ConsultarSincronizaciones(unCriterio, unParametro);
        }

        public static List<TipoPropiedadVO> ObtenerCamposUsuario(string unObjeto, List<TipoPropiedadVO> unaLista)
        {
           return unaLista; 
        }


        /// <summary>
        /// Carga un objeto, buscando su información de acuerdo al nombre que le llegue.
        /// </summary>
        /// <param name="unObjeto">El TipoObjetoVO en el cual se almacena la información capturada en la busqueda.</param>
        /// <returns>Un TipoObjetoVO con la información capturada en la búsqueda.</returns>
        public static TipoObjetoVO ConsultarTipoObjeto(TipoObjetoVO unObjeto)
        {
            // Updates and returns the same instance, with NombreCompleto taken from the scalar of
            // pau_Buscar_Relacion for Nombre. The procedure must return a value for the name,
            // because a null scalar makes the ToString call throw.
            return TipoObjetoDAO.ConsultarTipoObjeto(unObjeto);
        }

        /// <summary>
        /// Método que obtendrá los objetos dependientes de otro objeto al hacer mas de un menú anidado
        /// </summary>
        /// <param name="miObjetoPropiedad">Propiedad que nos representa el objeto que queremos consultar</param>
        /// <returns>Un TipoPropiedadVO que contiene la información del objeto dependiente a los menús</returns>
        public static TipoPropiedadVO ConsultarObjetosDependientes(TipoPropiedadVO miObjetoPropiedad)
        {

            // Sends PropiedadAsociada and Tipo to pau_ConsultarDependienteTablaRelacion and
            // overwrites TipoPropiedad and Nombre on the same instance. With several rows the last
            // one wins, and with none the instance comes back unchanged.
            return TipoPropiedadDAO.ConsultarObjetosDependientes(miObjetoPropiedad);
        }


        public static List<TipoPropiedadVO> CargarPropiedades(TipoObjetoVO miTipoObjeto)
        {
            return TipoPropiedadDAO.ConsultarPropiedades(miTipoObjeto);
        }


        public static string ConsultarNombreEstado(SincronizacionVO unaSincronizacionVO)
        {
            return SincronizacionDAO.ConsultarNombreEstado(unaSincronizacionVO);
        }

        public static IDataReader ConsultarNombreSincronizaciones(SincronizacionVO unaSincronizacion)
        {
            return SincronizacionDAO.ConsultarNombreSincronizaciones(unaSincronizacion);
        }

        public static void ConfigurarSincronizacion(SincronizacionVO unaSincronizacion)
        {
            SincronizacionDAO.ConfigurarSincronizacion(unaSincronizacion);
        }

        public static string ActualizarEstadoSincronizacion(SincronizacionVO unaSincronizacion)
        {
            return SincronizacionDAO.ActualizarEstadoSincronizacion(unaSincronizacion);
        }

        public static SincronizacionVO CargarObjetosSincronizacionIniciada(ObjetoVO unObjeto, string unaOperacion, string miSentido)
        {
            return ObjetoDAO.CargarObjetosSincronizacionIniciada(unObjeto, unaOperacion, miSentido);
        }

        public static TipoPropiedadVO ConsultarObjetosDependientesCadenaCompleta(TipoPropiedadVO miObjetoPropiedad)
        {
           // Follows the same last-row-wins pattern, but uses pau_ConsultarDependienteCadenaVO
           // with the @wNOMBRE parameter, and rewraps errors instead of rethrowing them.
           return TipoPropiedadDAO.ConsultarObjetosDependientesCadenaCompleta(miObjetoPropiedad);
        }

        public static void AlmacenarLog(LogVO unLog)
        {
            LogDAO.AdicionarLog(unLog);
        }

        public static IDataReader ConsultarLog(LogVO unLog)
        {
            return LogDAO.ConsultarLog(unLog);
        }


        public static SincronizacionVO CargarObjetosReSincronizar(ObjetoVO unObjeto, string unaOperacion, string unSentido)
        {
            return ObjetoDAO.CargarObjetosReSincronizar(unObjeto, unaOperacion, unSentido);
        }

        public static string ObtenerObjetoCorrespondiente(string unNombreObjeto, string unNombreOperacion)
        {
            return ObjetoDAO.ObtenerObjetoCorrespondiente(unNombreObjeto, unNombreOperacion);
        }

        public static bool ObtenerCadenaConexion(OrigenDatosVO unOrigenDatos)
        {
            return OrigenDatosDAO.ObtenerCadenaConexion(unOrigenDatos);
        }

        public static PropiedadVO ObtenerValorAsociado(PropiedadVO unaPropiedad)
        {
            return PropiedadDAO.ObtenerValorAsociado(unaPropiedad);
        }
    }
}
