// Protocol buffer messages of Ink.proto, generated in the style of the Google.ProtocolBuffers 2.x
// C# generator for the runtime in stubs/Google.ProtocolBuffers.
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.ProtocolBuffers;
using pbc = global::Google.ProtocolBuffers.Collections;
using scg = global::System.Collections.Generic;

#region Messages
[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
public sealed partial class Ink : pb::GeneratedMessage<Ink, Ink.Builder> {
  static Ink() {
    object.ReferenceEquals(global::Proto.Ink.Descriptor, null);
  }
  private bool hasRect;
  private global::BaseStruct.Rect rect_;
  private bool hasIdentifier;
  private string identifier_ = "";
  public bool HasIdentifier { get { return hasIdentifier; } }
  public string Identifier { get { return identifier_; } }
  private bool hasDegree;
  private float degree_ = 0F;
  private bool hasOrder;
  private int order_ = 0;
  private bool hasRawPointBytes;
  private pb::ByteString rawPointBytes_ = pb::ByteString.Empty;
  public pb::ByteString RawPointBytes { get { return rawPointBytes_; } }
  private bool hasLineWidth;
  private int lineWidth_ = 0;
  private bool hasLineColor;
  private global::BaseStruct.Color lineColor_;
  private bool hasRawSize;
  private global::BaseStruct.Size rawSize_;
  public bool HasRawSize { get { return hasRawSize; } }
  public global::BaseStruct.Size RawSize { get { return rawSize_ ?? global::BaseStruct.Size.DefaultInstance; } }
  private bool hasModifiedTime;
  private double modifiedTime_ = 0D;
  public override void WriteTo(pb::CodedOutputStream output) {
    if (hasRect) output.WriteMessage(1, rect_);
    if (hasIdentifier) output.WriteString(2, identifier_);
    if (hasDegree) output.WriteFloat(3, degree_);
    if (hasOrder) output.WriteInt32(4, order_);
    if (hasRawPointBytes) output.WriteBytes(5, rawPointBytes_);
    if (hasLineWidth) output.WriteInt32(6, lineWidth_);
    if (hasLineColor) output.WriteMessage(7, lineColor_);
    if (hasRawSize) output.WriteMessage(8, rawSize_);
    if (hasModifiedTime) output.WriteDouble(9, modifiedTime_);
  }
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public sealed partial class Builder : pb::GeneratedBuilder<Ink, Builder> {
    public Builder SetIdentifier(string value) {
      pb::ThrowHelper.ThrowIfNull(value, "value");
      Result.hasIdentifier = true;
      Result.identifier_ = value;
      return this;
    }
    public Builder SetRawPointBytes(pb::ByteString value) {
      pb::ThrowHelper.ThrowIfNull(value, "value");
      Result.hasRawPointBytes = true;
      Result.rawPointBytes_ = value;
      return this;
    }
    public Builder SetRawSize(global::BaseStruct.Size.Builder builderForValue) {
      pb::ThrowHelper.ThrowIfNull(builderForValue, "builderForValue");
      Result.hasRawSize = true;
      Result.rawSize_ = builderForValue.Build();
      return this;
    }
    public override Builder MergeFrom(pb::CodedInputStream input) {
      Ink result = Result;
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
        switch (tag) {
          case 10: result.hasRect = true; result.rect_ = global::BaseStruct.Rect.ReadMessage(input, result.rect_); break;
          case 18: result.hasIdentifier = true; result.identifier_ = input.ReadString(); break;
          case 29: result.hasDegree = true; result.degree_ = input.ReadFloat(); break;
          case 32: result.hasOrder = true; result.order_ = input.ReadInt32(); break;
          case 42: result.hasRawPointBytes = true; result.rawPointBytes_ = input.ReadBytes(); break;
          case 48: result.hasLineWidth = true; result.lineWidth_ = input.ReadInt32(); break;
          case 58: result.hasLineColor = true; result.lineColor_ = global::BaseStruct.Color.ReadMessage(input, result.lineColor_); break;
          case 66: result.hasRawSize = true; result.rawSize_ = global::BaseStruct.Size.ReadMessage(input, result.rawSize_); break;
          case 73: result.hasModifiedTime = true; result.modifiedTime_ = input.ReadDouble(); break;
          default: input.SkipLastField(); break;
        }
      }
      return this;
    }
  }
}

#endregion

#endregion Designer generated code
