// Stand-in for SAP Business One's DI API (SAPbobsCOM), a COM library of the SAP host program that
// can't be had here. Only the members this library calls: the company connects to its database
// (MariaDB, through MySqlConnector) and reads its user tables and their fields from there.
using System;
using System.Collections.Generic;
using MySqlConnector;

namespace SAPbobsCOM
{
    public enum BoSuppLangs { ln_English }

    public enum BoDataServerTypes { dst_MSSQL2005 }

    public enum BoObjectTypes { BoRecordset, BoBridge }

    public enum BoFieldTypes { db_Alpha, db_Numeric, db_Float, db_Date, db_Memo }

    public interface Company
    {
        string Server { get; set; }
        string CompanyDB { get; set; }
        string DbUserName { get; set; }
        string DbPassword { get; set; }
        string UserName { get; set; }
        string Password { get; set; }
        bool UseTrusted { get; set; }
        BoSuppLangs language { get; set; }
        BoDataServerTypes DbServerType { get; set; }
        bool Connected { get; }
        UserTables UserTables { get; }
        int Connect();
        void Disconnect();
        string GetLastErrorDescription();
        object GetBusinessObject(BoObjectTypes Object);
    }

    public class CompanyClass : Company
    {
        private MySqlConnection conexion;
        private string ultimoError = "";

        public CompanyClass()
        {
            Server = "";
        }

        public string Server { get; set; }
        public string CompanyDB { get; set; }
        public string DbUserName { get; set; }
        public string DbPassword { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public bool UseTrusted { get; set; }
        public BoSuppLangs language { get; set; }
        public BoDataServerTypes DbServerType { get; set; }

        public bool Connected
        {
            get { return conexion != null; }
        }

        /// <summary>
        /// Connect opens a MariaDB connection from Server, CompanyDB, DbUserName and DbPassword
        /// only, ignoring UserName, Password, UseTrusted, language and DbServerType. Every failure
        /// returns -1 and keeps the exception message for GetLastErrorDescription, whereas the DI
        /// API logs on to the company with UserName and Password and returns its own error code.
        /// </summary>
        public int Connect()
        {
            MySqlConnectionStringBuilder cadena = new MySqlConnectionStringBuilder();
            cadena.Server = Server;
            cadena.Database = CompanyDB;
            cadena.UserID = DbUserName;
            cadena.Password = DbPassword;
            MySqlConnection nueva = new MySqlConnection(cadena.ConnectionString);
            try
            {
                nueva.Open();
            }
            catch (Exception ex)
            {
                nueva.Dispose();
                ultimoError = ex.Message;
                return -1;
            }
            conexion = nueva;
            ultimoError = "";
            return 0;
        }

        public void Disconnect()
        {
            if (conexion != null)
            {
                conexion.Dispose();
                conexion = null;
            }
        }

        public string GetLastErrorDescription()
        {
            return ultimoError;
        }

        /// <summary>Las tablas de la base de la compañía cuyo nombre empieza por @.</summary>
        public UserTables UserTables
        {
            get
            {
                List<UserTable> tablas = new List<UserTable>();
                foreach (object[] fila in Consultar("SELECT TABLE_NAME FROM information_schema.TABLES WHERE TABLE_SCHEMA = DATABASE() AND TABLE_NAME LIKE '@%' ORDER BY TABLE_NAME", null))
                {
                    tablas.Add(new UserTable(fila[0].ToString().Substring(1)));
                }
                return new UserTables(tablas);
            }
        }

        public object GetBusinessObject(BoObjectTypes Object)
        {
            if (Object == BoObjectTypes.BoBridge)
            {
                return new SBObob(this);
            }
            // Any type other than BoBridge, BoRecordset included, gives an empty Recordset with no
            // DoQuery, whereas the DI API's Recordset runs queries through DoQuery.
            return new Recordset(new List<Field>());
        }

        internal List<object[]> Consultar(string sql, string tabla)
        {
            List<object[]> filas = new List<object[]>();
            using (MySqlCommand comando = new MySqlCommand(sql, conexion))
            {
                comando.Parameters.AddWithValue("@tabla", tabla);
                using (MySqlDataReader lector = comando.ExecuteReader())
                {
                    while (lector.Read())
                    {
                        object[] fila = new object[lector.FieldCount];
                        lector.GetValues(fila);
                        filas.Add(fila);
                    }
                }
            }
            return filas;
        }
    }

    public class UserTables
    {
        private readonly List<UserTable> tablas;

        internal UserTables(List<UserTable> unasTablas)
        {
            tablas = unasTablas;
        }

        public int Count
        {
            get { return tablas.Count; }
        }

        public UserTable Item(int index)
        {
            return tablas[index];
        }
    }

    public class UserTable
    {
        internal UserTable(string nombre)
        {
            TableName = nombre;
        }

        public string TableName { get; private set; }
    }

    public class SBObob
    {
        private readonly CompanyClass compania;

        internal SBObob(CompanyClass unaCompania)
        {
            compania = unaCompania;
        }

        /// <summary>Un registro por columna de la tabla: su nombre, con el tipo de SAP que le corresponde.</summary>
        public Recordset GetTableFieldList(string TableName)
        {
            List<Field> campos = new List<Field>();
            foreach (object[] fila in compania.Consultar("SELECT COLUMN_NAME, DATA_TYPE FROM information_schema.COLUMNS WHERE TABLE_SCHEMA = DATABASE() AND TABLE_NAME = @tabla ORDER BY ORDINAL_POSITION", TableName))
            {
                campos.Add(new Field(fila[0].ToString(), TipoCampo(fila[1].ToString())));
            }
            return new Recordset(campos);
        }

        private static BoFieldTypes TipoCampo(string tipoColumna)
        {
            switch (tipoColumna.ToLowerInvariant())
            {
                case "tinyint": case "smallint": case "mediumint": case "int": case "bigint":
                    return BoFieldTypes.db_Numeric;
                case "decimal": case "float": case "double":
                    return BoFieldTypes.db_Float;
                case "date": case "datetime": case "timestamp": case "time":
                    return BoFieldTypes.db_Date;
                case "text": case "mediumtext": case "longtext":
                    return BoFieldTypes.db_Memo;
                default:
                    return BoFieldTypes.db_Alpha;
            }
        }
    }

    public class Recordset
    {
        private readonly List<Field> registros;
        private int posicion;

        internal Recordset(List<Field> unosRegistros)
        {
            registros = unosRegistros;
        }

        public bool EoF
        {
            get { return posicion >= registros.Count; }
        }

        public Fields Fields
        {
            get { return new Fields(registros[posicion]); }
        }

        public void MoveFirst()
        {
            posicion = 0;
        }

        public void MoveNext()
        {
            posicion++;
        }
    }

    public class Fields
    {
        private readonly Field campo;

        internal Fields(Field unCampo)
        {
            campo = unCampo;
        }

        /// <summary>
        /// Item ignores Index and always gives the row's single value, the column name, whereas in
        /// the DI API the index selects the field at that position in the row.
        /// </summary>
        public Field Item(int Index)
        {
            return campo;
        }
    }

    public class Field
    {
        internal Field(object valor, BoFieldTypes tipo)
        {
            Value = valor;
            Type = tipo;
        }

        public object Value { get; private set; }

        public BoFieldTypes Type { get; private set; }
    }
}
