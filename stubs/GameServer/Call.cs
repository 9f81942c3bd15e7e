// Stand-in for the game's server: one API call. It reads the request's parameters and checks the
// signed requests' headers (X-USER-ID, X-REQUEST-ID, X-SIGNATURE, X-AUTH-COUNT, X-MASK-DATA) as the
// wire contract between the client's Jackpot.Network requests and this server describes, and signs
// the answers to signed requests.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Peldaria;

namespace GameServer
{
    public class Call
    {
        public readonly GameState State;
        public readonly Dictionary<string, object> Params;
        private readonly NameValueCollection headers;
        private readonly string body;
        private readonly string pathAndQuery;
        private string signKey;

        /// <summary>The calling account (signed requests); null for unsigned ones.</summary>
        public Account Caller;
        /// <summary>The random string of a create, login or transfer request (X-MASK-DATA).</summary>
        public string RandomString;

        /// <summary>host:port the client called (its ServerHost).</summary>
        public string Host = "127.0.0.1";

        public Call(GameState state, string body, NameValueCollection headers, string pathAndQuery)
        {
            State = state;
            this.body = body ?? "";
            Params = Json.ParseObject(this.body);
            this.headers = headers;
            this.pathAndQuery = pathAndQuery;
        }

        public Account Account
        {
            get {
                if (Caller == null) { throw new ApiException(ErrorCode.UN_AUTHORIZED); }
                return Caller;
            }
        }

        public string Header(string name) { return headers[name]; }

        private static string Hmac(string key, string text)
        {
            using (var h = new HMACSHA256(Encoding.UTF8.GetBytes(key))) {
                return string.Concat(h.ComputeHash(Encoding.UTF8.GetBytes(text)).Select(b => b.ToString("x2")));
            }
        }

        private bool SignatureMatches(string key)
        {
            string sig = Header("X-SIGNATURE");
            string signed = pathAndQuery + "\n" + (Header("X-REQUEST-ID") ?? "") + "\n" + body;
            return sig != null && key != null && string.Equals(sig, Hmac(key, signed), StringComparison.OrdinalIgnoreCase);
        }

        private static RSA maskKey;

        private string UnmaskRandom()
        {
            string mask = Header("X-MASK-DATA");
            if (string.IsNullOrEmpty(mask)) { throw new ApiException(ErrorCode.INVALID_SIGNATURE); }
            try {
                if (maskKey == null) {
                    var rsa = RSA.Create();
                    using (var s = typeof(Call).Assembly.GetManifestResourceStream("mask-private.pem"))
                    using (var r = new StreamReader(s)) {
                        rsa.ImportFromPem(r.ReadToEnd());
                    }
                    maskKey = rsa;
                }
                return Encoding.UTF8.GetString(maskKey.Decrypt(Convert.FromBase64String(mask), RSAEncryptionPadding.OaepSHA1));
            }
            catch (Exception e) {
                if (e is ApiException) { throw; }
                throw new ApiException(ErrorCode.INVALID_SIGNATURE);
            }
        }

        /// <summary>MASK(random, value): base64 of a 16-byte IV and AES-256-CBC of the value, keyed by the random string.</summary>
        public string Mask(string value)
        {
            using (var aes = Aes.Create()) {
                aes.Key = Encoding.UTF8.GetBytes(RandomString);
                aes.GenerateIV();
                aes.Mode = CipherMode.CBC;
                aes.Padding = PaddingMode.PKCS7;
                var plain = Encoding.UTF8.GetBytes(value);
                byte[] enc;
                using (var e = aes.CreateEncryptor()) { enc = e.TransformFinalBlock(plain, 0, plain.Length); }
                return Convert.ToBase64String(aes.IV.Concat(enc).ToArray());
            }
        }

        public static string NewKey()
        {
            const string chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";
            var sb = new StringBuilder();
            for (int i = 0; i < 32; i++) { sb.Append(chars[RandomNumberGenerator.GetInt32(chars.Length)]); }
            return sb.ToString();
        }

        /// <summary>Checks the request's signature and finds the calling account.</summary>
        public void Resolve(string path)
        {
            if (Header("X-SIGNATURE") == null) {
                return;
            }
            if (path == "/account/create") {
                RandomString = UnmaskRandom();
                if (!SignatureMatches(RandomString)) { throw new ApiException(ErrorCode.INVALID_SIGNATURE); }
                return;
            }
            int userId;
            int.TryParse(Header("X-USER-ID"), out userId);
            var account = State.Person(userId);
            if (path == "/account/login") {
                if (account == null) { throw new ApiException(ErrorCode.PERSON_ID_NOT_FOUND); }
                RandomString = UnmaskRandom();
                if (!SignatureMatches(account.CommonKey)) { throw new ApiException(ErrorCode.INVALID_SIGNATURE); }
                signKey = account.CommonKey;
                int count;
                if (!int.TryParse(Header("X-AUTH-COUNT"), out count) || count != account.AuthCount) {
                    throw new ApiException(ErrorCode.INVALID_AUTH_COUNT);
                }
                Caller = account;
                return;
            }
            if (account == null || string.IsNullOrEmpty(account.SessionKey)) { throw new ApiException(ErrorCode.UN_AUTHORIZED); }
            signKey = account.SessionKey;
            if (!SignatureMatches(account.SessionKey)) { throw new ApiException(ErrorCode.INVALID_SIGNATURE); }
            if (Header("X-MASK-DATA") != null) { RandomString = UnmaskRandom(); }
            Caller = account;
        }

        /// <summary>The X-SIGNATURE of an answer to a signed request (null when there is none to give).</summary>
        public string AnswerSignature(string answerText)
        {
            if (signKey == null || Header("X-SIGNATURE") == null) { return null; }
            return Hmac(signKey, (Header("X-REQUEST-ID") ?? "") + "\n" + answerText);
        }

        /// <summary>After login the answers are signed with the new session key.</summary>
        public void SignWith(string key) { signKey = key; }

        // ---- parameters ----

        public bool Has(string key) { return Params.ContainsKey(key) && Params[key] != null; }

        public long Long(string key, long fallback = 0)
        {
            object v;
            if (!Params.TryGetValue(key, out v) || v == null) { return fallback; }
            if (v is string) { long l; return long.TryParse((string)v, out l) ? l : fallback; }
            if (v is bool) { return (bool)v ? 1 : 0; }
            return Convert.ToInt64(v);
        }

        public int Int(string key, int fallback = 0) { return (int)Long(key, fallback); }

        /// <summary>The difficulty as the client sends it: DifficultyCode's name (MiniJSON writes an enum so) or its number; normal when absent.</summary>
        public int Difficulty()
        {
            DifficultyCode d;
            return Enum.TryParse(Str("difficulty", "normal"), out d) ? (int)d : (int)DifficultyCode.normal;
        }

        public string Str(string key, string fallback = "")
        {
            object v;
            if (!Params.TryGetValue(key, out v) || v == null) { return fallback; }
            return Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture);
        }

        public bool Bool(string key)
        {
            object v;
            if (!Params.TryGetValue(key, out v) || v == null) { return false; }
            if (v is bool) { return (bool)v; }
            return Long(key) != 0 || "true".Equals(v as string, StringComparison.OrdinalIgnoreCase);
        }

        public List<object> List(string key)
        {
            object v;
            if (!Params.TryGetValue(key, out v) || v == null) { return new List<object>(); }
            var l = v as List<object>;
            if (l != null) { return l; }
            var s = v as string;
            if (s != null) {
                // Lists sent as text: JSON or comma separated.
                if (s.TrimStart().StartsWith("[")) {
                    var parsed = Json.ParseObject("{\"v\":" + s + "}");
                    return parsed.ContainsKey("v") ? (parsed["v"] as List<object> ?? new List<object>()) : new List<object>();
                }
                return s.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(x => (object)x.Trim()).ToList();
            }
            return new List<object> { v };
        }

        public List<long> Longs(string key)
        {
            var result = new List<long>();
            foreach (var o in List(key)) {
                long l;
                if (o is string) {
                    if (long.TryParse((string)o, out l)) { result.Add(l); }
                }
                else if (o is long || o is double || o is bool) {
                    result.Add(Convert.ToInt64(o));
                }
            }
            return result;
        }
    }
}
