// Protocol buffer messages of Text.proto, generated in the style of the Google.ProtocolBuffers 2.x
// C# generator for the runtime in stubs/Google.ProtocolBuffers.
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.ProtocolBuffers;
using pbc = global::Google.ProtocolBuffers.Collections;
using scg = global::System.Collections.Generic;

#region Messages
[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
public sealed partial class Text : pb::GeneratedMessage<Text, Text.Builder> {
  static Text() {
    object.ReferenceEquals(global::Proto.Text.Descriptor, null);
  }
  private bool hasRect;
  private global::BaseStruct.Rect rect_;
  private bool hasIdentifier;
  private string identifier_ = "";
  private bool hasDegree;
  private float degree_ = 0F;
  private bool hasOrder;
  private int order_ = 0;
  private bool hasFontSize;
  private string fontSize_ = "";
  private bool hasColor;
  private global::BaseStruct.Color color_;
  private bool hasTextValue;
  private string textValue_ = "";
  public override void WriteTo(pb::CodedOutputStream output) {
    if (hasRect) output.WriteMessage(1, rect_);
    if (hasIdentifier) output.WriteString(2, identifier_);
    if (hasDegree) output.WriteFloat(3, degree_);
    if (hasOrder) output.WriteInt32(4, order_);
    if (hasFontSize) output.WriteString(5, fontSize_);
    if (hasColor) output.WriteMessage(6, color_);
    if (hasTextValue) output.WriteString(7, textValue_);
  }
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public sealed partial class Builder : pb::GeneratedBuilder<Text, Builder> {
    public override Builder MergeFrom(pb::CodedInputStream input) {
      Text result = Result;
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
        switch (tag) {
          case 10: result.hasRect = true; result.rect_ = global::BaseStruct.Rect.ReadMessage(input, result.rect_); break;
          case 18: result.hasIdentifier = true; result.identifier_ = input.ReadString(); break;
          case 29: result.hasDegree = true; result.degree_ = input.ReadFloat(); break;
          case 32: result.hasOrder = true; result.order_ = input.ReadInt32(); break;
          case 42: result.hasFontSize = true; result.fontSize_ = input.ReadString(); break;
          case 50: result.hasColor = true; result.color_ = global::BaseStruct.Color.ReadMessage(input, result.color_); break;
          case 58: result.hasTextValue = true; result.textValue_ = input.ReadString(); break;
          default: input.SkipLastField(); break;
        }
      }
      return this;
    }
  }
}

#endregion

#endregion Designer generated code
