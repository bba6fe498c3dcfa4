// Protocol buffer messages of Image.proto, generated in the style of the Google.ProtocolBuffers 2.x
// C# generator for the runtime in stubs/Google.ProtocolBuffers.
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.ProtocolBuffers;
using pbc = global::Google.ProtocolBuffers.Collections;
using scg = global::System.Collections.Generic;

#region Messages
[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
public sealed partial class Image : pb::GeneratedMessage<Image, Image.Builder> {
  static Image() {
    object.ReferenceEquals(global::Proto.Image.Descriptor, null);
  }
  private bool hasRect;
  private global::BaseStruct.Rect rect_;
  private bool hasIdentifier;
  private string identifier_ = "";
  private bool hasDegree;
  private float degree_ = 0F;
  private bool hasOrder;
  private int order_ = 0;
  private bool hasRawData;
  private pb::ByteString rawData_ = pb::ByteString.Empty;
  public override void WriteTo(pb::CodedOutputStream output) {
    if (hasRect) output.WriteMessage(1, rect_);
    if (hasIdentifier) output.WriteString(2, identifier_);
    if (hasDegree) output.WriteFloat(3, degree_);
    if (hasOrder) output.WriteInt32(4, order_);
    if (hasRawData) output.WriteBytes(5, rawData_);
  }
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public sealed partial class Builder : pb::GeneratedBuilder<Image, Builder> {
    public override Builder MergeFrom(pb::CodedInputStream input) {
      Image result = Result;
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
        switch (tag) {
          case 10: result.hasRect = true; result.rect_ = global::BaseStruct.Rect.ReadMessage(input, result.rect_); break;
          case 18: result.hasIdentifier = true; result.identifier_ = input.ReadString(); break;
          case 29: result.hasDegree = true; result.degree_ = input.ReadFloat(); break;
          case 32: result.hasOrder = true; result.order_ = input.ReadInt32(); break;
          case 42: result.hasRawData = true; result.rawData_ = input.ReadBytes(); break;
          default: input.SkipLastField(); break;
        }
      }
      return this;
    }
  }
}

#endregion

#endregion Designer generated code
