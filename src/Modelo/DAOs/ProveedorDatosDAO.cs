using com.brimerel.lanbeVex.SAP.Componentes.Integracion.Modelo.VOs;
using System.Data;

namespace com.brimerel.lanbeVex.SAP.Componentes.Integracion.Modelo.DAOs
{
    /// <summary>
    /// Both readers return the Datos of the provider they are given. Passing a null provider throws
    /// NullReferenceException.
    /// </summary>
    class ProveedorDatosDAO
    {
        /// <summary>
        /// Devuelve los datos del proveedor de datos seleccionado.
        /// </summary>
        /// <param name="unProveedorDatos">El prooveedor de datos seleccionado</param>
        private static DataSet LeerEsquema(ProveedorDatosVO unProveedorDatos)
        {
            return unProveedorDatos.Datos;
        }

        /// <summary>
        /// Devuelve los datos del proveedor de datos seleccionado.
        /// </summary>
        /// <param name="unProveedorDatos">El prooveedor de datos seleccionado</param>
        private static DataSet EnviarDatos(ProveedorDatosVO unProveedorDatos)
        {
            return unProveedorDatos.Datos;
        }

        private static string RecibirDatos(DataSet unosDatos)
        {
            return "";
        }
    }
}
