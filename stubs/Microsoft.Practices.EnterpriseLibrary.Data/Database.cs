// Stand-in for Enterprise Library's Data Access block (Microsoft.Practices.EnterpriseLibrary.Data):
// only the members that the DAOs call, each one handed on to the configured ADO.NET provider.
using System;
using System.Data;
using System.Data.Common;
using System.Reflection;

namespace Microsoft.Practices.EnterpriseLibrary.Data
{
    /// <summary>
    /// Base de datos sobre un proveedor de ADO.NET. Un llamado sin transacción abre su propia conexión
    /// (un lector la conserva hasta cerrarse); con transacción se ejecuta sobre la conexión de ésta.
    /// </summary>
    public class Database
    {
        private readonly string cadenaConexion;
        private readonly DbProviderFactory proveedor;

        /// <summary>
        /// Database here is a concrete class with a public constructor, whereas Enterprise
        /// Library's Database is abstract and is built through a subclass such as SqlDatabase or
        /// GenericDatabase.
        /// </summary>
        public Database(string connectionString, DbProviderFactory dbProviderFactory)
        {
            cadenaConexion = connectionString;
            proveedor = dbProviderFactory;
        }

        public DbConnection CreateConnection()
        {
            DbConnection conexion = proveedor.CreateConnection();
            conexion.ConnectionString = cadenaConexion;
            return conexion;
        }

        public DbCommand GetStoredProcCommand(string storedProcedureName)
        {
            return CrearComando(CommandType.StoredProcedure, storedProcedureName);
        }

        public DbCommand GetSqlStringCommand(string query)
        {
            return CrearComando(CommandType.Text, query);
        }

        public void AddInParameter(DbCommand command, string name, DbType dbType, object value)
        {
            AgregarParametro(command, name, dbType, 0, ParameterDirection.Input, value);
        }

        public void AddOutParameter(DbCommand command, string name, DbType dbType, int size)
        {
            AgregarParametro(command, name, dbType, size, ParameterDirection.Output, DBNull.Value);
        }

        public object GetParameterValue(DbCommand command, string name)
        {
            return command.Parameters[name].Value;
        }

        public int ExecuteNonQuery(DbCommand command)
        {
            return Ejecutar(command, null, c => c.ExecuteNonQuery());
        }

        public int ExecuteNonQuery(DbCommand command, DbTransaction transaction)
        {
            return Ejecutar(command, transaction, c => c.ExecuteNonQuery());
        }

        public int ExecuteNonQuery(DbTransaction transaction, string storedProcedureName, params object[] parameterValues)
        {
            return EjecutarProcedimiento(transaction, storedProcedureName, parameterValues, c => c.ExecuteNonQuery());
        }

        public object ExecuteScalar(DbCommand command)
        {
            return Ejecutar(command, null, c => c.ExecuteScalar());
        }

        public object ExecuteScalar(DbTransaction transaction, string storedProcedureName, params object[] parameterValues)
        {
            return EjecutarProcedimiento(transaction, storedProcedureName, parameterValues, c => c.ExecuteScalar());
        }

        public IDataReader ExecuteReader(DbCommand command)
        {
            DbConnection conexion = CreateConnection();
            try
            {
                conexion.Open();
                command.Connection = conexion;
                return command.ExecuteReader(CommandBehavior.CloseConnection);
            }
            catch
            {
                conexion.Close();
                throw;
            }
        }

        public IDataReader ExecuteReader(CommandType commandType, string commandText)
        {
            return ExecuteReader(CrearComando(commandType, commandText));
        }

        public DataSet ExecuteDataSet(DbCommand command)
        {
            return Ejecutar(command, null, LlenarDataSet);
        }

        public DataSet ExecuteDataSet(string storedProcedureName, params object[] parameterValues)
        {
            return EjecutarProcedimiento(null, storedProcedureName, parameterValues, LlenarDataSet);
        }

        public DataSet ExecuteDataSet(DbTransaction transaction, string storedProcedureName, params object[] parameterValues)
        {
            return EjecutarProcedimiento(transaction, storedProcedureName, parameterValues, LlenarDataSet);
        }

        private DbCommand CrearComando(CommandType tipo, string texto)
        {
            DbCommand comando = proveedor.CreateCommand();
            comando.CommandType = tipo;
            comando.CommandText = texto;
            return comando;
        }

        private static void AgregarParametro(DbCommand command, string name, DbType dbType, int size, ParameterDirection direction, object value)
        {
            DbParameter parametro = command.CreateParameter();
            parametro.ParameterName = name;
            parametro.DbType = dbType;
            parametro.Size = size;
            parametro.Direction = direction;
            parametro.Value = value ?? DBNull.Value;
            command.Parameters.Add(parametro);
        }

        private DataSet LlenarDataSet(DbCommand command)
        {
            DataSet datos = new DataSet();
            DbDataAdapter adaptador = proveedor.CreateDataAdapter();
            adaptador.SelectCommand = command;
            adaptador.Fill(datos);
            return datos;
        }

        private T Ejecutar<T>(DbCommand command, DbTransaction transaction, Func<DbCommand, T> accion)
        {
            if (transaction != null)
            {
                command.Connection = transaction.Connection;
                command.Transaction = transaction;
                return accion(command);
            }
            using (DbConnection conexion = CreateConnection())
            {
                conexion.Open();
                command.Connection = conexion;
                return accion(command);
            }
        }

        /// <summary>
        /// Descubre los parámetros del procedimiento con el constructor de comandos del proveedor
        /// y les asigna, en orden, los valores de entrada.
        /// </summary>
        private T EjecutarProcedimiento<T>(DbTransaction transaction, string storedProcedureName, object[] parameterValues, Func<DbCommand, T> accion)
        {
            return Ejecutar(GetStoredProcCommand(storedProcedureName), transaction, comando =>
            {
                // Parameters are discovered again on every call through the provider's command
                // builder, whereas Enterprise Library caches discovered parameters.
                Type constructor = proveedor.CreateCommandBuilder().GetType();
                constructor.GetMethod("DeriveParameters", BindingFlags.Public | BindingFlags.Static, null, new Type[] { comando.GetType() }, null)
                    .Invoke(null, new object[] { comando });
                int indice = 0;
                foreach (DbParameter parametro in comando.Parameters)
                {
                    // Values fill the parameters that are neither Output nor ReturnValue, in
                    // order, and surplus or missing values are silently ignored; Enterprise
                    // Library instead throws InvalidOperationException when the number of values
                    // does not match the parameters.
                    if (parametro.Direction != ParameterDirection.ReturnValue && parametro.Direction != ParameterDirection.Output && indice < parameterValues.Length)
                    {
                        parametro.Value = parameterValues[indice++] ?? DBNull.Value;
                    }
                }
                return accion(comando);
            });
        }
    }
}
