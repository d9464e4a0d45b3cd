/*
 * Wraps a DataSet that is null until a caller assigns Datos.
 */
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Data;

namespace com.brimerel.lanbeVex.SAP.Componentes.Integracion.Modelo.VOs
{
    public class ProveedorDatosVO
    { 
         private DataSet datos;

         public DataSet Datos
         {
             get { return datos; }
             set { datos = value; }
         }
    }
}
