/*
 * Opens and closes one SAPbobsCOM company connection that is shared through the static
 * ConexionVO.Compania. ConectarCompania builds and configures a CompanyClass from appSettings when
 * none exists yet or its Server is empty. It then connects only if the object is not already
 * connected, and reuses a live connection otherwise. DesconectarCompania works on that same
 * object, so ConectarCompania must have run first.
 */
using System;
using com.brimerel.lanbeVex.SAP.Componentes.Integracion.Modelo.VOs;
using SAPbobsCOM;
using System.Configuration;

namespace com.brimerel.lanbeVex.SAP.Componentes.Integracion.Modelo.DAOs
{
    static class ConexionDAO
    {

        public static bool ConectarCompania()
        {
            try
            {
                // Short-circuit evaluation keeps Server from being read when Compania is null; an
                // empty Server is treated as not configured.
                if (ConexionVO.Compania == null || ConexionVO.Compania.Server.Equals(""))
                {
                    ConexionVO.Compania = new CompanyClass();
                    ConexionVO.Compania.CompanyDB = ConfigurationManager.AppSettings["Compañia"];
                    ConexionVO.Compania.DbPassword = ConfigurationManager.AppSettings["PasswordBD"];
                    ConexionVO.Compania.DbUserName = ConfigurationManager.AppSettings["UsuarioBD"];
                    ConexionVO.Compania.language = BoSuppLangs.ln_English;
                    ConexionVO.Compania.Password = ConfigurationManager.AppSettings["Password"];
                    ConexionVO.Compania.Server = ConfigurationManager.AppSettings["Servidor"];
                    ConexionVO.Compania.UserName = ConfigurationManager.AppSettings["Usuario"];
                    // Convert.ToBoolean returns false for a missing key, accepts "true"/"false" in
                    // any case and throws FormatException on any other text.
                    ConexionVO.Compania.UseTrusted = Convert.ToBoolean(ConfigurationManager.AppSettings["Confianza"]);
                    // Only the exact text "MSSQL" sets dst_MSSQL2005; any other value leaves
                    // DbServerType at the object's default.
                    if (ConfigurationManager.AppSettings["TipoServidor"].Equals("MSSQL"))
                    {
                        ConexionVO.Compania.DbServerType = BoDataServerTypes.dst_MSSQL2005;
                    }
                }
                if (!ConexionVO.Compania.Connected)
                {
                    int retorno = ConexionVO.Compania.Connect();
                    // Connect returns 0 on success; any other code becomes an exception carrying
                    // GetLastErrorDescription, so callers never get false from a failed connect.
                    if (retorno != 0)
                    {
                        String msg = ConexionVO.Compania.GetLastErrorDescription();
                        throw new Exception(msg);
                    }
                }
                return ConexionVO.Compania.Connected;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        internal static bool DesconectarCompania()
        {
            ConexionVO.Compania.Disconnect();
            // Reports Connected after disconnecting, so false here means the disconnect took
            // effect.
            return ConexionVO.Compania.Connected;
        }
    }
}
