// Protocol buffer messages of Exchange.proto, generated in the style of the Google.ProtocolBuffers 2.x
// C# generator for the runtime in stubs/Google.ProtocolBuffers.
// Exchange.proto (the .wnxf container) is not in the repository: its descriptor holds the
// fields the code uses.
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.ProtocolBuffers;
using pbc = global::Google.ProtocolBuffers.Collections;
using pbd = global::Google.ProtocolBuffers.Descriptors;
using scg = global::System.Collections.Generic;
namespace Proto {
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public static class Exchange {
    #region Static variables
    internal static pbd::MessageDescriptor internal__static_Exchange__Descriptor;
    internal static pb::FieldAccess.FieldAccessorTable<global::Exchange, global::Exchange.Builder> internal__static_Exchange__FieldAccessorTable;
    #endregion
    #region Descriptor
    public static pbd::FileDescriptor Descriptor {
      get { return descriptor; }
    }
    private static pbd::FileDescriptor descriptor;

    static Exchange() {
      byte[] descriptorData = global::System.Convert.FromBase64String(
        string.Concat(
          "Cg5FeGNoYW5nZS5wcm90bxoKTm90ZS5wcm90byJCCghFeGNoYW5nZRIPCgd2ZXJzaW9uGAEg",
          "AigFEhMKBG5vdGUYAiABKAsyBS5Ob3RlEhAKCHppcFBhZ2VzGAMgAygM"));
      pbd::FileDescriptor.InternalDescriptorAssigner assigner = delegate(pbd::FileDescriptor root) {
        descriptor = root;
        internal__static_Exchange__Descriptor = Descriptor.MessageTypes[0];
        internal__static_Exchange__FieldAccessorTable =
            new pb::FieldAccess.FieldAccessorTable<global::Exchange, global::Exchange.Builder>(internal__static_Exchange__Descriptor,
                new string[] { "Version", "Note", "ZipPages", });
        return null;
      };
      pbd::FileDescriptor.InternalBuildGeneratedFileFrom(descriptorData,
        new pbd::FileDescriptor[] {
        global::Proto.Note.Descriptor,
        }, assigner);
    }
    #endregion
  }
}

#region Messages
[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
public sealed partial class Exchange : pb::GeneratedMessage<Exchange, Exchange.Builder> {
  static Exchange() {
    object.ReferenceEquals(global::Proto.Exchange.Descriptor, null);
  }
  private bool hasVersion;
  private int version_ = 0;
  private bool hasNote;
  private global::Note note_;
  public bool HasNote { get { return hasNote; } }
  public global::Note Note { get { return note_ ?? global::Note.DefaultInstance; } }
  private pbc::PopsicleList<pb::ByteString> zipPages_ = new pbc::PopsicleList<pb::ByteString>();
  public scg::IList<pb::ByteString> ZipPagesList { get { return zipPages_; } }
  public override bool IsInitialized {
    get {
      if (!hasVersion) return false;
      if (hasNote && !note_.IsInitialized) return false;
      return true;
    }
  }
  protected override void MakeReadOnly() {
    zipPages_.MakeReadOnly();
  }
  public override void WriteTo(pb::CodedOutputStream output) {
    if (hasVersion) output.WriteInt32(1, version_);
    if (hasNote) output.WriteMessage(2, note_);
    foreach (pb::ByteString element in zipPages_) output.WriteBytes(3, element);
  }
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public sealed partial class Builder : pb::GeneratedBuilder<Exchange, Builder> {
    public Builder SetVersion(int value) {
      Result.hasVersion = true;
      Result.version_ = value;
      return this;
    }
    public Builder SetNote(global::Note.Builder builderForValue) {
      pb::ThrowHelper.ThrowIfNull(builderForValue, "builderForValue");
      Result.hasNote = true;
      Result.note_ = builderForValue.Build();
      return this;
    }
    public Builder AddZipPages(pb::ByteString value) {
      pb::ThrowHelper.ThrowIfNull(value, "value");
      Result.zipPages_.Add(value);
      return this;
    }
    public override Builder MergeFrom(pb::CodedInputStream input) {
      Exchange result = Result;
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
        switch (tag) {
          case 8: result.hasVersion = true; result.version_ = input.ReadInt32(); break;
          case 18: result.hasNote = true; result.note_ = global::Note.ReadMessage(input, result.note_); break;
          case 26: result.zipPages_.Add(input.ReadBytes()); break;
          default: input.SkipLastField(); break;
        }
      }
      return this;
    }
  }
}

#endregion

#endregion Designer generated code
