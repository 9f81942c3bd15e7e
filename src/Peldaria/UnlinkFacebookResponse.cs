/*
 * Builds an empty reply with no fields. The dictionary form has no keys, the stream form writes
 * and reads nothing, and the dictionary constructor only forwards dict to the base class.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Jalvezo.Common;

#pragma warning disable 0219
#pragma warning disable 0108

namespace Peldaria {

  [Serializable]
  public class UnlinkFacebookResponse : IDLiteBase, IPhotonSerializable {

    public UnlinkFacebookResponse() {}
    public UnlinkFacebookResponse(IDictionary dict) : base(dict) {
    }

    public override string ToString() {
      return string.Format("UnlinkFacebookResponse()");
    }

    #region implemented abstract members of IDLiteBase

    public override Dictionary<string, object> Serialize() {
      return new Dictionary<string, object>() {
      };
    }

    #endregion

    #region IPhotonSerializable implementation

    /// <summary>
    /// Writes zero bytes. The empty Deserialize reads zero bytes to match.
    /// </summary>
    public void Serialize(MemoryStream ms) {
    }

    public void Deserialize(MemoryStream ms) {
    }

    #endregion
  }
}
