/*
 * Defines a provider-neutral contract for running commands against a database through the
 * System.Data interfaces. It exposes the connection, its provider kind and its open state, along
 * with adapters and transactions. Commands run through overload families grouped by result: an int
 * from non-query or DataSet calls, a DataTable, a data reader, a scalar object, or an XmlReader.
 * Within each family, overloads vary by whether a CommandType is given, whether a
 * QueryParameterArray supplies parameters, and, for fills, which DataSet, DataTable or table name
 * receives the rows.
 */
using System.Data;
using System.Xml;

namespace GalneRia.Database
{
    public interface IDataAccess
    {
        /// <summary>
        /// Text of the most recent error; read-only here, so only the implementation sets it.
        /// </summary>
        string LastError { get; }
        DBProviderTypes DBProviderType { get; }
        /// <summary>
        /// Typed as IDbConnection, so callers reach the connection without knowing its concrete
        /// class.
        /// </summary>
        IDbConnection DBConnection { get; }

        /// <summary>
        /// Builds an adapter from raw select text; the next overload takes a prepared command
        /// instead.
        /// </summary>
        IDataAdapter GetDataAdapter(string selectCommandText);
        IDataAdapter GetDataAdapter(IDbCommand selectCommand);

        /// <summary>
        /// Returns the standard IDbTransaction, so callers commit or roll back through that
        /// interface.
        /// </summary>
        IDbTransaction BeginTransaction();

        void Open();
        void Close();
        void Dispose();

        /// <summary>
        /// Lets callers check the connection state before calling Open or issuing commands.
        /// </summary>
        bool IsClosed { get; }

        /// <summary>
        /// The non-query overloads differ only in whether a command type and parameters are passed.
        /// </summary>
        int ExecuteNonQuery(System.Data.CommandType commandType, string commandText);

        int ExecuteNonQuery(string commandText);

        int ExecuteNonQuery(string commandText, QueryParameterArray commandParameters);

        int ExecuteNonQuery(System.Data.CommandType commandType, string commandText, QueryParameterArray commandParameters);

        /// <summary>
        /// These overloads take no target DataSet; the int is all they return.
        /// </summary>
        int ExecuteDataSet(System.Data.CommandType commandType, string commandText);

        int ExecuteDataSet(string commandText);

        int ExecuteDataSet(System.Data.CommandType commandType, string commandText, QueryParameterArray commandParameters);

        int ExecuteDataSet(string commandText, QueryParameterArray commandParameters);


        /// <summary>
        /// The tableName sets the name of the table that the fill produces.
        /// </summary>
        int ExecuteDataSet(System.Data.CommandType commandType, string commandText, string tableName);

        int ExecuteDataSet(string commandText, string tableName);

        int ExecuteDataSet(System.Data.CommandType commandType, string commandText, QueryParameterArray commandParameters, string tableName);

        int ExecuteDataSet(string commandText, QueryParameterArray commandParameters, string tableName);


        /// <summary>
        /// These fill a DataSet the caller supplies, so the results land where the caller can read
        /// them.
        /// </summary>
        int ExecuteDataSet(System.Data.CommandType commandType, string commandText, System.Data.DataSet ds);

        int ExecuteDataSet(string commandText, System.Data.DataSet ds);

        int ExecuteDataSet(System.Data.CommandType commandType, string commandText, QueryParameterArray commandParameters, System.Data.DataSet ds);

        int ExecuteDataSet(string commandText, QueryParameterArray commandParameters, System.Data.DataSet ds);


        /// <summary>
        /// Combines a caller's DataSet with a table name for the receiving table.
        /// </summary>
        int ExecuteDataSet(System.Data.CommandType commandType, string commandText, System.Data.DataSet ds, string tableName);

        int ExecuteDataSet(string commandText, System.Data.DataSet ds, string tableName);

        int ExecuteDataSet(System.Data.CommandType commandType, string commandText, QueryParameterArray commandParameters, System.Data.DataSet ds, string tableName);

        int ExecuteDataSet(string commandText, QueryParameterArray commandParameters, System.Data.DataSet ds, string tableName);


        /// <summary>
        /// Returns the table; the overloads with a dataTable argument take the table to fill from
        /// the caller.
        /// </summary>
        System.Data.DataTable ExecuteDataTable(string commandText);

        System.Data.DataTable ExecuteDataTable(System.Data.CommandType commandType, string commandText);

        System.Data.DataTable ExecuteDataTable(System.Data.CommandType commandType, string commandText, DataTable dataTable);

        System.Data.DataTable ExecuteDataTable(string commandText, QueryParameterArray commandParameters);

        System.Data.DataTable ExecuteDataTable(string commandText, DataTable dataTable);

        System.Data.DataTable ExecuteDataTable(string commandText, QueryParameterArray commandParameters, DataTable dataTable);

        System.Data.DataTable ExecuteDataTable(System.Data.CommandType commandType, string commandText, QueryParameterArray commandParameters);

        System.Data.DataTable ExecuteDataTable(System.Data.CommandType commandType, string commandText, QueryParameterArray commandParameters, DataTable dataTable);


        /// <summary>
        /// The returned IDataReader is forward-only; the caller should close it when finished.
        /// </summary>
        System.Data.IDataReader ExecuteReader(System.Data.CommandType commandType, string commandText);

        System.Data.IDataReader ExecuteReader(string commandText);

        System.Data.IDataReader ExecuteReader(System.Data.CommandType commandType, string commandText, QueryParameterArray commandParameters);

        System.Data.IDataReader ExecuteReader(string commandText, QueryParameterArray commandParameters);

        /// <summary>
        /// Only this overload takes a CommandBehavior, such as CloseConnection or SingleRow.
        /// </summary>
        System.Data.IDataReader ExecuteReader(System.Data.CommandBehavior behavior, System.Data.CommandType commandType, string commandText, QueryParameterArray commandParameters);


        /// <summary>
        /// Returns object, so the caller casts the result and may need to handle null or DBNull.
        /// </summary>
        object ExecuteScalar(System.Data.CommandType commandType, string commandText);

        object ExecuteScalar(string commandText);

        object ExecuteScalar(System.Data.CommandType commandType, string commandText, QueryParameterArray commandParameters);

        object ExecuteScalar(string commandText, QueryParameterArray commandParameters);


        /// <summary>
        /// These overloads return an XmlReader over the command's output, which the caller reads
        /// and closes.
        /// </summary>
        XmlReader ExecuteXmlReader(CommandType commandType, string commandText);

        XmlReader ExecuteXmlReader(string commandText);

        XmlReader ExecuteXmlReader(CommandType commandType, string commandText, QueryParameterArray commandParameters);

        XmlReader ExecuteXmlReader(string commandText, QueryParameterArray commandParameters);
    }
}
