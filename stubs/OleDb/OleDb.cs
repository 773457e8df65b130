// Stand-in for the Jet OLE DB provider (System.Data.OleDb), which Mono does not implement: only
// the members that AccesBD calls, handing the SQL to SQLite through Mono.Data.Sqlite. The base is
// the SQLite file named by the connection string's Data Source. The SQL is passed on as it is,
// except for the two Jet forms that SQLite lacks: SELECT ... INTO t FROM ... (made into
// CREATE TABLE t AS SELECT ... FROM ...) and DELETE * FROM. Parameters are bound by position, to
// the ? markers, as Jet binds them; a transaction is SQLite's.
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
	public sealed class OleDbConnection : IDisposable
	{
		private static readonly Regex DataSource = new Regex(@"Data Source=([^;]*)", RegexOptions.IgnoreCase);
		internal readonly SqliteConnection Sqlite;

		public OleDbConnection(string connectionString)
		{
			Match m = DataSource.Match(connectionString);
			if (!m.Success)
				throw new ArgumentException("Data Source manquant : " + connectionString);
			// Like Jet, the base must already exist: SQLite is not allowed to create an empty one.
			Sqlite = new SqliteConnection("Data Source=" + m.Groups[1].Value.Replace('\\', '/') + ";Version=3;FailIfMissing=True");
		}

		public void Open()
		{
			Sqlite.Open();
		}

		public void Close()
		{
			Sqlite.Close();
		}

		public void Dispose()
		{
			Sqlite.Dispose();
		}

		public OleDbTransaction BeginTransaction()
		{
			return new OleDbTransaction(Sqlite.BeginTransaction());
		}

		private static readonly Regex SelectInto = new Regex(@"^\s*SELECT\s+(.*?)\s+INTO\s+(\S+)\s+FROM\s+(.*)$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
		private static readonly Regex DeleteStar = new Regex(@"^\s*DELETE\s+\*\s+FROM\s+", RegexOptions.IgnoreCase);

		internal static string Traduit(string sql)
		{
			Match m = SelectInto.Match(sql);
			if (m.Success)
				return "CREATE TABLE " + m.Groups[2].Value + " AS SELECT " + m.Groups[1].Value + " FROM " + m.Groups[3].Value;
			return DeleteStar.Replace(sql, "DELETE FROM ");
		}
	}

	public sealed class OleDbTransaction
	{
		internal readonly SqliteTransaction Sqlite;

		internal OleDbTransaction(SqliteTransaction transaction)
		{
			Sqlite = transaction;
		}

		public void Commit()
		{
			Sqlite.Commit();
		}

		public void Rollback()
		{
			Sqlite.Rollback();
		}
	}

	public sealed class OleDbCommand : IDisposable
	{
		internal readonly SqliteCommand commande;

		public OleDbCommand(string commandText, OleDbConnection connection)
		{
			commande = new SqliteCommand(OleDbConnection.Traduit(commandText), connection.Sqlite);
		}

		public OleDbCommand(string commandText, OleDbConnection connection, OleDbTransaction transaction)
		{
			commande = new SqliteCommand(OleDbConnection.Traduit(commandText), connection.Sqlite, transaction.Sqlite);
		}

		public OleDbParameterCollection Parameters
		{
			get { return new OleDbParameterCollection(commande); }
		}

		public int CommandTimeout
		{
			get { return commande.CommandTimeout; }
			set { commande.CommandTimeout = value; }
		}

		public int ExecuteNonQuery()
		{
			return commande.ExecuteNonQuery();
		}

		public object ExecuteScalar()
		{
			return commande.ExecuteScalar();
		}

		public void Dispose()
		{
			commande.Dispose();
		}
	}

	public sealed class OleDbParameterCollection
	{
		private readonly SqliteCommand commande;

		internal OleDbParameterCollection(SqliteCommand commande)
		{
			this.commande = commande;
		}

		/// <summary>
		/// Adds the value of the next ? marker: the name is not used, as with Jet.
		/// </summary>
		public void AddWithValue(string parameterName, object value)
		{
			commande.Parameters.Add(new SqliteParameter { Value = value });
		}
	}

	public sealed class OleDbDataAdapter : IDisposable
	{
		private readonly OleDbConnection connexion;
		private readonly SqliteDataAdapter adaptateur;

		public OleDbDataAdapter(string selectCommandText, string selectConnectionString)
		{
			connexion = new OleDbConnection(selectConnectionString);
			SelectCommand = new OleDbCommand(selectCommandText, connexion);
			adaptateur = new SqliteDataAdapter(SelectCommand.commande);
		}

		public OleDbCommand SelectCommand { get; private set; }

		public int Fill(DataSet dataSet, string srcTable)
		{
			return adaptateur.Fill(dataSet, srcTable);
		}

		public void Dispose()
		{
			adaptateur.Dispose();
			connexion.Dispose();
		}
	}
}
