// Protocol buffer messages of Sticker.proto, generated in the style of the Google.ProtocolBuffers 2.x
// C# generator for the runtime in stubs/Google.ProtocolBuffers.
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.ProtocolBuffers;
using pbc = global::Google.ProtocolBuffers.Collections;
using scg = global::System.Collections.Generic;

#region Messages
[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
public sealed partial class Sticker : pb::GeneratedMessage<Sticker, Sticker.Builder> {
  static Sticker() {
    object.ReferenceEquals(global::Proto.Sticker.Descriptor, null);
  }
  private bool hasRect;
  private global::BaseStruct.Rect rect_;
  private bool hasIdentifier;
  private string identifier_ = "";
  private bool hasDegree;
  private float degree_ = 0F;
  private bool hasOrder;
  private int order_ = 0;
  private bool hasStickerGroup;
  private string stickerGroup_ = "";
  private bool hasStickerName;
  private string stickerName_ = "";
  public override void WriteTo(pb::CodedOutputStream output) {
    if (hasRect) output.WriteMessage(1, rect_);
    if (hasIdentifier) output.WriteString(2, identifier_);
    if (hasDegree) output.WriteFloat(3, degree_);
    if (hasOrder) output.WriteInt32(4, order_);
    if (hasStickerGroup) output.WriteString(5, stickerGroup_);
    if (hasStickerName) output.WriteString(6, stickerName_);
  }
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public sealed partial class Builder : pb::GeneratedBuilder<Sticker, Builder> {
    public override Builder MergeFrom(pb::CodedInputStream input) {
      Sticker result = Result;
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
        switch (tag) {
          case 10: result.hasRect = true; result.rect_ = global::BaseStruct.Rect.ReadMessage(input, result.rect_); break;
          case 18: result.hasIdentifier = true; result.identifier_ = input.ReadString(); break;
          case 29: result.hasDegree = true; result.degree_ = input.ReadFloat(); break;
          case 32: result.hasOrder = true; result.order_ = input.ReadInt32(); break;
          case 42: result.hasStickerGroup = true; result.stickerGroup_ = input.ReadString(); break;
          case 50: result.hasStickerName = true; result.stickerName_ = input.ReadString(); break;
          default: input.SkipLastField(); break;
        }
      }
      return this;
    }
  }
}

#endregion

#endregion Designer generated code
