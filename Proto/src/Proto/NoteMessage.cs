// Protocol buffer messages of Note.proto, generated in the style of the Google.ProtocolBuffers 2.x
// C# generator for the runtime in stubs/Google.ProtocolBuffers.
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.ProtocolBuffers;
using pbc = global::Google.ProtocolBuffers.Collections;
using scg = global::System.Collections.Generic;

#region Messages
[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
public sealed partial class Note : pb::GeneratedMessage<Note, Note.Builder> {
  static Note() {
    object.ReferenceEquals(global::Proto.Note.Descriptor, null);
  }
  #region Nested types
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public static partial class Types {
    public enum NoteStyle {
      None = 0,
      AppleGreen = 1,
      OceanBlue = 2,
      Orange = 3,
      RomanticPurple = 4,
      RubyRed = 5,
    }
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public sealed partial class BookMark : pb::GeneratedMessage<BookMark, BookMark.Builder> {
      static BookMark() {
        object.ReferenceEquals(global::Proto.Note.Descriptor, null);
      }
      private bool hasPageIdentifier;
      private string pageIdentifier_ = "";
      private bool hasDescription;
      private string description_ = "";
      private bool hasThumbnail;
      private global::Image thumbnail_;
      public override bool IsInitialized {
        get {
          if (!hasPageIdentifier) return false;
          return true;
        }
      }
      public override void WriteTo(pb::CodedOutputStream output) {
        if (hasPageIdentifier) output.WriteString(1, pageIdentifier_);
        if (hasDescription) output.WriteString(2, description_);
        if (hasThumbnail) output.WriteMessage(3, thumbnail_);
      }
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public sealed partial class Builder : pb::GeneratedBuilder<BookMark, Builder> {
        public override Builder MergeFrom(pb::CodedInputStream input) {
          BookMark result = Result;
          uint tag;
          while ((tag = input.ReadTag()) != 0) {
            switch (tag) {
              case 10: result.hasPageIdentifier = true; result.pageIdentifier_ = input.ReadString(); break;
              case 18: result.hasDescription = true; result.description_ = input.ReadString(); break;
              case 26: result.hasThumbnail = true; result.thumbnail_ = global::Image.ReadMessage(input, result.thumbnail_); break;
              default: input.SkipLastField(); break;
            }
          }
          return this;
        }
      }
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
  public bool HasModifiedTime { get { return hasModifiedTime; } }
  public double ModifiedTime { get { return modifiedTime_; } }
  private bool hasCreatedTime;
  private double createdTime_ = 0D;
  public bool HasCreatedTime { get { return hasCreatedTime; } }
  public double CreatedTime { get { return createdTime_; } }
  private pbc::PopsicleList<string> categories_ = new pbc::PopsicleList<string>();
  private bool hasKeyword;
  private string keyword_ = "";
  public bool HasKeyword { get { return hasKeyword; } }
  public string Keyword { get { return keyword_; } }
  private bool hasName;
  private string name_ = "";
  public bool HasName { get { return hasName; } }
  public string Name { get { return name_; } }
  private bool hasStyle;
  private global::Note.Types.NoteStyle style_ = global::Note.Types.NoteStyle.None;
  public bool HasStyle { get { return hasStyle; } }
  public global::Note.Types.NoteStyle Style { get { return style_; } }
  private bool hasPageSize;
  private global::BaseStruct.Size pageSize_;
  private bool hasPageCount;
  private int pageCount_ = 0;
  public bool HasPageCount { get { return hasPageCount; } }
  public int PageCount { get { return pageCount_; } }
  private pbc::PopsicleList<global::Note.Types.BookMark> bookmarks_ = new pbc::PopsicleList<global::Note.Types.BookMark>();
  private pbc::PopsicleList<string> syncPageIdentifiers_ = new pbc::PopsicleList<string>();
  private bool hasDesc;
  private string desc_ = "";
  public bool HasDesc { get { return hasDesc; } }
  public string Desc { get { return desc_; } }
  public override bool IsInitialized {
    get {
      if (!hasVersion) return false;
      if (!hasIdentifier) return false;
      foreach (global::Note.Types.BookMark element in bookmarks_) if (!element.IsInitialized) return false;
      return true;
    }
  }
  protected override void MakeReadOnly() {
    categories_.MakeReadOnly();
    bookmarks_.MakeReadOnly();
    syncPageIdentifiers_.MakeReadOnly();
  }
  public override void WriteTo(pb::CodedOutputStream output) {
    if (hasVersion) output.WriteInt32(1, version_);
    if (hasIdentifier) output.WriteString(2, identifier_);
    if (hasModifiedTime) output.WriteDouble(3, modifiedTime_);
    if (hasCreatedTime) output.WriteDouble(4, createdTime_);
    foreach (string element in categories_) output.WriteString(5, element);
    if (hasKeyword) output.WriteString(6, keyword_);
    if (hasName) output.WriteString(7, name_);
    if (hasStyle) output.WriteEnum(8, (int) style_);
    if (hasPageSize) output.WriteMessage(9, pageSize_);
    if (hasPageCount) output.WriteInt32(10, pageCount_);
    foreach (global::Note.Types.BookMark element in bookmarks_) output.WriteMessage(11, element);
    foreach (string element in syncPageIdentifiers_) output.WriteString(12, element);
    if (hasDesc) output.WriteString(13, desc_);
  }
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public sealed partial class Builder : pb::GeneratedBuilder<Note, Builder> {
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
    public Builder SetModifiedTime(double value) {
      Result.hasModifiedTime = true;
      Result.modifiedTime_ = value;
      return this;
    }
    public Builder SetCreatedTime(double value) {
      Result.hasCreatedTime = true;
      Result.createdTime_ = value;
      return this;
    }
    public Builder SetKeyword(string value) {
      pb::ThrowHelper.ThrowIfNull(value, "value");
      Result.hasKeyword = true;
      Result.keyword_ = value;
      return this;
    }
    public Builder SetName(string value) {
      pb::ThrowHelper.ThrowIfNull(value, "value");
      Result.hasName = true;
      Result.name_ = value;
      return this;
    }
    public Builder SetStyle(global::Note.Types.NoteStyle value) {
      Result.hasStyle = true;
      Result.style_ = value;
      return this;
    }
    public Builder SetPageCount(int value) {
      Result.hasPageCount = true;
      Result.pageCount_ = value;
      return this;
    }
    public Builder SetDesc(string value) {
      pb::ThrowHelper.ThrowIfNull(value, "value");
      Result.hasDesc = true;
      Result.desc_ = value;
      return this;
    }
    public override Builder MergeFrom(pb::CodedInputStream input) {
      Note result = Result;
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
        switch (tag) {
          case 8: result.hasVersion = true; result.version_ = input.ReadInt32(); break;
          case 18: result.hasIdentifier = true; result.identifier_ = input.ReadString(); break;
          case 25: result.hasModifiedTime = true; result.modifiedTime_ = input.ReadDouble(); break;
          case 33: result.hasCreatedTime = true; result.createdTime_ = input.ReadDouble(); break;
          case 42: result.categories_.Add(input.ReadString()); break;
          case 50: result.hasKeyword = true; result.keyword_ = input.ReadString(); break;
          case 58: result.hasName = true; result.name_ = input.ReadString(); break;
          case 64: result.hasStyle = true; result.style_ = (global::Note.Types.NoteStyle) input.ReadEnum(); break;
          case 74: result.hasPageSize = true; result.pageSize_ = global::BaseStruct.Size.ReadMessage(input, result.pageSize_); break;
          case 80: result.hasPageCount = true; result.pageCount_ = input.ReadInt32(); break;
          case 90: result.bookmarks_.Add(global::Note.Types.BookMark.ReadMessage(input, null)); break;
          case 98: result.syncPageIdentifiers_.Add(input.ReadString()); break;
          case 106: result.hasDesc = true; result.desc_ = input.ReadString(); break;
          default: input.SkipLastField(); break;
        }
      }
      return this;
    }
  }
}

#endregion

#endregion Designer generated code
