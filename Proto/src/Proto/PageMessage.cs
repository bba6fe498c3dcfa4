// Protocol buffer messages of Page.proto, generated in the style of the Google.ProtocolBuffers 2.x
// C# generator for the runtime in stubs/Google.ProtocolBuffers.
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.ProtocolBuffers;
using pbc = global::Google.ProtocolBuffers.Collections;
using scg = global::System.Collections.Generic;

#region Messages
[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
public sealed partial class Page : pb::GeneratedMessage<Page, Page.Builder> {
  static Page() {
    object.ReferenceEquals(global::Proto.Page.Descriptor, null);
  }
  #region Nested types
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public static partial class Types {
    public enum BackgroundStyle {
      None = 0,
    }
  }
  #endregion
  private bool hasVersion;
  private int version_ = 0;
  private bool hasIdentifier;
  private string identifier_ = "";
  public bool HasIdentifier { get { return hasIdentifier; } }
  public string Identifier { get { return identifier_; } }
  private bool hasModifiedTime;
  private double modifiedTime_ = 0D;
  private bool hasBackgroundStyle;
  private global::Page.Types.BackgroundStyle backgroundStyle_ = global::Page.Types.BackgroundStyle.None;
  private pbc::PopsicleList<global::Ink> inks_ = new pbc::PopsicleList<global::Ink>();
  public global::Ink GetInks(int index) { return inks_[index]; }
  private pbc::PopsicleList<global::Text> texts_ = new pbc::PopsicleList<global::Text>();
  private pbc::PopsicleList<global::Image> images_ = new pbc::PopsicleList<global::Image>();
  private pbc::PopsicleList<global::Sticker> stickers_ = new pbc::PopsicleList<global::Sticker>();
  private pbc::PopsicleList<global::Proto.RecogHistory> recognizations_ = new pbc::PopsicleList<global::Proto.RecogHistory>();
  public int RecognizationsCount { get { return recognizations_.Count; } }
  public global::Proto.RecogHistory GetRecognizations(int index) { return recognizations_[index]; }
  private bool hasOrder;
  private int order_ = 0;
  public override bool IsInitialized {
    get {
      if (!hasVersion) return false;
      if (!hasIdentifier) return false;
      return true;
    }
  }
  protected override void MakeReadOnly() {
    inks_.MakeReadOnly();
    texts_.MakeReadOnly();
    images_.MakeReadOnly();
    stickers_.MakeReadOnly();
    recognizations_.MakeReadOnly();
  }
  public override void WriteTo(pb::CodedOutputStream output) {
    if (hasVersion) output.WriteInt32(1, version_);
    if (hasIdentifier) output.WriteString(2, identifier_);
    if (hasModifiedTime) output.WriteDouble(3, modifiedTime_);
    if (hasBackgroundStyle) output.WriteEnum(4, (int) backgroundStyle_);
    foreach (global::Ink element in inks_) output.WriteMessage(5, element);
    foreach (global::Text element in texts_) output.WriteMessage(6, element);
    foreach (global::Image element in images_) output.WriteMessage(7, element);
    foreach (global::Sticker element in stickers_) output.WriteMessage(8, element);
    foreach (global::Proto.RecogHistory element in recognizations_) output.WriteMessage(9, element);
    if (hasOrder) output.WriteInt32(10, order_);
  }
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public sealed partial class Builder : pb::GeneratedBuilder<Page, Builder> {
    public Builder SetVersion(int value) {
      Result.hasVersion = true;
      Result.version_ = value;
      return this;
    }
    public Builder SetIdentifier(string value) {
      pb::ThrowHelper.ThrowIfNull(value, "value");
      Result.hasIdentifier = true;
      Result.identifier_ = value;
      return this;
    }
    public Builder AddInks(global::Ink.Builder builderForValue) {
      pb::ThrowHelper.ThrowIfNull(builderForValue, "builderForValue");
      Result.inks_.Add(builderForValue.Build());
      return this;
    }
    public Builder AddRecognizations(global::Proto.RecogHistory.Builder builderForValue) {
      pb::ThrowHelper.ThrowIfNull(builderForValue, "builderForValue");
      Result.recognizations_.Add(builderForValue.Build());
      return this;
    }
    public override Builder MergeFrom(pb::CodedInputStream input) {
      Page result = Result;
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
        switch (tag) {
          case 8: result.hasVersion = true; result.version_ = input.ReadInt32(); break;
          case 18: result.hasIdentifier = true; result.identifier_ = input.ReadString(); break;
          case 25: result.hasModifiedTime = true; result.modifiedTime_ = input.ReadDouble(); break;
          case 32: result.hasBackgroundStyle = true; result.backgroundStyle_ = (global::Page.Types.BackgroundStyle) input.ReadEnum(); break;
          case 42: result.inks_.Add(global::Ink.ReadMessage(input, null)); break;
          case 50: result.texts_.Add(global::Text.ReadMessage(input, null)); break;
          case 58: result.images_.Add(global::Image.ReadMessage(input, null)); break;
          case 66: result.stickers_.Add(global::Sticker.ReadMessage(input, null)); break;
          case 74: result.recognizations_.Add(global::Proto.RecogHistory.ReadMessage(input, null)); break;
          case 80: result.hasOrder = true; result.order_ = input.ReadInt32(); break;
          default: input.SkipLastField(); break;
        }
      }
      return this;
    }
  }
}

#endregion

#endregion Designer generated code
