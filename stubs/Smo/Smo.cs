// Stand-in for the SMO members that ApplicationCommon.ExecuteFile calls: the served SMO needs
// Microsoft.Data.SqlClient, which cannot connect under Mono. It runs a script's GO-separated
// batches over the given connection, inside one transaction.
using System;
using System.Data;
using System.Data.SqlClient;
using System.Text.RegularExpressions;
using Microsoft.SqlServer.Management.Common;

namespace Microsoft.SqlServer.Management.Common
{
    public class ServerConnection
    {
        private readonly SqlConnection connection;
        private SqlTransaction transaction;

        public ServerConnection(SqlConnection sqlConnection)
        {
            connection = sqlConnection;
        }

        public void BeginTransaction()
        {
            if (connection.State != ConnectionState.Open)
            {
                connection.Open();
            }
            transaction = connection.BeginTransaction();
        }

        // Runs each batch between lines that hold only GO; returns the rows the batches affected.
        public int ExecuteNonQuery(string sqlCommand)
        {
            if (connection.State != ConnectionState.Open)
            {
                connection.Open();
            }
            int rows = 0;
            foreach (string batch in Regex.Split(sqlCommand, @"^\s*GO\s*$", RegexOptions.Multiline | RegexOptions.IgnoreCase))
            {
                if (batch.Trim().Length == 0)
                {
                    continue;
                }
                using (SqlCommand command = new SqlCommand(batch, connection, transaction))
                {
                    // A failing batch surfaces here as the SqlException itself, whereas SMO's
                    // ServerConnection.ExecuteNonQuery wraps such errors in
                    // ExecutionFailureException, so a caller that catches only that type lets this
                    // stub's failures through.
                    rows += Math.Max(0, command.ExecuteNonQuery());
                }
            }
            return rows;
        }

        public void CommitTransaction()
        {
            transaction.Commit();
            transaction = null;
        }

        public void RollBackTransaction()
        {
            transaction.Rollback();
            transaction = null;
        }

        public void Disconnect()
        {
            connection.Close();
        }
    }

    public class ExecutionFailureException : Exception
    {
        public ExecutionFailureException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}

namespace Microsoft.SqlServer.Management.Smo
{
    public class Server
    {
        public Server(ServerConnection serverConnection)
        {
            ConnectionContext = serverConnection;
        }

        public ServerConnection ConnectionContext { get; private set; }
    }
}
