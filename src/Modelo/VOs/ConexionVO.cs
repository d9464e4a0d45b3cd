using SAPbobsCOM;

namespace com.brimerel.lanbeVex.SAP.Componentes.Integracion.Modelo.VOs
{
    /// <summary>
    /// Esta clase sirve para almacenar una compania del SAP.
    /// </summary>
    public static class ConexionVO
    {
        /// <summary>
        /// Compañía para controlar los datos de conexgión a SAP.
        /// </summary>
        private static SAPbobsCOM.Company compania;

        /// <summary>
        /// La compañía que hace parte de la clase.
        /// </summary>
        public static SAPbobsCOM.Company Compania
        {
            get { return ConexionVO.compania; }
            // One company is shared by the whole process. Assigning a new one replaces it for
            // every caller, and the previous one is not disconnected here.
            set { ConexionVO.compania = value; }
        }
    }
}
