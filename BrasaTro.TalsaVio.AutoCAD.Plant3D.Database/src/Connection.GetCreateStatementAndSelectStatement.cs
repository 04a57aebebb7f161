/*
 * Runs one query against a table through the class's shared connection, command and data adapter,
 * and returns the first column of the last row as text. Each public method opens the connection
 * and writes into the command a query string built from encoded fragments around the escaped table
 * name. It then hands the command to the adapter, passes the command text to Console, fills a
 * fresh DataSet, reads the result, and closes the connection in a finally block. Every member
 * access on the shared objects is late-bound through runtime binder call sites that are created on
 * first use and cached in static fields. Errors are printed and turned into an empty result rather
 * than thrown.
 */
using System;
using System.Data;
using System.Runtime.CompilerServices;
using Microsoft.CSharp.RuntimeBinder;
using Binder = Microsoft.CSharp.RuntimeBinder.Binder;

namespace BrasaTro.TalsaVio.AutoCAD.Plant3D.Database
{
	public static partial class Connection
	{
		/// <summary>
		/// Call-site cache used only by GetCreateStatement. Each field stays null until its first
		/// use, then holds the bound site for every later call. The SQLite and server command text
		/// have separate sites even though both bind the same member name.
		/// </summary>
		private static class CreateStatementSites
		{
			public static CallSite<Action<CallSite, object>> OpenConnection;
			public static CallSite<Func<CallSite, object, string, object>> SetSQLiteCommandText;
			public static CallSite<Func<CallSite, object, string, object>> SetServerCommandText;
			public static CallSite<Func<CallSite, object, object, object>> SetSelectCommand;
			public static CallSite<Action<CallSite, Type, object>> WriteLine;
			public static CallSite<Func<CallSite, object, object>> GetCommandText;
			public static CallSite<Action<CallSite, object, DataSet>> Fill;
			public static CallSite<Action<CallSite, object>> CloseConnection;
		}

		/// <summary>
		/// Call-site cache for SelectStatement, kept apart from the GetCreateStatement cache so the
		/// two methods never share a site, with the same create-on-first-use pattern.
		/// </summary>
		private static class SelectStatementSites
		{
			public static CallSite<Action<CallSite, object>> OpenConnection;
			public static CallSite<Func<CallSite, object, string, object>> SetCommandText;
			public static CallSite<Func<CallSite, object, object, object>> SetSelectCommand;
			public static CallSite<Action<CallSite, Type, object>> WriteLine;
			public static CallSite<Func<CallSite, object, object>> GetCommandText;
			public static CallSite<Action<CallSite, object, DataSet>> Fill;
			public static CallSite<Action<CallSite, object>> CloseConnection;
		}

		/// <summary>
		/// Doubles every single quote in the manner of a SQL string literal, so a'b becomes a''b.
		/// Null passes through as null, and concatenating null into the query then adds nothing.
		/// </summary>
		private static string EscapeLiteral(string sValue)
		{
			return sValue == null ? null : sValue.Replace("'", "''");
		}

		/// <summary>
		/// Returns the space-trimmed first-column value of the last row the query yields, or the
		/// empty string when no row comes back or any step throws.
		/// </summary>
		public static string GetCreateStatement(string sTableName)
		{
			string sResult = "";
			try
			{
				// The target argument carries no compile-time type flag, so whatever object
				// connection holds is bound by its run-time type.
				if (CreateStatementSites.OpenConnection == null)
				{
					CreateStatementSites.OpenConnection = CallSite<Action<CallSite, object>>.Create(Binder.InvokeMember(CSharpBinderFlags.ResultDiscarded, EncodedStrings.Get(282), null, typeof(Connection), new CSharpArgumentInfo[]
					{
						CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null)
					}));
				}
				CreateStatementSites.OpenConnection.Target(CreateStatementSites.OpenConnection, connection);

				// IsSQLite chooses the query prefix. The two branches differ only in the encoded
				// text placed before the table name, and both use the same suffix after it.
				if (IsSQLite)
				{
					if (CreateStatementSites.SetSQLiteCommandText == null)
					{
						CreateStatementSites.SetSQLiteCommandText = CallSite<Func<CallSite, object, string, object>>.Create(Binder.SetMember(CSharpBinderFlags.None, EncodedStrings.Get(180), typeof(Connection), new CSharpArgumentInfo[]
						{
							CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null),
							CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null)
						}));
					}
					// Command text is prefix + escaped table name + suffix. The string argument is
					// bound by its compile-time type, string.
					CreateStatementSites.SetSQLiteCommandText.Target(CreateStatementSites.SetSQLiteCommandText, command, EncodedStrings.Get(6967) + EscapeLiteral(sTableName) + EncodedStrings.Get(6008));
				}
				else
				{
					if (CreateStatementSites.SetServerCommandText == null)
					{
						CreateStatementSites.SetServerCommandText = CallSite<Func<CallSite, object, string, object>>.Create(Binder.SetMember(CSharpBinderFlags.None, EncodedStrings.Get(180), typeof(Connection), new CSharpArgumentInfo[]
						{
							CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null),
							CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null)
						}));
					}
					CreateStatementSites.SetServerCommandText.Target(CreateStatementSites.SetServerCommandText, command, EncodedStrings.Get(7086) + EscapeLiteral(sTableName) + EncodedStrings.Get(6008));
				}

				if (CreateStatementSites.SetSelectCommand == null)
				{
					CreateStatementSites.SetSelectCommand = CallSite<Func<CallSite, object, object, object>>.Create(Binder.SetMember(CSharpBinderFlags.None, EncodedStrings.Get(2922), typeof(Connection), new CSharpArgumentInfo[]
					{
						CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null),
						CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null)
					}));
				}
				// The adapter is given the command whose text was just set, so the later Fill runs
				// that query.
				CreateStatementSites.SetSelectCommand.Target(CreateStatementSites.SetSelectCommand, dataAdapter, command);

				if (CreateStatementSites.WriteLine == null)
				{
					CreateStatementSites.WriteLine = CallSite<Action<CallSite, Type, object>>.Create(Binder.InvokeMember(CSharpBinderFlags.ResultDiscarded, EncodedStrings.Get(2949), null, typeof(Connection), new CSharpArgumentInfo[]
					{
						CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType | CSharpArgumentInfoFlags.IsStaticType, null),
						CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null)
					}));
				}
				if (CreateStatementSites.GetCommandText == null)
				{
					CreateStatementSites.GetCommandText = CallSite<Func<CallSite, object, object>>.Create(Binder.GetMember(CSharpBinderFlags.None, EncodedStrings.Get(180), typeof(Connection), new CSharpArgumentInfo[]
					{
						CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null)
					}));
				}
				// Reads the text back through a getter site bound to the same member name as the
				// setter. The value is then passed to a static member of Console before the query
				// runs.
				object commandText = CreateStatementSites.GetCommandText.Target(CreateStatementSites.GetCommandText, command);
				CreateStatementSites.WriteLine.Target(CreateStatementSites.WriteLine, typeof(Console), commandText);

				// A new DataSet is created on each call, so tables from earlier calls never carry
				// into this result.
				DataSet ds = new DataSet(EncodedStrings.Get(2968));
				if (CreateStatementSites.Fill == null)
				{
					CreateStatementSites.Fill = CallSite<Action<CallSite, object, DataSet>>.Create(Binder.InvokeMember(CSharpBinderFlags.ResultDiscarded, EncodedStrings.Get(2985), null, typeof(Connection), new CSharpArgumentInfo[]
					{
						CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null),
						CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null)
					}));
				}
				// Fill loads the query's rows into ds. The code then reads only the first table,
				// so a query that yields no table makes Tables[0] throw, and the catch leaves the
				// result as "".
				CreateStatementSites.Fill.Target(CreateStatementSites.Fill, dataAdapter, ds);

				char[] trimChars = new char[] { ' ' };
				// Each pass overwrites sResult. With rows "x " and " y" the method returns "y".
				// Only spaces are trimmed, not tabs or newlines, and a DBNull cell becomes "".
				for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
				{
					sResult = ds.Tables[0].Rows[i][0].ToString().Trim(trimChars);
				}
			}
			catch (Exception ex)
			{
				// Any failure, from opening the connection to reading rows, is reported only as
				// its message on the console. sResult keeps whatever it held, which is "" unless
				// the row loop had already assigned it.
				Console.WriteLine(ex.Message);
			}
			finally
			{
				// Closing runs whether or not the query succeeded. Its own exceptions are
				// swallowed, so a failed close can neither replace the result nor escape the
				// finally.
				try
				{
					if (CreateStatementSites.CloseConnection == null)
					{
						CreateStatementSites.CloseConnection = CallSite<Action<CallSite, object>>.Create(Binder.InvokeMember(CSharpBinderFlags.ResultDiscarded, EncodedStrings.Get(839), null, typeof(Connection), new CSharpArgumentInfo[]
						{
							CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null)
						}));
					}
					CreateStatementSites.CloseConnection.Target(CreateStatementSites.CloseConnection, connection);
				}
				catch
				{
				}
			}
			return sResult;
		}

		/// <summary>
		/// Follows the same steps as GetCreateStatement, with its own call-site cache. It uses one
		/// query text for every database kind and no suffix: the encoded prefix followed directly
		/// by the escaped table name.
		/// </summary>
		public static string SelectStatement(string sTableName)
		{
			string sResult = "";
			try
			{
				if (SelectStatementSites.OpenConnection == null)
				{
					SelectStatementSites.OpenConnection = CallSite<Action<CallSite, object>>.Create(Binder.InvokeMember(CSharpBinderFlags.ResultDiscarded, EncodedStrings.Get(282), null, typeof(Connection), new CSharpArgumentInfo[]
					{
						CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null)
					}));
				}
				SelectStatementSites.OpenConnection.Target(SelectStatementSites.OpenConnection, connection);

				if (SelectStatementSites.SetCommandText == null)
				{
					SelectStatementSites.SetCommandText = CallSite<Func<CallSite, object, string, object>>.Create(Binder.SetMember(CSharpBinderFlags.None, EncodedStrings.Get(180), typeof(Connection), new CSharpArgumentInfo[]
					{
						CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null),
						CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null)
					}));
				}
				// There is no IsSQLite branch here. The command text is just the prefix plus the
				// escaped name, so a table a'b is appended as a''b.
				SelectStatementSites.SetCommandText.Target(SelectStatementSites.SetCommandText, command, EncodedStrings.Get(7244) + EscapeLiteral(sTableName));

				if (SelectStatementSites.SetSelectCommand == null)
				{
					SelectStatementSites.SetSelectCommand = CallSite<Func<CallSite, object, object, object>>.Create(Binder.SetMember(CSharpBinderFlags.None, EncodedStrings.Get(2922), typeof(Connection), new CSharpArgumentInfo[]
					{
						CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null),
						CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null)
					}));
				}
				SelectStatementSites.SetSelectCommand.Target(SelectStatementSites.SetSelectCommand, dataAdapter, command);

				if (SelectStatementSites.WriteLine == null)
				{
					SelectStatementSites.WriteLine = CallSite<Action<CallSite, Type, object>>.Create(Binder.InvokeMember(CSharpBinderFlags.ResultDiscarded, EncodedStrings.Get(2949), null, typeof(Connection), new CSharpArgumentInfo[]
					{
						CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType | CSharpArgumentInfoFlags.IsStaticType, null),
						CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null)
					}));
				}
				if (SelectStatementSites.GetCommandText == null)
				{
					SelectStatementSites.GetCommandText = CallSite<Func<CallSite, object, object>>.Create(Binder.GetMember(CSharpBinderFlags.None, EncodedStrings.Get(180), typeof(Connection), new CSharpArgumentInfo[]
					{
						CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null)
					}));
				}
				object commandText = SelectStatementSites.GetCommandText.Target(SelectStatementSites.GetCommandText, command);
				SelectStatementSites.WriteLine.Target(SelectStatementSites.WriteLine, typeof(Console), commandText);

				DataSet ds = new DataSet(EncodedStrings.Get(2968));
				if (SelectStatementSites.Fill == null)
				{
					SelectStatementSites.Fill = CallSite<Action<CallSite, object, DataSet>>.Create(Binder.InvokeMember(CSharpBinderFlags.ResultDiscarded, EncodedStrings.Get(2985), null, typeof(Connection), new CSharpArgumentInfo[]
					{
						CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null),
						CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null)
					}));
				}
				SelectStatementSites.Fill.Target(SelectStatementSites.Fill, dataAdapter, ds);

				char[] trimChars = new char[] { ' ' };
				// As in GetCreateStatement, only the first column of the last row survives the
				// loop, and an empty result set leaves sResult as "".
				for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
				{
					sResult = ds.Tables[0].Rows[i][0].ToString().Trim(trimChars);
				}
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.Message);
			}
			finally
			{
				try
				{
					if (SelectStatementSites.CloseConnection == null)
					{
						SelectStatementSites.CloseConnection = CallSite<Action<CallSite, object>>.Create(Binder.InvokeMember(CSharpBinderFlags.ResultDiscarded, EncodedStrings.Get(839), null, typeof(Connection), new CSharpArgumentInfo[]
						{
							CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null)
						}));
					}
					// Uses the same close pattern, so a close failure is ignored and the method
					// still returns the value it read.
					SelectStatementSites.CloseConnection.Target(SelectStatementSites.CloseConnection, connection);
				}
				catch
				{
				}
			}
			return sResult;
		}
	}
}
