using System.Collections.Generic;
using ExitGames.Client.Photon;
using Hashtable = ExitGames.Client.Photon.Hashtable;

namespace WSNet
{
    /// <summary>
    /// Custom property values travel and are kept by the server in Photon's format (Protocol);
    /// keys starting with ':' are plain values the server filters rooms by. These parameters carry
    /// such property tables (a table of them by actor too); a raised event's content (Data) travels
    /// in Protocol's format as well.
    /// </summary>
    internal static class PropertyCoding
    {
        public static readonly byte[] PropertyParameters = {
            ParameterCode.Properties, ParameterCode.PlayerProperties, ParameterCode.GameProperties,
        };

        public static bool IsPlain(object key)
        {
            string s = key as string;
            return s == null || s.StartsWith(":");
        }
    }

    /// <summary>
    /// Prepares outgoing requests: custom property values are encoded with Protocol for the
    /// server, and the authentication request carries the nonce the server asked it to sign.
    /// PostProcess puts the caller's own tables back.
    /// </summary>
    internal class OutgoingMessageFilter
    {
        /// <summary>The request that answers the server's authorization event (event 100).</summary>
        public const byte AuthenticateOperation = 100;
        public const byte NonceParameter = 100;

        private readonly NetworkingPeer networkingPeer;
        private readonly Dictionary<byte, object> originals = new Dictionary<byte, object>();
        private string nonce;

        public OutgoingMessageFilter(NetworkingPeer networkingPeer)
        {
            this.networkingPeer = networkingPeer;
        }

        public void SetNonce(string nonce)
        {
            this.nonce = nonce;
        }

        public void PreProcess(byte opCode, Dictionary<byte, object> parameters)
        {
            originals.Clear();
            if (parameters == null)
            {
                return;
            }
            if (opCode == AuthenticateOperation && nonce != null)
            {
                parameters[NonceParameter] = nonce;
            }
            if (opCode == OperationCode.RaiseEvent && parameters.ContainsKey(ParameterCode.Data))
            {
                originals[ParameterCode.Data] = parameters[ParameterCode.Data];
                parameters[ParameterCode.Data] = Protocol.Serialize(parameters[ParameterCode.Data]);
            }
            foreach (byte code in PropertyCoding.PropertyParameters)
            {
                object value;
                Hashtable props;
                if (!parameters.TryGetValue(code, out value) || (props = value as Hashtable) == null)
                {
                    continue;
                }
                Hashtable encoded = new Hashtable();
                foreach (System.Collections.DictionaryEntry e in props)
                {
                    encoded[e.Key] = PropertyCoding.IsPlain(e.Key) ? e.Value : Protocol.Serialize(e.Value);
                }
                originals[code] = props;
                parameters[code] = encoded;
            }
        }

        public void PostProcess(byte opCode, Dictionary<byte, object> parameters)
        {
            foreach (KeyValuePair<byte, object> kv in originals)
            {
                parameters[kv.Key] = kv.Value;
            }
            originals.Clear();
        }
    }

    /// <summary>Decodes the Protocol-encoded custom property values in incoming events and responses.</summary>
    internal class IncomingMessageFilter
    {
        public void Process(Message msg)
        {
            if (msg.Parameters == null)
            {
                return;
            }
            object data;
            if (msg.Parameters.TryGetValue(ParameterCode.Data, out data) && data is byte[])
            {
                msg.Parameters[ParameterCode.Data] = Protocol.Deserialize((byte[])data);
            }
            foreach (byte code in PropertyCoding.PropertyParameters)
            {
                object value;
                Hashtable props;
                if (!msg.Parameters.TryGetValue(code, out value) || (props = value as Hashtable) == null)
                {
                    continue;
                }
                msg.Parameters[code] = Decode(props);
            }
        }

        private static Hashtable Decode(Hashtable props)
        {
            Hashtable decoded = new Hashtable();
            foreach (System.Collections.DictionaryEntry e in props)
            {
                byte[] bytes = e.Value as byte[];
                Hashtable inner = e.Value as Hashtable;
                decoded[e.Key] = inner != null ? Decode(inner) : !PropertyCoding.IsPlain(e.Key) && bytes != null ? Protocol.Deserialize(bytes) : e.Value;
            }
            return decoded;
        }
    }
}
