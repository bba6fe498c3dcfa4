// Protocol buffer messages of LockMyInkPB.proto, generated in the style of the Google.ProtocolBuffers 2.x
// C# generator for the runtime in stubs/Google.ProtocolBuffers.
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.ProtocolBuffers;
using pbc = global::Google.ProtocolBuffers.Collections;
using scg = global::System.Collections.Generic;

#region Messages
[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
public sealed partial class LockInfo : pb::GeneratedMessage<LockInfo, LockInfo.Builder> {
  static LockInfo() {
    object.ReferenceEquals(global::LockMyInkPB.Descriptor, null);
  }
  private bool hasVersion;
  private int version_ = 0;
  public bool HasVersion { get { return hasVersion; } }
  public int Version { get { return version_; } }
  private bool hasLock;
  private pb::ByteString lock_ = pb::ByteString.Empty;
  public bool HasLock { get { return hasLock; } }
  public pb::ByteString Lock { get { return lock_; } }
  public override void WriteTo(pb::CodedOutputStream output) {
    if (hasVersion) output.WriteInt32(1, version_);
    if (hasLock) output.WriteBytes(2, lock_);
  }
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public sealed partial class Builder : pb::GeneratedBuilder<LockInfo, Builder> {
    public Builder SetVersion(int value) {
      Result.hasVersion = true;
      Result.version_ = value;
      return this;
    }
    public Builder SetLock(pb::ByteString value) {
      pb::ThrowHelper.ThrowIfNull(value, "value");
      Result.hasLock = true;
      Result.lock_ = value;
      return this;
    }
    public override Builder MergeFrom(pb::CodedInputStream input) {
      LockInfo result = Result;
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
        switch (tag) {
          case 8: result.hasVersion = true; result.version_ = input.ReadInt32(); break;
          case 18: result.hasLock = true; result.lock_ = input.ReadBytes(); break;
          default: input.SkipLastField(); break;
        }
      }
      return this;
    }
  }
}

#endregion

#endregion Designer generated code
