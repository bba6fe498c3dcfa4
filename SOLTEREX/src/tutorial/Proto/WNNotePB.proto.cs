// Protocol buffer messages of WNNotePB.proto, generated in the style of the Google.ProtocolBuffers 2.x
// C# generator for the runtime in stubs/Google.ProtocolBuffers.
// The store files other than tracks have no .proto in the repository: this descriptor holds the
// fields SOLTEREX uses. Their enums are converted by name to and from WNBaseObject's, so each
// C# enum also carries WNBaseObject's other spellings of a value.
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.ProtocolBuffers;
using pbc = global::Google.ProtocolBuffers.Collections;
using pbd = global::Google.ProtocolBuffers.Descriptors;
using scg = global::System.Collections.Generic;
namespace tutorial.Proto {
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public static class WNNotePB {
    #region Static variables
    internal static pbd::MessageDescriptor internal__static_tutorial_Note__Descriptor;
    internal static pb::FieldAccess.FieldAccessorTable<global::tutorial.Note, global::tutorial.Note.Builder> internal__static_tutorial_Note__FieldAccessorTable;
    internal static pbd::MessageDescriptor internal__static_tutorial_Page__Descriptor;
    internal static pb::FieldAccess.FieldAccessorTable<global::tutorial.Page, global::tutorial.Page.Builder> internal__static_tutorial_Page__FieldAccessorTable;
    internal static pbd::MessageDescriptor internal__static_tutorial_Pages__Descriptor;
    internal static pb::FieldAccess.FieldAccessorTable<global::tutorial.Pages, global::tutorial.Pages.Builder> internal__static_tutorial_Pages__FieldAccessorTable;
    internal static pbd::MessageDescriptor internal__static_tutorial_Pages_WNPage__Descriptor;
    internal static pb::FieldAccess.FieldAccessorTable<global::tutorial.Pages.Types.WNPage, global::tutorial.Pages.Types.WNPage.Builder> internal__static_tutorial_Pages_WNPage__FieldAccessorTable;
    internal static pbd::MessageDescriptor internal__static_tutorial_Tracks__Descriptor;
    internal static pb::FieldAccess.FieldAccessorTable<global::tutorial.Tracks, global::tutorial.Tracks.Builder> internal__static_tutorial_Tracks__FieldAccessorTable;
    internal static pbd::MessageDescriptor internal__static_tutorial_Tracks_WNTrack__Descriptor;
    internal static pb::FieldAccess.FieldAccessorTable<global::tutorial.Tracks.Types.WNTrack, global::tutorial.Tracks.Types.WNTrack.Builder> internal__static_tutorial_Tracks_WNTrack__FieldAccessorTable;
    internal static pbd::MessageDescriptor internal__static_tutorial_Recog__Descriptor;
    internal static pb::FieldAccess.FieldAccessorTable<global::tutorial.Recog, global::tutorial.Recog.Builder> internal__static_tutorial_Recog__FieldAccessorTable;
    internal static pbd::MessageDescriptor internal__static_tutorial_Recog_WNBRectangle__Descriptor;
    internal static pb::FieldAccess.FieldAccessorTable<global::tutorial.Recog.Types.WNBRectangle, global::tutorial.Recog.Types.WNBRectangle.Builder> internal__static_tutorial_Recog_WNBRectangle__FieldAccessorTable;
    internal static pbd::MessageDescriptor internal__static_tutorial_Recog_WNBWord__Descriptor;
    internal static pb::FieldAccess.FieldAccessorTable<global::tutorial.Recog.Types.WNBWord, global::tutorial.Recog.Types.WNBWord.Builder> internal__static_tutorial_Recog_WNBWord__FieldAccessorTable;
    internal static pbd::MessageDescriptor internal__static_tutorial_Recog_WNBLine__Descriptor;
    internal static pb::FieldAccess.FieldAccessorTable<global::tutorial.Recog.Types.WNBLine, global::tutorial.Recog.Types.WNBLine.Builder> internal__static_tutorial_Recog_WNBLine__FieldAccessorTable;
    internal static pbd::MessageDescriptor internal__static_tutorial_Recogs__Descriptor;
    internal static pb::FieldAccess.FieldAccessorTable<global::tutorial.Recogs, global::tutorial.Recogs.Builder> internal__static_tutorial_Recogs__FieldAccessorTable;
    internal static pbd::MessageDescriptor internal__static_tutorial_Recogs_WNRecog__Descriptor;
    internal static pb::FieldAccess.FieldAccessorTable<global::tutorial.Recogs.Types.WNRecog, global::tutorial.Recogs.Types.WNRecog.Builder> internal__static_tutorial_Recogs_WNRecog__FieldAccessorTable;
    #endregion
    #region Descriptor
    public static pbd::FileDescriptor Descriptor {
      get { return descriptor; }
    }
    private static pbd::FileDescriptor descriptor;

    static WNNotePB() {
      byte[] descriptorData = global::System.Convert.FromBase64String(
        string.Concat(
          "Cg5XTk5vdGVQQi5wcm90bxIIdHV0b3JpYWwi4QEKBE5vdGUSDAoEbmFtZRgBIAEoCRIPCgdL",
          "ZXlXb3JkGAIgASgJEhMKC2Rlc2NyaXB0aW9uGAMgASgJEisKBXN0eWxlGAQgASgOMhwudHV0",
          "b3JpYWwuTm90ZS5Ob3RlRmFjZVN0eWxlEhIKCkNyZWF0ZVRpbWUYBSABKAkSEgoKTW9kaWZ5",
          "VGltZRgGIAEoCSJQCg1Ob3RlRmFjZVN0eWxlEgsKB05GU19XTjEQARILCgdORlNfV04yEAIS",
          "CwoHTkZTX1dOMxADEgsKB05GU19XTjQQBBILCgdORlNfV041EAUidwoEUGFnZRIUCgxNYXJn",
          "aW5CdXR0b20YASABKAUSEgoKTWFyZ2luTGVmdBgCIAEoBRITCgtNYXJnaW5SaWdodBgDIAEo",
          "BRIRCglNYXJnaW5Ub3AYBCABKAUSDQoFV2lkdGgYBSABKAUSDgoGSGVpZ2h0GAYgASgFIlwK",
          "BVBhZ2VzEicKB3ducGFnZXMYASADKAsyFi50dXRvcmlhbC5QYWdlcy5XTlBhZ2UaKgoGV05Q",
          "YWdlEhQKDEJlbG9uZ05vdGVJRBgBIAEoCRIKCgJJRBgCIAEoCSJLCgZUcmFja3MSKgoId250",
          "cmFja3MYASADKAsyGC50dXRvcmlhbC5UcmFja3MuV05UcmFjaxoVCgdXTlRyYWNrEgoKAklE",
          "GAEgASgJIs0HCgVSZWNvZxIvCglGdWxsRnJhbWUYASABKAsyHC50dXRvcmlhbC5SZWNvZy5X",
          "TkJSZWN0YW5nbGUSLwoHQ2hhcnNldBgCIAEoDjIeLnR1dG9yaWFsLlJlY29nLkVNUmVjb2dD",
          "aGFyc2V0EiYKBUxpbmVzGAMgAygLMhcudHV0b3JpYWwuUmVjb2cuV05CTGluZRpHCgxXTkJS",
          "ZWN0YW5nbGUSDAoETGVmdBgBIAEoBRILCgNUb3AYAiABKAUSDQoFUmlnaHQYAyABKAUSDQoF",
          "Qm9vdG0YBCABKAUaVgoHV05CV29yZBIQCghDYW5kV29yZBgBIAEoCRIMCgRXb3JkGAIgASgJ",
          "EisKBUZyYW1lGAMgASgLMhwudHV0b3JpYWwuUmVjb2cuV05CUmVjdGFuZ2xlGjEKB1dOQkxp",
          "bmUSJgoFV29yZHMYASADKAsyFy50dXRvcmlhbC5SZWNvZy5XTkJXb3JkIuUECg5FTVJlY29n",
          "Q2hhcnNldBITCg9SRUNPR0NIQVJTRVRfVEMQARIWChJSRUNPR0NIQVJTRVRfVENfSEsQAhIT",
          "Cg9SRUNPR0NIQVJTRVRfU0MQAxITCg9SRUNPR0NIQVJTRVRfRU4QBBITCg9SRUNPR0NIQVJT",
          "RVRfSkEQBRITCg9SRUNPR0NIQVJTRVRfS08QBhITCg9SRUNPR0NIQVJTRVRfQ08QBxITCg9S",
          "RUNPR0NIQVJTRVRfQ1oQCBITCg9SRUNPR0NIQVJTRVRfREEQCRITCg9SRUNPR0NIQVJTRVRf",
          "TkwQChITCg9SRUNPR0NIQVJTRVRfRkkQCxITCg9SRUNPR0NIQVJTRVRfRlIQDBITCg9SRUNP",
          "R0NIQVJTRVRfREUQDRITCg9SRUNPR0NIQVJTRVRfSVQQDhITCg9SRUNPR0NIQVJTRVRfTk8Q",
          "DxITCg9SRUNPR0NIQVJTRVRfUEwQEBIWChJSRUNPR0NIQVJTRVRfUFRfQlIQERITCg9SRUNP",
          "R0NIQVJTRVRfUFQQEhITCg9SRUNPR0NIQVJTRVRfUk8QExITCg9SRUNPR0NIQVJTRVRfUlUQ",
          "FBIbChdSRUNPR0NIQVJTRVRfU1JfQ1lSTF9DUxAVEhMKD1JFQ09HQ0hBUlNFVF9FUxAWEhMK",
          "D1JFQ09HQ0hBUlNFVF9TVhAXEhkKFVJFQ09HQ0hBUlNFVF9NWVNDUklQVBAYEhUKEUVuZ2xp",
          "c2hfUG93ZXJXb3JkEBkSGAoUU3RyYWlnaHRmb3J3YXJkX1dvcmQQGhIWChJSRUNPR0NIQVJT",
          "RVRfVVRGXzgQGyJiCgZSZWNvZ3MSKgoId25yZWNvZ3MYASADKAsyGC50dXRvcmlhbC5SZWNv",
          "Z3MuV05SZWNvZxosCgdXTlJlY29nEgoKAklEGAEgASgJEhUKDUJlbG9uZ1RyYWNrSUQYAiAB",
          "KAk="));
      pbd::FileDescriptor.InternalDescriptorAssigner assigner = delegate(pbd::FileDescriptor root) {
        descriptor = root;
        internal__static_tutorial_Note__Descriptor = Descriptor.MessageTypes[0];
        internal__static_tutorial_Note__FieldAccessorTable =
            new pb::FieldAccess.FieldAccessorTable<global::tutorial.Note, global::tutorial.Note.Builder>(internal__static_tutorial_Note__Descriptor,
                new string[] { "Name", "KeyWord", "Description", "Style", "CreateTime", "ModifyTime", });
        internal__static_tutorial_Page__Descriptor = Descriptor.MessageTypes[1];
        internal__static_tutorial_Page__FieldAccessorTable =
            new pb::FieldAccess.FieldAccessorTable<global::tutorial.Page, global::tutorial.Page.Builder>(internal__static_tutorial_Page__Descriptor,
                new string[] { "MarginButtom", "MarginLeft", "MarginRight", "MarginTop", "Width", "Height", });
        internal__static_tutorial_Pages__Descriptor = Descriptor.MessageTypes[2];
        internal__static_tutorial_Pages__FieldAccessorTable =
            new pb::FieldAccess.FieldAccessorTable<global::tutorial.Pages, global::tutorial.Pages.Builder>(internal__static_tutorial_Pages__Descriptor,
                new string[] { "Wnpages", });
        internal__static_tutorial_Pages_WNPage__Descriptor = internal__static_tutorial_Pages__Descriptor.NestedTypes[0];
        internal__static_tutorial_Pages_WNPage__FieldAccessorTable =
            new pb::FieldAccess.FieldAccessorTable<global::tutorial.Pages.Types.WNPage, global::tutorial.Pages.Types.WNPage.Builder>(internal__static_tutorial_Pages_WNPage__Descriptor,
                new string[] { "BelongNoteID", "ID", });
        internal__static_tutorial_Tracks__Descriptor = Descriptor.MessageTypes[3];
        internal__static_tutorial_Tracks__FieldAccessorTable =
            new pb::FieldAccess.FieldAccessorTable<global::tutorial.Tracks, global::tutorial.Tracks.Builder>(internal__static_tutorial_Tracks__Descriptor,
                new string[] { "Wntracks", });
        internal__static_tutorial_Tracks_WNTrack__Descriptor = internal__static_tutorial_Tracks__Descriptor.NestedTypes[0];
        internal__static_tutorial_Tracks_WNTrack__FieldAccessorTable =
            new pb::FieldAccess.FieldAccessorTable<global::tutorial.Tracks.Types.WNTrack, global::tutorial.Tracks.Types.WNTrack.Builder>(internal__static_tutorial_Tracks_WNTrack__Descriptor,
                new string[] { "ID", });
        internal__static_tutorial_Recog__Descriptor = Descriptor.MessageTypes[4];
        internal__static_tutorial_Recog__FieldAccessorTable =
            new pb::FieldAccess.FieldAccessorTable<global::tutorial.Recog, global::tutorial.Recog.Builder>(internal__static_tutorial_Recog__Descriptor,
                new string[] { "FullFrame", "Charset", "Lines", });
        internal__static_tutorial_Recog_WNBRectangle__Descriptor = internal__static_tutorial_Recog__Descriptor.NestedTypes[0];
        internal__static_tutorial_Recog_WNBRectangle__FieldAccessorTable =
            new pb::FieldAccess.FieldAccessorTable<global::tutorial.Recog.Types.WNBRectangle, global::tutorial.Recog.Types.WNBRectangle.Builder>(internal__static_tutorial_Recog_WNBRectangle__Descriptor,
                new string[] { "Left", "Top", "Right", "Bootm", });
        internal__static_tutorial_Recog_WNBWord__Descriptor = internal__static_tutorial_Recog__Descriptor.NestedTypes[1];
        internal__static_tutorial_Recog_WNBWord__FieldAccessorTable =
            new pb::FieldAccess.FieldAccessorTable<global::tutorial.Recog.Types.WNBWord, global::tutorial.Recog.Types.WNBWord.Builder>(internal__static_tutorial_Recog_WNBWord__Descriptor,
                new string[] { "CandWord", "Word", "Frame", });
        internal__static_tutorial_Recog_WNBLine__Descriptor = internal__static_tutorial_Recog__Descriptor.NestedTypes[2];
        internal__static_tutorial_Recog_WNBLine__FieldAccessorTable =
            new pb::FieldAccess.FieldAccessorTable<global::tutorial.Recog.Types.WNBLine, global::tutorial.Recog.Types.WNBLine.Builder>(internal__static_tutorial_Recog_WNBLine__Descriptor,
                new string[] { "Words", });
        internal__static_tutorial_Recogs__Descriptor = Descriptor.MessageTypes[5];
        internal__static_tutorial_Recogs__FieldAccessorTable =
            new pb::FieldAccess.FieldAccessorTable<global::tutorial.Recogs, global::tutorial.Recogs.Builder>(internal__static_tutorial_Recogs__Descriptor,
                new string[] { "Wnrecogs", });
        internal__static_tutorial_Recogs_WNRecog__Descriptor = internal__static_tutorial_Recogs__Descriptor.NestedTypes[0];
        internal__static_tutorial_Recogs_WNRecog__FieldAccessorTable =
            new pb::FieldAccess.FieldAccessorTable<global::tutorial.Recogs.Types.WNRecog, global::tutorial.Recogs.Types.WNRecog.Builder>(internal__static_tutorial_Recogs_WNRecog__Descriptor,
                new string[] { "ID", "BelongTrackID", });
        return null;
      };
      pbd::FileDescriptor.InternalBuildGeneratedFileFrom(descriptorData,
        new pbd::FileDescriptor[] {
        }, assigner);
    }
    #endregion
  }
}
namespace tutorial {

  #region Messages
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public sealed partial class Note : pb::GeneratedMessage<Note, Note.Builder> {
    static Note() {
      object.ReferenceEquals(global::tutorial.Proto.WNNotePB.Descriptor, null);
    }
    #region Nested types
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public static partial class Types {
      public enum NoteFaceStyle {
        NFS_WN1 = 1,
        NFS_WN2 = 2,
        NFS_WN3 = 3,
        NFS_WN4 = 4,
        NFS_WN5 = 5,
        ONE_STRIP = NFS_WN1,
        Style1 = NFS_WN1,
      }
    }
    #endregion
    private bool hasName;
    private string name_ = "";
    public string Name { get { return name_; } }
    private bool hasKeyWord;
    private string keyWord_ = "";
    public string KeyWord { get { return keyWord_; } }
    private bool hasDescription;
    private string description_ = "";
    public string Description { get { return description_; } }
    private bool hasStyle;
    private global::tutorial.Note.Types.NoteFaceStyle style_ = global::tutorial.Note.Types.NoteFaceStyle.NFS_WN1;
    public global::tutorial.Note.Types.NoteFaceStyle Style { get { return style_; } }
    private bool hasCreateTime;
    private string createTime_ = "";
    public string CreateTime { get { return createTime_; } }
    private bool hasModifyTime;
    private string modifyTime_ = "";
    public string ModifyTime { get { return modifyTime_; } }
    public override void WriteTo(pb::CodedOutputStream output) {
      if (hasName) output.WriteString(1, name_);
      if (hasKeyWord) output.WriteString(2, keyWord_);
      if (hasDescription) output.WriteString(3, description_);
      if (hasStyle) output.WriteEnum(4, (int) style_);
      if (hasCreateTime) output.WriteString(5, createTime_);
      if (hasModifyTime) output.WriteString(6, modifyTime_);
    }
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public sealed partial class Builder : pb::GeneratedBuilder<Note, Builder> {
      public Builder SetName(string value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        Result.hasName = true;
        Result.name_ = value;
        return this;
      }
      public Builder SetKeyWord(string value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        Result.hasKeyWord = true;
        Result.keyWord_ = value;
        return this;
      }
      public Builder SetDescription(string value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        Result.hasDescription = true;
        Result.description_ = value;
        return this;
      }
      public Builder SetStyle(global::tutorial.Note.Types.NoteFaceStyle value) {
        Result.hasStyle = true;
        Result.style_ = value;
        return this;
      }
      public Builder SetCreateTime(string value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        Result.hasCreateTime = true;
        Result.createTime_ = value;
        return this;
      }
      public Builder SetModifyTime(string value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        Result.hasModifyTime = true;
        Result.modifyTime_ = value;
        return this;
      }
      public override Builder MergeFrom(pb::CodedInputStream input) {
        Note result = Result;
        uint tag;
        while ((tag = input.ReadTag()) != 0) {
          switch (tag) {
            case 10: result.hasName = true; result.name_ = input.ReadString(); break;
            case 18: result.hasKeyWord = true; result.keyWord_ = input.ReadString(); break;
            case 26: result.hasDescription = true; result.description_ = input.ReadString(); break;
            case 32: result.hasStyle = true; result.style_ = (global::tutorial.Note.Types.NoteFaceStyle) input.ReadEnum(); break;
            case 42: result.hasCreateTime = true; result.createTime_ = input.ReadString(); break;
            case 50: result.hasModifyTime = true; result.modifyTime_ = input.ReadString(); break;
            default: input.SkipLastField(); break;
          }
        }
        return this;
      }
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public sealed partial class Page : pb::GeneratedMessage<Page, Page.Builder> {
    static Page() {
      object.ReferenceEquals(global::tutorial.Proto.WNNotePB.Descriptor, null);
    }
    private bool hasMarginButtom;
    private int marginButtom_ = 0;
    public int MarginButtom { get { return marginButtom_; } }
    private bool hasMarginLeft;
    private int marginLeft_ = 0;
    public int MarginLeft { get { return marginLeft_; } }
    private bool hasMarginRight;
    private int marginRight_ = 0;
    public int MarginRight { get { return marginRight_; } }
    private bool hasMarginTop;
    private int marginTop_ = 0;
    public int MarginTop { get { return marginTop_; } }
    private bool hasWidth;
    private int width_ = 0;
    public int Width { get { return width_; } }
    private bool hasHeight;
    private int height_ = 0;
    public int Height { get { return height_; } }
    public override void WriteTo(pb::CodedOutputStream output) {
      if (hasMarginButtom) output.WriteInt32(1, marginButtom_);
      if (hasMarginLeft) output.WriteInt32(2, marginLeft_);
      if (hasMarginRight) output.WriteInt32(3, marginRight_);
      if (hasMarginTop) output.WriteInt32(4, marginTop_);
      if (hasWidth) output.WriteInt32(5, width_);
      if (hasHeight) output.WriteInt32(6, height_);
    }
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public sealed partial class Builder : pb::GeneratedBuilder<Page, Builder> {
      public Builder SetMarginButtom(int value) {
        Result.hasMarginButtom = true;
        Result.marginButtom_ = value;
        return this;
      }
      public Builder SetMarginLeft(int value) {
        Result.hasMarginLeft = true;
        Result.marginLeft_ = value;
        return this;
      }
      public Builder SetMarginRight(int value) {
        Result.hasMarginRight = true;
        Result.marginRight_ = value;
        return this;
      }
      public Builder SetMarginTop(int value) {
        Result.hasMarginTop = true;
        Result.marginTop_ = value;
        return this;
      }
      public Builder SetWidth(int value) {
        Result.hasWidth = true;
        Result.width_ = value;
        return this;
      }
      public Builder SetHeight(int value) {
        Result.hasHeight = true;
        Result.height_ = value;
        return this;
      }
      public override Builder MergeFrom(pb::CodedInputStream input) {
        Page result = Result;
        uint tag;
        while ((tag = input.ReadTag()) != 0) {
          switch (tag) {
            case 8: result.hasMarginButtom = true; result.marginButtom_ = input.ReadInt32(); break;
            case 16: result.hasMarginLeft = true; result.marginLeft_ = input.ReadInt32(); break;
            case 24: result.hasMarginRight = true; result.marginRight_ = input.ReadInt32(); break;
            case 32: result.hasMarginTop = true; result.marginTop_ = input.ReadInt32(); break;
            case 40: result.hasWidth = true; result.width_ = input.ReadInt32(); break;
            case 48: result.hasHeight = true; result.height_ = input.ReadInt32(); break;
            default: input.SkipLastField(); break;
          }
        }
        return this;
      }
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public sealed partial class Pages : pb::GeneratedMessage<Pages, Pages.Builder> {
    static Pages() {
      object.ReferenceEquals(global::tutorial.Proto.WNNotePB.Descriptor, null);
    }
    #region Nested types
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public static partial class Types {
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public sealed partial class WNPage : pb::GeneratedMessage<WNPage, WNPage.Builder> {
        static WNPage() {
          object.ReferenceEquals(global::tutorial.Proto.WNNotePB.Descriptor, null);
        }
        private bool hasBelongNoteID;
        private string belongNoteID_ = "";
        public string BelongNoteID { get { return belongNoteID_; } }
        private bool hasID;
        private string iD_ = "";
        public string ID { get { return iD_; } }
        public override void WriteTo(pb::CodedOutputStream output) {
          if (hasBelongNoteID) output.WriteString(1, belongNoteID_);
          if (hasID) output.WriteString(2, iD_);
        }
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public sealed partial class Builder : pb::GeneratedBuilder<WNPage, Builder> {
          public string BelongNoteID {
            get { return Result.belongNoteID_; }
            set { pb::ThrowHelper.ThrowIfNull(value, "value"); Result.hasBelongNoteID = true; Result.belongNoteID_ = value; }
          }
          public string ID {
            get { return Result.iD_; }
            set { pb::ThrowHelper.ThrowIfNull(value, "value"); Result.hasID = true; Result.iD_ = value; }
          }
          public override Builder MergeFrom(pb::CodedInputStream input) {
            WNPage result = Result;
            uint tag;
            while ((tag = input.ReadTag()) != 0) {
              switch (tag) {
                case 10: result.hasBelongNoteID = true; result.belongNoteID_ = input.ReadString(); break;
                case 18: result.hasID = true; result.iD_ = input.ReadString(); break;
                default: input.SkipLastField(); break;
              }
            }
            return this;
          }
        }
      }
    }
    #endregion
    private pbc::PopsicleList<global::tutorial.Pages.Types.WNPage> wnpages_ = new pbc::PopsicleList<global::tutorial.Pages.Types.WNPage>();
    public scg::IList<global::tutorial.Pages.Types.WNPage> WnpagesList { get { return wnpages_; } }
    protected override void MakeReadOnly() {
      wnpages_.MakeReadOnly();
    }
    public override void WriteTo(pb::CodedOutputStream output) {
      foreach (global::tutorial.Pages.Types.WNPage element in wnpages_) output.WriteMessage(1, element);
    }
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public sealed partial class Builder : pb::GeneratedBuilder<Pages, Builder> {
      public Builder AddWnpages(global::tutorial.Pages.Types.WNPage.Builder builderForValue) {
        pb::ThrowHelper.ThrowIfNull(builderForValue, "builderForValue");
        Result.wnpages_.Add(builderForValue.Build());
        return this;
      }
      public override Builder MergeFrom(pb::CodedInputStream input) {
        Pages result = Result;
        uint tag;
        while ((tag = input.ReadTag()) != 0) {
          switch (tag) {
            case 10: result.wnpages_.Add(global::tutorial.Pages.Types.WNPage.ReadMessage(input, null)); break;
            default: input.SkipLastField(); break;
          }
        }
        return this;
      }
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public sealed partial class Tracks : pb::GeneratedMessage<Tracks, Tracks.Builder> {
    static Tracks() {
      object.ReferenceEquals(global::tutorial.Proto.WNNotePB.Descriptor, null);
    }
    #region Nested types
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public static partial class Types {
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public sealed partial class WNTrack : pb::GeneratedMessage<WNTrack, WNTrack.Builder> {
        static WNTrack() {
          object.ReferenceEquals(global::tutorial.Proto.WNNotePB.Descriptor, null);
        }
        private bool hasID;
        private string iD_ = "";
        public string ID { get { return iD_; } }
        public override void WriteTo(pb::CodedOutputStream output) {
          if (hasID) output.WriteString(1, iD_);
        }
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public sealed partial class Builder : pb::GeneratedBuilder<WNTrack, Builder> {
          public string ID {
            get { return Result.iD_; }
            set { pb::ThrowHelper.ThrowIfNull(value, "value"); Result.hasID = true; Result.iD_ = value; }
          }
          public override Builder MergeFrom(pb::CodedInputStream input) {
            WNTrack result = Result;
            uint tag;
            while ((tag = input.ReadTag()) != 0) {
              switch (tag) {
                case 10: result.hasID = true; result.iD_ = input.ReadString(); break;
                default: input.SkipLastField(); break;
              }
            }
            return this;
          }
        }
      }
    }
    #endregion
    private pbc::PopsicleList<global::tutorial.Tracks.Types.WNTrack> wntracks_ = new pbc::PopsicleList<global::tutorial.Tracks.Types.WNTrack>();
    public scg::IList<global::tutorial.Tracks.Types.WNTrack> WntracksList { get { return wntracks_; } }
    protected override void MakeReadOnly() {
      wntracks_.MakeReadOnly();
    }
    public override void WriteTo(pb::CodedOutputStream output) {
      foreach (global::tutorial.Tracks.Types.WNTrack element in wntracks_) output.WriteMessage(1, element);
    }
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public sealed partial class Builder : pb::GeneratedBuilder<Tracks, Builder> {
      public Builder AddWntracks(global::tutorial.Tracks.Types.WNTrack.Builder builderForValue) {
        pb::ThrowHelper.ThrowIfNull(builderForValue, "builderForValue");
        Result.wntracks_.Add(builderForValue.Build());
        return this;
      }
      public override Builder MergeFrom(pb::CodedInputStream input) {
        Tracks result = Result;
        uint tag;
        while ((tag = input.ReadTag()) != 0) {
          switch (tag) {
            case 10: result.wntracks_.Add(global::tutorial.Tracks.Types.WNTrack.ReadMessage(input, null)); break;
            default: input.SkipLastField(); break;
          }
        }
        return this;
      }
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public sealed partial class Recog : pb::GeneratedMessage<Recog, Recog.Builder> {
    static Recog() {
      object.ReferenceEquals(global::tutorial.Proto.WNNotePB.Descriptor, null);
    }
    #region Nested types
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public static partial class Types {
      public enum EMRecogCharset {
        RECOGCHARSET_TC = 1,
        RECOGCHARSET_TC_HK = 2,
        RECOGCHARSET_SC = 3,
        RECOGCHARSET_EN = 4,
        RECOGCHARSET_JA = 5,
        RECOGCHARSET_KO = 6,
        RECOGCHARSET_CO = 7,
        RECOGCHARSET_CZ = 8,
        RECOGCHARSET_DA = 9,
        RECOGCHARSET_NL = 10,
        RECOGCHARSET_FI = 11,
        RECOGCHARSET_FR = 12,
        RECOGCHARSET_DE = 13,
        RECOGCHARSET_IT = 14,
        RECOGCHARSET_NO = 15,
        RECOGCHARSET_PL = 16,
        RECOGCHARSET_PT_BR = 17,
        RECOGCHARSET_PT = 18,
        RECOGCHARSET_RO = 19,
        RECOGCHARSET_RU = 20,
        RECOGCHARSET_SR_CYRL_CS = 21,
        RECOGCHARSET_ES = 22,
        RECOGCHARSET_SV = 23,
        RECOGCHARSET_MYSCRIPT = 24,
        English_PowerWord = 25,
        Straightforward_Word = 26,
        RECOGCHARSET_UTF_8 = 27,
        Traditional = RECOGCHARSET_TC,
        Chinese_Word = RECOGCHARSET_TC,
        RCN14 = RECOGCHARSET_TC,
        TraditionalHK = RECOGCHARSET_TC_HK,
        Simplified = RECOGCHARSET_SC,
        English_Word = RECOGCHARSET_EN,
        Japan = RECOGCHARSET_JA,
        Japanese_Word = RECOGCHARSET_JA,
        Korean = RECOGCHARSET_KO,
        Croatian = RECOGCHARSET_CO,
        Czech = RECOGCHARSET_CZ,
        Danish = RECOGCHARSET_DA,
        Dutch = RECOGCHARSET_NL,
        Finnish = RECOGCHARSET_FI,
        French = RECOGCHARSET_FR,
        German = RECOGCHARSET_DE,
        Italian = RECOGCHARSET_IT,
        Norwegian = RECOGCHARSET_NO,
        Polish = RECOGCHARSET_PL,
        PortugueseBR = RECOGCHARSET_PT_BR,
        Portuguese = RECOGCHARSET_PT,
        Romanian = RECOGCHARSET_RO,
        Russian = RECOGCHARSET_RU,
        Serbian = RECOGCHARSET_SR_CYRL_CS,
        Spanish = RECOGCHARSET_ES,
        Swedish = RECOGCHARSET_SV,
        MyScript = RECOGCHARSET_MYSCRIPT,
      }
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public sealed partial class WNBRectangle : pb::GeneratedMessage<WNBRectangle, WNBRectangle.Builder> {
        static WNBRectangle() {
          object.ReferenceEquals(global::tutorial.Proto.WNNotePB.Descriptor, null);
        }
        private bool hasLeft;
        private int left_ = 0;
        public int Left { get { return left_; } }
        private bool hasTop;
        private int top_ = 0;
        public int Top { get { return top_; } }
        private bool hasRight;
        private int right_ = 0;
        public int Right { get { return right_; } }
        private bool hasBootm;
        private int bootm_ = 0;
        public int Bootm { get { return bootm_; } }
        public override void WriteTo(pb::CodedOutputStream output) {
          if (hasLeft) output.WriteInt32(1, left_);
          if (hasTop) output.WriteInt32(2, top_);
          if (hasRight) output.WriteInt32(3, right_);
          if (hasBootm) output.WriteInt32(4, bootm_);
        }
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public sealed partial class Builder : pb::GeneratedBuilder<WNBRectangle, Builder> {
          public Builder SetLeft(int value) {
            Result.hasLeft = true;
            Result.left_ = value;
            return this;
          }
          public Builder SetTop(int value) {
            Result.hasTop = true;
            Result.top_ = value;
            return this;
          }
          public Builder SetRight(int value) {
            Result.hasRight = true;
            Result.right_ = value;
            return this;
          }
          public Builder SetBootm(int value) {
            Result.hasBootm = true;
            Result.bootm_ = value;
            return this;
          }
          public override Builder MergeFrom(pb::CodedInputStream input) {
            WNBRectangle result = Result;
            uint tag;
            while ((tag = input.ReadTag()) != 0) {
              switch (tag) {
                case 8: result.hasLeft = true; result.left_ = input.ReadInt32(); break;
                case 16: result.hasTop = true; result.top_ = input.ReadInt32(); break;
                case 24: result.hasRight = true; result.right_ = input.ReadInt32(); break;
                case 32: result.hasBootm = true; result.bootm_ = input.ReadInt32(); break;
                default: input.SkipLastField(); break;
              }
            }
            return this;
          }
        }
      }
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public sealed partial class WNBWord : pb::GeneratedMessage<WNBWord, WNBWord.Builder> {
        static WNBWord() {
          object.ReferenceEquals(global::tutorial.Proto.WNNotePB.Descriptor, null);
        }
        private bool hasCandWord;
        private string candWord_ = "";
        public string CandWord { get { return candWord_; } }
        private bool hasWord;
        private string word_ = "";
        public string Word { get { return word_; } }
        private bool hasFrame;
        private global::tutorial.Recog.Types.WNBRectangle frame_;
        public global::tutorial.Recog.Types.WNBRectangle Frame { get { return frame_ ?? global::tutorial.Recog.Types.WNBRectangle.DefaultInstance; } }
        public override void WriteTo(pb::CodedOutputStream output) {
          if (hasCandWord) output.WriteString(1, candWord_);
          if (hasWord) output.WriteString(2, word_);
          if (hasFrame) output.WriteMessage(3, frame_);
        }
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public sealed partial class Builder : pb::GeneratedBuilder<WNBWord, Builder> {
          public Builder SetCandWord(string value) {
            pb::ThrowHelper.ThrowIfNull(value, "value");
            Result.hasCandWord = true;
            Result.candWord_ = value;
            return this;
          }
          public Builder SetWord(string value) {
            pb::ThrowHelper.ThrowIfNull(value, "value");
            Result.hasWord = true;
            Result.word_ = value;
            return this;
          }
          public Builder SetFrame(global::tutorial.Recog.Types.WNBRectangle.Builder builderForValue) {
            pb::ThrowHelper.ThrowIfNull(builderForValue, "builderForValue");
            Result.hasFrame = true;
            Result.frame_ = builderForValue.Build();
            return this;
          }
          public override Builder MergeFrom(pb::CodedInputStream input) {
            WNBWord result = Result;
            uint tag;
            while ((tag = input.ReadTag()) != 0) {
              switch (tag) {
                case 10: result.hasCandWord = true; result.candWord_ = input.ReadString(); break;
                case 18: result.hasWord = true; result.word_ = input.ReadString(); break;
                case 26: result.hasFrame = true; result.frame_ = global::tutorial.Recog.Types.WNBRectangle.ReadMessage(input, result.frame_); break;
                default: input.SkipLastField(); break;
              }
            }
            return this;
          }
        }
      }
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public sealed partial class WNBLine : pb::GeneratedMessage<WNBLine, WNBLine.Builder> {
        static WNBLine() {
          object.ReferenceEquals(global::tutorial.Proto.WNNotePB.Descriptor, null);
        }
        private pbc::PopsicleList<global::tutorial.Recog.Types.WNBWord> words_ = new pbc::PopsicleList<global::tutorial.Recog.Types.WNBWord>();
        public scg::IList<global::tutorial.Recog.Types.WNBWord> WordsList { get { return words_; } }
        protected override void MakeReadOnly() {
          words_.MakeReadOnly();
        }
        public override void WriteTo(pb::CodedOutputStream output) {
          foreach (global::tutorial.Recog.Types.WNBWord element in words_) output.WriteMessage(1, element);
        }
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public sealed partial class Builder : pb::GeneratedBuilder<WNBLine, Builder> {
          public Builder AddWords(global::tutorial.Recog.Types.WNBWord.Builder builderForValue) {
            pb::ThrowHelper.ThrowIfNull(builderForValue, "builderForValue");
            Result.words_.Add(builderForValue.Build());
            return this;
          }
          public override Builder MergeFrom(pb::CodedInputStream input) {
            WNBLine result = Result;
            uint tag;
            while ((tag = input.ReadTag()) != 0) {
              switch (tag) {
                case 10: result.words_.Add(global::tutorial.Recog.Types.WNBWord.ReadMessage(input, null)); break;
                default: input.SkipLastField(); break;
              }
            }
            return this;
          }
        }
      }
    }
    #endregion
    private bool hasFullFrame;
    private global::tutorial.Recog.Types.WNBRectangle fullFrame_;
    public global::tutorial.Recog.Types.WNBRectangle FullFrame { get { return fullFrame_ ?? global::tutorial.Recog.Types.WNBRectangle.DefaultInstance; } }
    private bool hasCharset;
    private global::tutorial.Recog.Types.EMRecogCharset charset_ = global::tutorial.Recog.Types.EMRecogCharset.RECOGCHARSET_TC;
    public global::tutorial.Recog.Types.EMRecogCharset Charset { get { return charset_; } }
    private pbc::PopsicleList<global::tutorial.Recog.Types.WNBLine> lines_ = new pbc::PopsicleList<global::tutorial.Recog.Types.WNBLine>();
    public scg::IList<global::tutorial.Recog.Types.WNBLine> LinesList { get { return lines_; } }
    protected override void MakeReadOnly() {
      lines_.MakeReadOnly();
    }
    public override void WriteTo(pb::CodedOutputStream output) {
      if (hasFullFrame) output.WriteMessage(1, fullFrame_);
      if (hasCharset) output.WriteEnum(2, (int) charset_);
      foreach (global::tutorial.Recog.Types.WNBLine element in lines_) output.WriteMessage(3, element);
    }
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public sealed partial class Builder : pb::GeneratedBuilder<Recog, Builder> {
      public Builder SetFullFrame(global::tutorial.Recog.Types.WNBRectangle.Builder builderForValue) {
        pb::ThrowHelper.ThrowIfNull(builderForValue, "builderForValue");
        Result.hasFullFrame = true;
        Result.fullFrame_ = builderForValue.Build();
        return this;
      }
      public Builder SetCharset(global::tutorial.Recog.Types.EMRecogCharset value) {
        Result.hasCharset = true;
        Result.charset_ = value;
        return this;
      }
      public Builder AddLines(global::tutorial.Recog.Types.WNBLine.Builder builderForValue) {
        pb::ThrowHelper.ThrowIfNull(builderForValue, "builderForValue");
        Result.lines_.Add(builderForValue.Build());
        return this;
      }
      public override Builder MergeFrom(pb::CodedInputStream input) {
        Recog result = Result;
        uint tag;
        while ((tag = input.ReadTag()) != 0) {
          switch (tag) {
            case 10: result.hasFullFrame = true; result.fullFrame_ = global::tutorial.Recog.Types.WNBRectangle.ReadMessage(input, result.fullFrame_); break;
            case 16: result.hasCharset = true; result.charset_ = (global::tutorial.Recog.Types.EMRecogCharset) input.ReadEnum(); break;
            case 26: result.lines_.Add(global::tutorial.Recog.Types.WNBLine.ReadMessage(input, null)); break;
            default: input.SkipLastField(); break;
          }
        }
        return this;
      }
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public sealed partial class Recogs : pb::GeneratedMessage<Recogs, Recogs.Builder> {
    static Recogs() {
      object.ReferenceEquals(global::tutorial.Proto.WNNotePB.Descriptor, null);
    }
    #region Nested types
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public static partial class Types {
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public sealed partial class WNRecog : pb::GeneratedMessage<WNRecog, WNRecog.Builder> {
        static WNRecog() {
          object.ReferenceEquals(global::tutorial.Proto.WNNotePB.Descriptor, null);
        }
        private bool hasID;
        private string iD_ = "";
        public string ID { get { return iD_; } }
        private bool hasBelongTrackID;
        private string belongTrackID_ = "";
        public string BelongTrackID { get { return belongTrackID_; } }
        public override void WriteTo(pb::CodedOutputStream output) {
          if (hasID) output.WriteString(1, iD_);
          if (hasBelongTrackID) output.WriteString(2, belongTrackID_);
        }
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public sealed partial class Builder : pb::GeneratedBuilder<WNRecog, Builder> {
          public Builder SetID(string value) {
            pb::ThrowHelper.ThrowIfNull(value, "value");
            Result.hasID = true;
            Result.iD_ = value;
            return this;
          }
          public Builder SetBelongTrackID(string value) {
            pb::ThrowHelper.ThrowIfNull(value, "value");
            Result.hasBelongTrackID = true;
            Result.belongTrackID_ = value;
            return this;
          }
          public override Builder MergeFrom(pb::CodedInputStream input) {
            WNRecog result = Result;
            uint tag;
            while ((tag = input.ReadTag()) != 0) {
              switch (tag) {
                case 10: result.hasID = true; result.iD_ = input.ReadString(); break;
                case 18: result.hasBelongTrackID = true; result.belongTrackID_ = input.ReadString(); break;
                default: input.SkipLastField(); break;
              }
            }
            return this;
          }
        }
      }
    }
    #endregion
    private pbc::PopsicleList<global::tutorial.Recogs.Types.WNRecog> wnrecogs_ = new pbc::PopsicleList<global::tutorial.Recogs.Types.WNRecog>();
    public scg::IList<global::tutorial.Recogs.Types.WNRecog> WnrecogsList { get { return wnrecogs_; } }
    protected override void MakeReadOnly() {
      wnrecogs_.MakeReadOnly();
    }
    public override void WriteTo(pb::CodedOutputStream output) {
      foreach (global::tutorial.Recogs.Types.WNRecog element in wnrecogs_) output.WriteMessage(1, element);
    }
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public sealed partial class Builder : pb::GeneratedBuilder<Recogs, Builder> {
      public Builder AddWnrecogs(global::tutorial.Recogs.Types.WNRecog.Builder builderForValue) {
        pb::ThrowHelper.ThrowIfNull(builderForValue, "builderForValue");
        Result.wnrecogs_.Add(builderForValue.Build());
        return this;
      }
      public override Builder MergeFrom(pb::CodedInputStream input) {
        Recogs result = Result;
        uint tag;
        while ((tag = input.ReadTag()) != 0) {
          switch (tag) {
            case 10: result.wnrecogs_.Add(global::tutorial.Recogs.Types.WNRecog.ReadMessage(input, null)); break;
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
