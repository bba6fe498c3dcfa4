// Protocol buffer messages of Recog.proto, generated in the style of the Google.ProtocolBuffers 2.x
// C# generator for the runtime in stubs/Google.ProtocolBuffers.
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.ProtocolBuffers;
using pbc = global::Google.ProtocolBuffers.Collections;
using scg = global::System.Collections.Generic;
namespace Proto {

  #region Messages
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public sealed partial class RecogHistory : pb::GeneratedMessage<RecogHistory, RecogHistory.Builder> {
    static RecogHistory() {
      object.ReferenceEquals(global::Proto.Recog.Descriptor, null);
    }
    #region Nested types
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public static partial class Types {
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public sealed partial class TextResult : pb::GeneratedMessage<TextResult, TextResult.Builder> {
        static TextResult() {
          object.ReferenceEquals(global::Proto.Recog.Descriptor, null);
        }
        private bool hasRect;
        private global::BaseStruct.Rect rect_;
        public bool HasRect { get { return hasRect; } }
        public global::BaseStruct.Rect Rect { get { return rect_ ?? global::BaseStruct.Rect.DefaultInstance; } }
        private bool hasCandidate;
        private string candidate_ = "";
        public string Candidate { get { return candidate_; } }
        public override void WriteTo(pb::CodedOutputStream output) {
          if (hasRect) output.WriteMessage(1, rect_);
          if (hasCandidate) output.WriteString(2, candidate_);
        }
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public sealed partial class Builder : pb::GeneratedBuilder<TextResult, Builder> {
          public Builder SetRect(global::BaseStruct.Rect.Builder builderForValue) {
            pb::ThrowHelper.ThrowIfNull(builderForValue, "builderForValue");
            Result.hasRect = true;
            Result.rect_ = builderForValue.Build();
            return this;
          }
          public Builder SetCandidate(string value) {
            pb::ThrowHelper.ThrowIfNull(value, "value");
            Result.hasCandidate = true;
            Result.candidate_ = value;
            return this;
          }
          public override Builder MergeFrom(pb::CodedInputStream input) {
            TextResult result = Result;
            uint tag;
            while ((tag = input.ReadTag()) != 0) {
              switch (tag) {
                case 10: result.hasRect = true; result.rect_ = global::BaseStruct.Rect.ReadMessage(input, result.rect_); break;
                case 18: result.hasCandidate = true; result.candidate_ = input.ReadString(); break;
                default: input.SkipLastField(); break;
              }
            }
            return this;
          }
        }
      }
    }
    #endregion
    private bool hasIdentifier;
    private string identifier_ = "";
    public string Identifier { get { return identifier_; } }
    private bool hasModifiedTime;
    private double modifiedTime_ = 0D;
    private bool hasResultString;
    private string resultString_ = "";
    public string ResultString { get { return resultString_; } }
    private pbc::PopsicleList<global::Proto.RecogHistory.Types.TextResult> recognitionResults_ = new pbc::PopsicleList<global::Proto.RecogHistory.Types.TextResult>();
    public scg::IList<global::Proto.RecogHistory.Types.TextResult> RecognitionResultsList { get { return recognitionResults_; } }
    private bool hasClipRect;
    private global::BaseStruct.Rect clipRect_;
    public global::BaseStruct.Rect ClipRect { get { return clipRect_ ?? global::BaseStruct.Rect.DefaultInstance; } }
    private bool hasLanguage;
    private int language_ = 0;
    public int Language { get { return language_; } }
    private bool hasInkIdentifier;
    private string inkIdentifier_ = "";
    protected override void MakeReadOnly() {
      recognitionResults_.MakeReadOnly();
    }
    public override void WriteTo(pb::CodedOutputStream output) {
      if (hasIdentifier) output.WriteString(1, identifier_);
      if (hasResultString) output.WriteString(2, resultString_);
      foreach (global::Proto.RecogHistory.Types.TextResult element in recognitionResults_) output.WriteMessage(4, element);
      if (hasClipRect) output.WriteMessage(5, clipRect_);
      if (hasModifiedTime) output.WriteDouble(6, modifiedTime_);
      if (hasLanguage) output.WriteInt32(7, language_);
      if (hasInkIdentifier) output.WriteString(8, inkIdentifier_);
    }
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public sealed partial class Builder : pb::GeneratedBuilder<RecogHistory, Builder> {
      public Builder SetIdentifier(string value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        Result.hasIdentifier = true;
        Result.identifier_ = value;
        return this;
      }
      public Builder SetResultString(string value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        Result.hasResultString = true;
        Result.resultString_ = value;
        return this;
      }
      public Builder AddRecognitionResults(global::Proto.RecogHistory.Types.TextResult.Builder builderForValue) {
        pb::ThrowHelper.ThrowIfNull(builderForValue, "builderForValue");
        Result.recognitionResults_.Add(builderForValue.Build());
        return this;
      }
      public Builder SetClipRect(global::BaseStruct.Rect.Builder builderForValue) {
        pb::ThrowHelper.ThrowIfNull(builderForValue, "builderForValue");
        Result.hasClipRect = true;
        Result.clipRect_ = builderForValue.Build();
        return this;
      }
      public Builder SetLanguage(int value) {
        Result.hasLanguage = true;
        Result.language_ = value;
        return this;
      }
      public override Builder MergeFrom(pb::CodedInputStream input) {
        RecogHistory result = Result;
        uint tag;
        while ((tag = input.ReadTag()) != 0) {
          switch (tag) {
            case 10: result.hasIdentifier = true; result.identifier_ = input.ReadString(); break;
            case 18: result.hasResultString = true; result.resultString_ = input.ReadString(); break;
            case 34: result.recognitionResults_.Add(global::Proto.RecogHistory.Types.TextResult.ReadMessage(input, null)); break;
            case 42: result.hasClipRect = true; result.clipRect_ = global::BaseStruct.Rect.ReadMessage(input, result.clipRect_); break;
            case 49: result.hasModifiedTime = true; result.modifiedTime_ = input.ReadDouble(); break;
            case 56: result.hasLanguage = true; result.language_ = input.ReadInt32(); break;
            case 66: result.hasInkIdentifier = true; result.inkIdentifier_ = input.ReadString(); break;
            default: input.SkipLastField(); break;
          }
        }
        return this;
      }
    }
  }

  #endregion
}

#endregion Designer generated code
