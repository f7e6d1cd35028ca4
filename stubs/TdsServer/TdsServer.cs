// SQL Server stand-in: a TDS server on a loopback port that hands each statement to PostgreSQL
// (through Npgsql) and returns PostgreSQL's rows. It answers only what Excel DB Tools sends
// through Mono's System.Data.SqlClient: PRELOGIN without encryption, LOGIN7, SQL batches,
// sp_executesql calls, transactions and attention; the T-SQL those helpers send is rewritten to
// PostgreSQL where it differs. It is no general T-SQL engine.
//   mono TdsServer.exe [--port 1433] --postgres "Host=127.0.0.1;Port=54329;Username=postgres;Database=exceldb"
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Npgsql;

namespace TdsServer
{
    static class Program
    {
        static int Main(string[] args)
        {
            int port = 1433;
            string postgres = null;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--port") { port = int.Parse(args[i + 1]); }
                if (args[i] == "--postgres") { postgres = args[i + 1]; }
            }
            if (postgres == null)
            {
                Console.Error.WriteLine("usage: TdsServer.exe [--port N] --postgres CONNECTIONSTRING");
                return 2;
            }
            var listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Console.WriteLine("TDS stand-in listening on 127.0.0.1:{0}", port);
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                new Thread(() => new Session(client, postgres).Run()) { IsBackground = true }.Start();
            }
        }
    }

    /// <summary>One client connection: reads TDS messages and answers each.</summary>
    class Session
    {
        const byte SqlBatch = 1, Rpc = 3, Attention = 6, TransactionManager = 14, Login7 = 16, PreLogin = 18, Reply = 4;
        readonly TcpClient client;
        readonly NetworkStream stream;
        readonly NpgsqlConnectionStringBuilder postgres;
        NpgsqlConnection connection;
        NpgsqlTransaction transaction;
        long transactionId;

        public Session(TcpClient client, string postgres)
        {
            this.client = client;
            stream = client.GetStream();
            this.postgres = new NpgsqlConnectionStringBuilder(postgres);
        }

        public void Run()
        {
            try
            {
                byte type;
                byte[] message;
                while ((message = ReadMessage(out type)) != null)
                {
                    switch (type)
                    {
                        case PreLogin: Send(PreLoginReply()); break;
                        case Login7: Send(Login(message)); break;
                        case SqlBatch:
                            int headers = SkipHeaders(message);
                            Send(Execute(Encoding.Unicode.GetString(message, headers, message.Length - headers), new List<NpgsqlParameter>(), false));
                            break;
                        case Rpc: Send(Procedure(message)); break;
                        case TransactionManager: Send(Transaction(message)); break;
                        case Attention: var done = new Tokens(); done.Done(0x0020, 0, 0xFD); Send(done.ToArray()); break;
                    }
                }
            }
            catch (IOException) { }
            finally
            {
                if (connection != null) { connection.Dispose(); }
                client.Close();
            }
        }

        /// <summary>A whole message, joined from its packets; null when the client has gone.</summary>
        byte[] ReadMessage(out byte type)
        {
            var message = new MemoryStream();
            type = 0;
            while (true)
            {
                byte[] header = ReadExactly(8);
                if (header == null) { return null; }
                type = header[0];
                int length = (header[2] << 8) | header[3];
                byte[] body = ReadExactly(length - 8);
                if (body == null) { return null; }
                message.Write(body, 0, body.Length);
                if ((header[1] & 0x01) != 0) { return message.ToArray(); }
            }
        }

        byte[] ReadExactly(int count)
        {
            var buffer = new byte[count];
            for (int read = 0; read < count;)
            {
                int n = stream.Read(buffer, read, count - read);
                if (n == 0) { return null; }
                read += n;
            }
            return buffer;
        }

        /// <summary>Sends a reply in packets of 4096 bytes.</summary>
        void Send(byte[] reply)
        {
            const int size = 4096 - 8;
            byte packetId = 1;
            for (int offset = 0; offset == 0 || offset < reply.Length; offset += size)
            {
                int length = Math.Min(size, reply.Length - offset);
                bool last = offset + length >= reply.Length;
                var packet = new byte[length + 8];
                packet[0] = Reply;
                packet[1] = (byte)(last ? 0x01 : 0x00);
                packet[2] = (byte)((length + 8) >> 8);
                packet[3] = (byte)(length + 8);
                packet[6] = packetId++;
                Buffer.BlockCopy(reply, offset, packet, 8, length);
                stream.Write(packet, 0, packet.Length);
            }
        }

        static int SkipHeaders(byte[] message)
        {
            return BitConverter.ToInt32(message, 0);
        }

        /// <summary>
        /// The reply always declares encryption unsupported. Unlike SQL Server, which can negotiate
        /// TLS, this stub never encrypts a session.
        /// </summary>
        static byte[] PreLoginReply()
        {
            // VERSION 9.0, ENCRYPTION not supported, INSTOPT, THREADID, MARS off.
            byte[] data = { 9, 0, 0, 0, 0, 0, 0x02, 0x00, 0, 0, 0, 0, 0x00 };
            byte[] tokens = { 0, 1, 2, 3, 4 };
            int[] lengths = { 6, 1, 1, 4, 1 };
            var reply = new MemoryStream();
            int offset = tokens.Length * 5 + 1;
            for (int i = 0; i < tokens.Length; i++)
            {
                reply.WriteByte(tokens[i]);
                reply.WriteByte((byte)(offset >> 8)); reply.WriteByte((byte)offset);
                reply.WriteByte(0); reply.WriteByte((byte)lengths[i]);
                offset += lengths[i];
            }
            reply.WriteByte(0xFF);
            reply.Write(data, 0, data.Length);
            return reply.ToArray();
        }

        /// <summary>
        /// LOGIN7: connects to PostgreSQL as the login's user (or the configured one for an
        /// integrated login) to the database the login names (or the configured one).
        /// </summary>
        byte[] Login(byte[] login)
        {
            string user = LoginField(login, 40), database = LoginField(login, 68);
            byte[] password = new byte[BitConverter.ToUInt16(login, 46) * 2];
            Buffer.BlockCopy(login, BitConverter.ToUInt16(login, 44), password, 0, password.Length);
            for (int i = 0; i < password.Length; i++)
            {
                int b = password[i] ^ 0xA5;
                password[i] = (byte)(((b & 0x0F) << 4) | (b >> 4));
            }
            // Unlike SQL Server, which checks logins of its own, this stub hands the decoded user
            // name and password on to PostgreSQL. An empty user name keeps the configured
            // PostgreSQL credentials instead of doing Windows authentication.
            var settings = new NpgsqlConnectionStringBuilder(postgres.ConnectionString) { Pooling = false };
            if (user != "") { settings.Username = user; settings.Password = Encoding.Unicode.GetString(password); }
            if (database != "") { settings.Database = database; }
            var reply = new Tokens();
            try
            {
                connection = new NpgsqlConnection(settings.ConnectionString);
                connection.Open();
            }
            catch (Exception ex)
            {
                reply.Error(18456, "Login failed for user '" + user + "'. " + ex.Message);
                reply.Done(0x0002, 0, 0xFD);
                return reply.ToArray();
            }
            reply.EnvChange(1, Tokens.BVarChar(connection.Database), Tokens.BVarChar("master"));
            reply.EnvChange(7, new byte[] { 5 }.Concat(Tokens.Collation).ToArray(), new byte[] { 0 });
            reply.EnvChange(4, Tokens.BVarChar("4096"), Tokens.BVarChar("4096"));
            var ack = new MemoryStream();
            ack.WriteByte(1);
            ack.Write(new byte[] { 0x72, 0x09, 0x00, 0x02 }, 0, 4);
            byte[] name = Tokens.BVarChar("Microsoft SQL Server");
            ack.Write(name, 0, name.Length);
            ack.Write(new byte[] { 9, 0, 0x05, 0x77 }, 0, 4);
            reply.Token(0xAD, ack.ToArray());
            reply.Done(0, 0, 0xFD);
            return reply.ToArray();
        }

        static string LoginField(byte[] login, int at)
        {
            return Encoding.Unicode.GetString(login, BitConverter.ToUInt16(login, at), BitConverter.ToUInt16(login, at + 2) * 2);
        }

        /// <summary>An RPC: sp_executesql with its typed parameters.</summary>
        byte[] Procedure(byte[] message)
        {
            var reader = new BinaryReader(new MemoryStream(message));
            reader.BaseStream.Position = SkipHeaders(message);
            int nameLength = reader.ReadUInt16();
            string procedure = nameLength == 0xFFFF ? "#" + reader.ReadUInt16() : Encoding.Unicode.GetString(reader.ReadBytes(nameLength * 2));
            reader.ReadUInt16();
            var values = new List<KeyValuePair<string, object>>();
            while (reader.BaseStream.Position < reader.BaseStream.Length)
            {
                string name = Encoding.Unicode.GetString(reader.ReadBytes(reader.ReadByte() * 2));
                reader.ReadByte();
                values.Add(new KeyValuePair<string, object>(name, ReadValue(reader)));
            }
            // Only sp_executesql, by name or as procedure id 10, is run. Any other procedure gets
            // error 2812, where SQL Server would execute a procedure that exists.
            if (procedure != "#10" && procedure.ToLowerInvariant() != "sp_executesql")
            {
                var refused = new Tokens();
                refused.Error(2812, "Could not find stored procedure '" + procedure + "'.");
                refused.Done(0x0002, 0, 0xFE);
                return refused.ToArray();
            }
            // The first two values, the statement and its parameter declarations, are skipped.
            // Unlike SQL Server, the declarations are never parsed, so a parameter's type follows
            // the value sent, and null values go as text.
            var parameters = values.Skip(2).Select(v => new NpgsqlParameter(v.Key.TrimStart('@'), v.Value ?? DBNull.Value)).ToList();
            foreach (var p in parameters.Where(p => p.Value == DBNull.Value)) { p.NpgsqlDbType = NpgsqlTypes.NpgsqlDbType.Text; }
            return Execute((string)values[0].Value, parameters, true);
        }

        /// <summary>One parameter value by its TYPE_INFO, as SqlClient sends them.</summary>
        static object ReadValue(BinaryReader reader)
        {
            byte type = reader.ReadByte();
            switch (type)
            {
                case 0xE7: case 0xA7: case 0xEF: case 0xAF:
                    {
                        int max = reader.ReadUInt16();
                        reader.ReadBytes(5);
                        Encoding text = type == 0xE7 || type == 0xEF ? Encoding.Unicode : Encoding.GetEncoding(1252);
                        if (max == 0xFFFF)
                        {
                            if (reader.ReadUInt64() == ulong.MaxValue) { return null; }
                            var all = new MemoryStream();
                            for (int chunk = reader.ReadInt32(); chunk != 0; chunk = reader.ReadInt32()) { all.Write(reader.ReadBytes(chunk), 0, chunk); }
                            return text.GetString(all.ToArray());
                        }
                        int length = reader.ReadUInt16();
                        return length == 0xFFFF ? null : text.GetString(reader.ReadBytes(length));
                    }
                case 0x26: case 0x68: case 0x6D:
                    {
                        reader.ReadByte();
                        int length = reader.ReadByte();
                        byte[] bytes = reader.ReadBytes(length);
                        if (length == 0) { return null; }
                        if (type == 0x68) { return bytes[0] != 0; }
                        if (type == 0x6D) { return length == 4 ? (double)BitConverter.ToSingle(bytes, 0) : BitConverter.ToDouble(bytes, 0); }
                        return length == 1 ? bytes[0] : length == 2 ? BitConverter.ToInt16(bytes, 0) : length == 4 ? BitConverter.ToInt32(bytes, 0) : (object)BitConverter.ToInt64(bytes, 0);
                    }
                case 0x6F:
                    {
                        reader.ReadByte();
                        int length = reader.ReadByte();
                        if (length == 0) { return null; }
                        int days = length == 8 ? reader.ReadInt32() : reader.ReadUInt16();
                        long time = length == 8 ? reader.ReadUInt32() * 10000L / 3 : reader.ReadUInt16() * 600000000L;
                        return new DateTime(1900, 1, 1).AddDays(days).AddTicks(time);
                    }
                case 0x6A: case 0x6C:
                    {
                        reader.ReadByte();
                        reader.ReadByte();
                        int scale = reader.ReadByte();
                        int length = reader.ReadByte();
                        if (length == 0) { return null; }
                        bool positive = reader.ReadByte() == 1;
                        byte[] digits = reader.ReadBytes(length - 1).Concat(new byte[] { 0 }).ToArray();
                        decimal value = (decimal)new System.Numerics.BigInteger(digits) / (decimal)Math.Pow(10, scale);
                        return positive ? value : -value;
                    }
                default:
                    throw new NotSupportedException(string.Format("parameter type 0x{0:X2}", type));
            }
        }

        /// <summary>TM_BEGIN_XACT, TM_COMMIT_XACT, TM_ROLLBACK_XACT.</summary>
        byte[] Transaction(byte[] message)
        {
            int request = BitConverter.ToUInt16(message, SkipHeaders(message));
            var reply = new Tokens();
            byte[] descriptor = BitConverter.GetBytes(transactionId);
            // Only begin, commit and rollback are acted on. Any other transaction manager request
            // gets just a DONE token.
            switch (request)
            {
                case 5:
                    transaction = connection.BeginTransaction();
                    descriptor = BitConverter.GetBytes(++transactionId);
                    reply.EnvChange(8, new byte[] { 8 }.Concat(descriptor).ToArray(), new byte[] { 0 });
                    break;
                case 7:
                case 8:
                    if (transaction != null)
                    {
                        if (request == 7) { transaction.Commit(); } else { transaction.Rollback(); }
                        transaction = null;
                    }
                    reply.EnvChange((byte)(request == 7 ? 9 : 10), new byte[] { 0 }, new byte[] { 8 }.Concat(descriptor).ToArray());
                    break;
            }
            reply.Done(0, 0, 0xFD);
            return reply.ToArray();
        }

        /// <summary>Runs the statement on PostgreSQL and returns its rows, or the error.</summary>
        byte[] Execute(string sql, List<NpgsqlParameter> parameters, bool procedure)
        {
            var reply = new Tokens();
            string translated = Translate(sql);
            try
            {
                if (translated.Trim() != "")
                {
                    using (var command = new NpgsqlCommand(translated, connection, transaction))
                    {
                        command.Parameters.AddRange(parameters.Where(p => Regex.IsMatch(translated, "@" + p.ParameterName + @"\b", RegexOptions.IgnoreCase)).ToArray());
                        using (NpgsqlDataReader reader = command.ExecuteReader())
                        {
                            do
                            {
                                if (reader.FieldCount > 0)
                                {
                                    reply.Rows(reader);
                                }
                                reply.Done(0x0010, reader.FieldCount > 0 ? reply.RowCount : Math.Max(reader.RecordsAffected, 0), procedure ? (byte)0xFF : (byte)0xFD, true);
                            } while (reader.NextResult());
                        }
                    }
                }
            }
            catch (PostgresException ex)
            {
                // Unlike SQL Server, where most statement errors leave a transaction's earlier
                // work in place, this stub rolls back the open transaction and begins a new one,
                // losing everything it held. Every PostgreSQL error is reported as number 50000.
                if (transaction != null) { transaction.Rollback(); transaction = connection.BeginTransaction(); }
                reply.Error(50000, ex.MessageText);
                reply.Done(0x0002, 0, procedure ? (byte)0xFF : (byte)0xFD, true);
            }
            reply.LastDone();
            if (procedure)
            {
                reply.Token(0x79, BitConverter.GetBytes(0), false);
                reply.Done(0, 0, 0xFE);
            }
            else if (reply.IsEmpty)
            {
                reply.Done(0, 0, 0xFD);
            }
            return reply.ToArray();
        }

        /// <summary>
        /// The T-SQL these helpers send, in PostgreSQL's words: [name] quoting, TOP n, NOLOCK,
        /// master.dbo.sysdatabases, the sp_helpindex probe, SET options, COUNT(*) as int and the
        /// user tables of INFORMATION_SCHEMA.
        /// </summary>
        public static string Translate(string sql)
        {
            // A batch that mentions master.dbo.sysdatabases anywhere is answered with the plain
            // list of PostgreSQL database names, whatever else it selects or filters.
            if (Regex.IsMatch(sql, @"master\.dbo\.sysdatabases", RegexOptions.IgnoreCase))
            {
                return "SELECT datname AS name FROM pg_database WHERE NOT datistemplate AND datname <> 'postgres' ORDER BY datname";
            }
            if (Regex.IsMatch(sql, @"\bsp_helpindex\b", RegexOptions.IgnoreCase))
            {
                return "SELECT ic.relname AS index_name, CASE WHEN ix.indisprimary THEN 'clustered, unique, primary key located on PRIMARY' " +
                       "WHEN ix.indisunique THEN 'nonclustered, unique located on PRIMARY' ELSE 'nonclustered located on PRIMARY' END AS index_description, " +
                       "(SELECT string_agg(a.attname, ', ' ORDER BY k.n) FROM unnest(ix.indkey::int2[]) WITH ORDINALITY AS k(attnum, n) " +
                       "JOIN pg_attribute a ON a.attrelid = ix.indrelid AND a.attnum = k.attnum) AS index_keys " +
                       "FROM pg_index ix JOIN pg_class ic ON ic.oid = ix.indexrelid WHERE ix.indrelid = to_regclass(@tableName)";
            }
            // SET option ON or OFF statements are removed, so unlike SQL Server they change
            // nothing in the session.
            sql = Regex.Replace(sql, @"\bSET\s+\w+\s+(ON|OFF)\s*;?", "", RegexOptions.IgnoreCase);
            sql = Regex.Replace(sql, @"\bWITH\s*\(\s*NOLOCK\s*\)", "", RegexOptions.IgnoreCase);
            sql = Regex.Replace(sql, @"\[([^\]]*)\]", "\"$1\"");
            sql = Regex.Replace(sql, @"\bCOUNT\s*\(\s*\*\s*\)", "CAST(COUNT(*) AS integer)", RegexOptions.IgnoreCase);
            sql = Regex.Replace(sql, @"\bINFORMATION_SCHEMA\.(TABLES|COLUMNS|VIEWS)\b(?!\s*\.)",
                m => string.Format("(SELECT * FROM information_schema.{0} WHERE table_schema NOT IN ('pg_catalog', 'information_schema')) AS {0}", m.Groups[1].Value.ToLowerInvariant()),
                RegexOptions.IgnoreCase);
            // Only a TOP at the very start of the batch is rewritten, to a LIMIT appended at its
            // end. TOP (n), TOP PERCENT or a TOP in a subquery reaches PostgreSQL unchanged.
            Match top = Regex.Match(sql, @"^\s*SELECT\s+TOP\s+(\d+)\s+", RegexOptions.IgnoreCase);
            if (top.Success)
            {
                sql = "SELECT " + sql.Substring(top.Length).TrimEnd().TrimEnd(';') + " LIMIT " + top.Groups[1].Value;
            }
            return sql;
        }
    }

    /// <summary>A reply's token stream.</summary>
    class Tokens
    {
        public static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
        readonly MemoryStream tokens = new MemoryStream();
        long lastDone = -1;
        public int RowCount;

        public bool IsEmpty { get { return tokens.Length == 0; } }

        public void Token(byte type, byte[] data, bool withLength = true)
        {
            tokens.WriteByte(type);
            if (withLength) { tokens.Write(BitConverter.GetBytes((ushort)data.Length), 0, 2); }
            tokens.Write(data, 0, data.Length);
        }

        public void EnvChange(byte type, byte[] newValue, byte[] oldValue)
        {
            Token(0xE3, new[] { type }.Concat(newValue).Concat(oldValue).ToArray());
        }

        public void Error(int number, string message)
        {
            var data = new MemoryStream();
            data.Write(BitConverter.GetBytes(number), 0, 4);
            data.WriteByte(1);
            data.WriteByte(16);
            data.Write(BitConverter.GetBytes((ushort)message.Length), 0, 2);
            byte[] text = Encoding.Unicode.GetBytes(message);
            data.Write(text, 0, text.Length);
            byte[] server = BVarChar("TdsServer");
            data.Write(server, 0, server.Length);
            data.WriteByte(0);
            data.Write(BitConverter.GetBytes(1), 0, 4);
            Token(0xAA, data.ToArray());
        }

        /// <summary>DONE, DONEPROC or DONEINPROC; "more" marks it as not the last, which LastDone undoes.</summary>
        public void Done(ushort status, long count, byte type, bool more = false)
        {
            if (more) { lastDone = tokens.Length; }
            tokens.WriteByte(type);
            tokens.Write(BitConverter.GetBytes((ushort)(status | (more ? 0x0001 : 0))), 0, 2);
            tokens.Write(BitConverter.GetBytes((ushort)0xC1), 0, 2);
            tokens.Write(BitConverter.GetBytes(count), 0, 8);
        }

        /// <summary>The last statement's DONE carries no "more" flag.</summary>
        public void LastDone()
        {
            if (lastDone < 0) { return; }
            byte[] all = tokens.GetBuffer();
            if (all[lastDone] == 0xFD) { all[lastDone + 1] &= 0xFE; }
        }

        /// <summary>
        /// COLMETADATA and ROWs: integers as int or bigint, booleans as bit, everything else as
        /// nvarchar text.
        /// </summary>
        public void Rows(NpgsqlDataReader reader)
        {
            var kinds = new char[reader.FieldCount];
            var meta = new MemoryStream();
            meta.Write(BitConverter.GetBytes((ushort)reader.FieldCount), 0, 2);
            for (int i = 0; i < reader.FieldCount; i++)
            {
                Type type = reader.GetFieldType(i);
                // Unlike SQL Server, which sends each column's own type, this stub sends only int,
                // bigint and bit as such. Every other column, numbers and dates included, goes as
                // nvarchar text cut at 4000 characters.
                kinds[i] = type == typeof(short) || type == typeof(int) ? 'i' : type == typeof(long) ? 'l' : type == typeof(bool) ? 'b' : 's';
                meta.Write(new byte[] { 0, 0, 0, 0, 0x09, 0x00 }, 0, 6);
                byte[] typeInfo = kinds[i] == 'i' ? new byte[] { 0x26, 4 } : kinds[i] == 'l' ? new byte[] { 0x26, 8 } : kinds[i] == 'b' ? new byte[] { 0x68, 1 }
                    : new byte[] { 0xE7, 0x40, 0x1F }.Concat(Collation).ToArray();
                meta.Write(typeInfo, 0, typeInfo.Length);
                byte[] name = BVarChar(reader.GetName(i));
                meta.Write(name, 0, name.Length);
            }
            Token(0x81, meta.ToArray(), false);
            RowCount = 0;
            while (reader.Read())
            {
                var row = new MemoryStream();
                for (int i = 0; i < reader.FieldCount; i++)
                {
                    object value = reader.IsDBNull(i) ? null : reader.GetValue(i);
                    switch (kinds[i])
                    {
                        case 'i': row.WriteByte((byte)(value == null ? 0 : 4)); if (value != null) { row.Write(BitConverter.GetBytes(Convert.ToInt32(value)), 0, 4); } break;
                        case 'l': row.WriteByte((byte)(value == null ? 0 : 8)); if (value != null) { row.Write(BitConverter.GetBytes(Convert.ToInt64(value)), 0, 8); } break;
                        case 'b': row.WriteByte((byte)(value == null ? 0 : 1)); if (value != null) { row.WriteByte((byte)((bool)value ? 1 : 0)); } break;
                        default:
                            if (value == null) { row.Write(new byte[] { 0xFF, 0xFF }, 0, 2); break; }
                            string text = value is IFormattable ? ((IFormattable)value).ToString(null, CultureInfo.InvariantCulture) : value is Array ? string.Join(",", ((Array)value).Cast<object>()) : value.ToString();
                            byte[] bytes = Encoding.Unicode.GetBytes(text.Length > 4000 ? text.Substring(0, 4000) : text);
                            row.Write(BitConverter.GetBytes((ushort)bytes.Length), 0, 2);
                            row.Write(bytes, 0, bytes.Length);
                            break;
                    }
                }
                Token(0xD1, row.ToArray(), false);
                RowCount++;
            }
        }

        public static byte[] BVarChar(string text)
        {
            return new[] { (byte)text.Length }.Concat(Encoding.Unicode.GetBytes(text)).ToArray();
        }

        public byte[] ToArray() { return tokens.ToArray(); }
    }
}
