/*
 * One envelope type carries every kind of traffic: requests, responses, events, status codes,
 * timestamps, reconnect and authentication notices. Type tells which fields are meaningful, and
 * each factory sets only those fields, leaving the rest at their defaults. ReadMsgpack decodes
 * incoming frames, which start with an unsigned type tag followed by type-specific fields in a
 * fixed order. WriteMsgpack encodes only outgoing Request and Timestamp messages. Apart from
 * Timestamp, the types it can write are not the ones ReadMsgpack can read.
 */
using System;
using System.Collections.Generic;
using MsgPack;
using UnityEngine;

namespace WSNet {
    class Message {
        public MessageType Type;
        public short Code;
        public short ReturnCode;
        public Dictionary<byte, System.Object> Parameters;
        public string DebugMessage;
        public long Timestamp;
        public uint LastSeq;
        public string ReconnectKey;


        /// <summary>
        /// Private shortcut into Parameters. It throws KeyNotFoundException for a missing key and
        /// NullReferenceException when Parameters is null, as it is for status, timestamp,
        /// reconnect and authentication messages.
        /// </summary>
        private object this[byte key] => this.Parameters[key];

        public Message() {
        }

        /// <summary>
        /// The byte opcode is widened into the short Code field. WriteMsgpack narrows it back to a
        /// byte.
        /// </summary>
        public static Message NewRequest(byte opCode, Dictionary<byte, object> param) {
            return new Message
            {
                Type = MessageType.Request,
                Code = opCode,
                Parameters = param,
            };
        }

        public static Message NewResponse(byte opCode, Int16 returnCode, Dictionary<byte, object> param,  String debug) {
            return new Message
            {
                Type = MessageType.Response,
                Code = opCode,
                ReturnCode = returnCode,
                Parameters = param,
                DebugMessage = debug,
            };
        }

        public static Message NewEvent(byte evCode, Dictionary<byte, object> param) {
            return new Message
            {
                Type = MessageType.Event,
                Code = evCode,
                Parameters = param,
            };
        }

        /// <summary>
        /// Status messages reuse Code for the status code and carry no parameters.
        /// </summary>
        public static Message NewStatus(Int16 stCode) {
            return new Message
            {
                Type = MessageType.Status,
                Code = stCode,
            };
        }

        public static Message NewTimestamp(long timestamp = 0) {
            return new Message
            {
                Type = MessageType.Timestamp,
                Timestamp = timestamp,
            };
        }

        public static Message NewReconnected(uint seq = 0) {
            return new Message
            {
                Type = MessageType.Reconnected,
                LastSeq = seq,
            };
        }

        public static Message NewAuthenticated(string key) {
            return new Message
            {
                Type = MessageType.Authenticated,
                ReconnectKey = key,
            };
        }

        /// <summary>
        /// Returns null when the reader has nothing left, which lets callers stop at end of input.
        /// It throws when the leading tag is not unsigned or names a type it cannot decode.
        /// </summary>
        public static Message ReadMsgpack(MsgPackReader r) {
            if (!r.Read()) {
                return null;
            }
            if (!r.IsUnsigned()) {
                throw new Exception("Bad format: " + r.Type);
            }
            var type = (MessageType)r.ValueUnsigned;

            switch (type) {
                case MessageType.Event: {
                    // The reader is sequential, so each case must read fields in exactly the order
                    // the sender wrote them. For an event that order is code, then the byte-keyed
                    // parameter map.
                    var code = (byte)MsgpackUtil.UnpackUnsigned(r);
                    var param = MsgpackUtil.UnpackByteMap(r);
                    return NewEvent(code, param);
                }
                case MessageType.Response: {
                    // A response frame holds, in this order, the opcode, return code, parameter
                    // map and debug string.
                    var code = (byte)MsgpackUtil.UnpackUnsigned(r);
                    var returnCode = (Int16)MsgpackUtil.UnpackUnsigned(r);
                    var param = MsgpackUtil.UnpackByteMap(r);
                    var debug = MsgpackUtil.UnpackString(r);
                    return NewResponse(code, returnCode, param, debug);
                }
                case MessageType.Timestamp: {
                    var timestamp = MsgpackUtil.UnpackUnsigned(r);
                    return NewTimestamp(timestamp);
                }
                case MessageType.Reconnected: {
                    var seq = MsgpackUtil.UnpackUnsigned(r);
                    return NewReconnected(seq);
                }
                case MessageType.Authenticated: {
                    var key = MsgpackUtil.UnpackString(r);
                    return NewAuthenticated(key);
                }
                default:
                    throw new Exception("Unknown Message type: " + type);
            }
        }

        /// <summary>
        /// A request is written as type byte, opcode byte, then the parameter dictionary packed by
        /// BoxingPacker.
        /// </summary>
        public void WriteMsgpack(MsgPackWriter w) {
            switch (Type) {
                case MessageType.Request: {
                    w.Write((byte)Type);
                    w.Write((byte)Code);
                    var packer = new BoxingPacker();
                    packer.Pack(w, Parameters);
                    break;
                }
                // Only the type tag is written. The Timestamp field is not sent, so the frame asks
                // for a timestamp rather than reporting one.
                case MessageType.Timestamp:
                    w.Write((byte)Type);
                    break;
                // Every other type throws, including Response and Event, which are only ever read.
                default:
                    throw new Exception("Doesn't support packing type: " + Type);
            }
        }
    }
}
