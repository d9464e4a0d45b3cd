// Stand-in for Enterprise Library's Data Access block (Microsoft.Practices.EnterpriseLibrary.Data),
// which the package registry does not serve. It reads the same configuration and hands the work on to ADO.NET.
using System.Configuration;
using System.Data.Common;
using Microsoft.Practices.EnterpriseLibrary.Data.Configuration;

namespace Microsoft.Practices.EnterpriseLibrary.Data
{
    /// <summary>
    /// Crea la base de datos que nombra el atributo defaultDatabase de la sección dataConfiguration.
    /// </summary>
    public static class DatabaseFactory
    {
        public static Database CreateDatabase()
        {
            DatabaseSettings configuracion = (DatabaseSettings)ConfigurationManager.GetSection(DatabaseSettings.SectionName);
            ConnectionStringSettings cadena = ConfigurationManager.ConnectionStrings[configuracion.DefaultDatabase];
            // Always a plain Database here; Enterprise Library returns provider subclasses such as
            // SqlDatabase.
            return new Database(cadena.ConnectionString, DbProviderFactories.GetFactory(cadena.ProviderName));
        }
    }
}

namespace Microsoft.Practices.EnterpriseLibrary.Data.Configuration
{
    /// <summary>
    /// Sección dataConfiguration del archivo de configuración.
    /// </summary>
    public class DatabaseSettings : ConfigurationSection
    {
        public const string SectionName = "dataConfiguration";

        [ConfigurationProperty("defaultDatabase", IsRequired = true)]
        public string DefaultDatabase
        {
            get { return (string)this["defaultDatabase"]; }
        }
    }
}
