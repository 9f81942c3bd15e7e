// Stand-in for the game's server: the client database. At start the SQLite file is built from the
// shipped ClientDb/schema.sql and ClientDb/data.sql; the client downloads it encrypted as
// ClientDbDownloader/CryptUtil read it: a 16-byte IV, then AES-128-CBC (PKCS7) of the file, with the
// key ApiDictionary.DbEncryptionKey as UTF-8 bytes cut or zero-padded to 16 bytes. The server reads
// its own masters (characters, items, accessories...) from the same database.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Microsoft.Data.Sqlite;
using Peldaria;

namespace GameServer
{
    public sealed class ClientDb : IDisposable
    {
        public byte[] FileBytes { get; private set; }
        private readonly string path;

        private ClientDb(string path)
        {
            this.path = path;
            FileBytes = File.ReadAllBytes(path);
        }

        public void Dispose()
        {
            try { File.Delete(path); } catch (IOException) { }
        }

        public static string ReadSql(string name)
        {
            using (var s = typeof(ClientDb).Assembly.GetManifestResourceStream("ClientDb." + name))
            using (var r = new StreamReader(s, Encoding.UTF8)) {
                return r.ReadToEnd();
            }
        }

        public static ClientDb Build()
        {
            string file = Path.Combine(Path.GetTempPath(), "gameserver-clientdb-" + Guid.NewGuid().ToString("N") + ".sqlite");
            using (var conn = new SqliteConnection("Data Source=" + file + ";Pooling=False")) {
                conn.Open();
                using (var tx = conn.BeginTransaction()) {
                    foreach (var name in new[] { "schema.sql", "data.sql" }) {
                        using (var cmd = conn.CreateCommand()) {
                            cmd.Transaction = tx;
                            cmd.CommandText = ReadSql(name);
                            cmd.ExecuteNonQuery();
                        }
                    }
                    tx.Commit();
                }
            }
            return new ClientDb(file);
        }

        /// <summary>Rows of a query as column-name dictionaries.</summary>
        public List<Dictionary<string, object>> Query(string sql)
        {
            var rows = new List<Dictionary<string, object>>();
            using (var conn = new SqliteConnection("Data Source=" + path + ";Mode=ReadOnly;Pooling=False")) {
                conn.Open();
                using (var cmd = conn.CreateCommand()) {
                    cmd.CommandText = sql;
                    using (var r = cmd.ExecuteReader()) {
                        while (r.Read()) {
                            var row = new Dictionary<string, object>();
                            for (int i = 0; i < r.FieldCount; i++) {
                                row[r.GetName(i)] = r.IsDBNull(i) ? null : r.GetValue(i);
                            }
                            rows.Add(row);
                        }
                    }
                }
            }
            return rows;
        }

        public static byte[] Key()
        {
            var key = new byte[16];
            var raw = Encoding.UTF8.GetBytes(ApiDictionary.DbEncryptionKey);
            Array.Copy(raw, key, Math.Min(raw.Length, 16));
            return key;
        }

        public static byte[] Encrypt(byte[] plain)
        {
            using (var aes = Aes.Create()) {
                aes.KeySize = 128;
                aes.BlockSize = 128;
                aes.Mode = CipherMode.CBC;
                aes.Padding = PaddingMode.PKCS7;
                aes.Key = Key();
                aes.GenerateIV();
                byte[] body;
                using (var enc = aes.CreateEncryptor()) {
                    body = enc.TransformFinalBlock(plain, 0, plain.Length);
                }
                var result = new byte[16 + body.Length];
                Array.Copy(aes.IV, result, 16);
                Array.Copy(body, 0, result, 16, body.Length);
                return result;
            }
        }
    }
}
