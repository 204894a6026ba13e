// Stands in for SMO's Microsoft.SqlServer.Management.Smo.Database (SQL Server Management
// Objects); here a PostgreSQL database reached through Npgsql.
using System;
using System.Data;
using Microsoft.SqlServer.Management.Common;
using Npgsql;

namespace Microsoft.SqlServer.Management.Smo
{
	/// <summary>
	/// One database of a server. Each property reads its value from the server when asked.
	/// </summary>
	public class Database
	{
		readonly ServerConnection connection;

		internal Database(ServerConnection connection, string name)
		{
			this.connection = connection;
			Name = name;
		}

		/// <summary>
		/// The database's name.
		/// </summary>
		public string Name { get; private set; }

		/// <summary>
		/// Size of the database in megabytes, as pg_database_size measures it.
		/// </summary>
		public double Size
		{
			get
			{
				object bytes = connection.ExecuteScalar("select pg_database_size(@name)", Name);
				return Convert.ToDouble(bytes) / (1024 * 1024);
			}
		}

		/// <summary>
		/// Kilobytes used by the database's relations (tables, indexes, TOAST tables, sequences,
		/// catalogs), the sum of pg_relation_size over pg_class.
		/// </summary>
		public double DataSpaceUsage
		{
			get
			{
				using (NpgsqlConnection database = connection.OpenDatabase(Name))
				using (NpgsqlCommand command = new NpgsqlCommand("select coalesce(sum(pg_relation_size(oid)), 0) from pg_class", database))
				{
					return Convert.ToDouble(command.ExecuteScalar()) / 1024;
				}
			}
		}

		/// <summary>
		/// Runs the SQL on this database and returns its rows, one table per result set.
		/// </summary>
		public DataSet ExecuteWithResults(string sqlCommand)
		{
			DataSet result = new DataSet();
			using (NpgsqlConnection database = connection.OpenDatabase(Name))
			using (NpgsqlDataAdapter adapter = new NpgsqlDataAdapter(sqlCommand, database))
			{
				adapter.Fill(result);
			}
			return result;
		}
	}
}
