// Stand-in for the Access (Jet) OLE DB provider, compiled into the site assembly in place of
// System.Data's own System.Data.OleDb. Only the members the site calls. Each command is handed on to
// PostgreSQL through Npgsql (DBConnectionString is an Npgsql connection string), translating just the
// Access SQL the site uses: ? parameters, #date# literals, [name] brackets, SELECT TOP n and @@IDENTITY.
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using Npgsql;

namespace System.Data.OleDb
{
	public enum OleDbType { Date = 7 }

	public sealed class OleDbConnection
	{
		internal readonly NpgsqlConnection Pg = new NpgsqlConnection();

		public OleDbConnection() {}
		public OleDbConnection(string connectionString) { ConnectionString = connectionString; }

		public string ConnectionString
		{
			get { return Pg.ConnectionString; }
			set { Pg.ConnectionString = value; }
		}
		public void Open() { Pg.Open(); }
		public void Close() { Pg.Close(); }
		public OleDbTransaction BeginTransaction() { return new OleDbTransaction(Pg.BeginTransaction()); }
		public OleDbCommand CreateCommand() { return new OleDbCommand(null, this); }
	}

	public sealed class OleDbTransaction
	{
		internal readonly NpgsqlTransaction Pg;

		internal OleDbTransaction(NpgsqlTransaction pg) { Pg = pg; }
		public void Commit() { Pg.Commit(); }
		public void Rollback() { Pg.Rollback(); }
	}

	public sealed class OleDbParameter
	{
		internal DbType? Type;
		public object Value { get; set; }
	}

	/// <summary>OLE DB parameters are positional: the names are not used.</summary>
	public sealed class OleDbParameterCollection
	{
		internal readonly List<OleDbParameter> Items = new List<OleDbParameter>();

		public OleDbParameter AddWithValue(string parameterName, object value)
		{
			OleDbParameter p = new OleDbParameter();
			p.Value = value;
			Items.Add(p);
			return p;
		}
		public OleDbParameter Add(string parameterName, OleDbType oleDbType)
		{
			OleDbParameter p = AddWithValue(parameterName, null);
			// The oleDbType argument is ignored and the parameter always becomes DbType.DateTime,
			// unlike System.Data.OleDb, which uses the type given.
			p.Type = DbType.DateTime;
			return p;
		}
	}

	public sealed class OleDbCommand
	{
		readonly OleDbParameterCollection parameters = new OleDbParameterCollection();

		public OleDbCommand(string cmdText, OleDbConnection connection)
		{
			CommandText = cmdText;
			Connection = connection;
		}
		public string CommandText { get; set; }
		public OleDbConnection Connection { get; set; }
		public OleDbTransaction Transaction { get; set; }
		public OleDbParameterCollection Parameters { get { return parameters; } }

		public OleDbDataReader ExecuteReader() { return new OleDbDataReader(ToPg().ExecuteReader()); }
		public object ExecuteScalar() { return ToPg().ExecuteScalar(); }
		public int ExecuteNonQuery() { return ToPg().ExecuteNonQuery(); }

		internal NpgsqlCommand ToPg()
		{
			NpgsqlCommand cmd = new NpgsqlCommand(Translate(CommandText), Connection.Pg);
			if (Transaction != null) cmd.Transaction = Transaction.Pg;
			for (int i = 0; i < parameters.Items.Count; i++)
			{
				NpgsqlParameter p = new NpgsqlParameter("p" + (i + 1), parameters.Items[i].Value ?? DBNull.Value);
				if (parameters.Items[i].Type.HasValue) p.DbType = parameters.Items[i].Type.Value;
				cmd.Parameters.Add(p);
			}
			return cmd;
		}

		static readonly Regex Top = new Regex(@"\bSELECT\s+TOP\s+(\d+)\s+", RegexOptions.IgnoreCase);

		/// <summary>Access SQL to PostgreSQL: ? to @p1.., #d# to '{d}'::timestamp, [x] to x, SELECT TOP n to LIMIT n,
		/// @@IDENTITY (the connection's last new id) to lastval().</summary>
		internal static string Translate(string sql)
		{
			StringBuilder sb = new StringBuilder();
			int n = 0;
			for (int i = 0; i < sql.Length; i++)
			{
				char c = sql[i];
				int end;
				// Text inside single quotes is copied unchanged, so ?, # and brackets within
				// string literals are not translated.
				if (c == '\'' && (end = sql.IndexOf('\'', i + 1)) > 0)
				{
					sb.Append(sql, i, end - i + 1);
					i = end;
				}
				else if (c == '#' && (end = sql.IndexOf('#', i + 1)) > 0)
				{
					sb.Append('\'').Append(sql, i + 1, end - i - 1).Append("'::timestamp");
					i = end;
				}
				else if (c == '?') sb.Append("@p").Append(++n);
				else if (c != '[' && c != ']') sb.Append(c);
			}
			string result = sb.ToString().Replace("@@IDENTITY", "lastval()");
			// Each SELECT TOP n drops TOP n and gets LIMIT n at the ')' closing its own
			// parentheses, or at the end: SELECT TOP 5 [a] FROM t WHERE b = ? becomes SELECT a
			// FROM t WHERE b = @p1 LIMIT 5.
			for (Match m = Top.Match(result); m.Success; m = Top.Match(result))
			{
				int depth = 0, at = m.Index + m.Length;
				for (; at < result.Length; at++)
				{
					if (result[at] == '\'' && (at = result.IndexOf('\'', at + 1)) < 0) at = result.Length - 1;
					else if (result[at] == '(') depth++;
					else if (result[at] == ')' && depth-- == 0) break;
				}
				result = result.Substring(0, m.Index) + "SELECT " + result.Substring(m.Index + m.Length, at - m.Index - m.Length)
					+ " LIMIT " + m.Groups[1].Value + result.Substring(at);
			}
			return result;
		}
	}

	public sealed class OleDbDataReader
	{
		readonly NpgsqlDataReader reader;

		internal OleDbDataReader(NpgsqlDataReader reader) { this.reader = reader; }
		public bool Read() { return reader.Read(); }
		public object this[string name] { get { return reader[name]; } }
	}

	public sealed class OleDbDataAdapter
	{
		public OleDbCommand SelectCommand { get; set; }

		public int Fill(DataSet dataSet, string srcTable)
		{
			using (NpgsqlDataAdapter adapter = new NpgsqlDataAdapter(SelectCommand.ToPg()))
				return adapter.Fill(dataSet, srcTable);
		}
	}
}
