// Protocol buffer messages of Base.proto, generated in the style of the Google.ProtocolBuffers 2.x
// C# generator for the runtime in stubs/Google.ProtocolBuffers.
// Base.proto is not in the repository: its descriptor holds the fields the code uses (the
// fields of Color are unknown and unused; it stays empty).
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.ProtocolBuffers;
using pbc = global::Google.ProtocolBuffers.Collections;
using pbd = global::Google.ProtocolBuffers.Descriptors;
using scg = global::System.Collections.Generic;
namespace BaseStruct {
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public static class Base {
    #region Static variables
    internal static pbd::MessageDescriptor internal__static_BaseStruct_Point__Descriptor;
    internal static pb::FieldAccess.FieldAccessorTable<global::BaseStruct.Point, global::BaseStruct.Point.Builder> internal__static_BaseStruct_Point__FieldAccessorTable;
    internal static pbd::MessageDescriptor internal__static_BaseStruct_Size__Descriptor;
    internal static pb::FieldAccess.FieldAccessorTable<global::BaseStruct.Size, global::BaseStruct.Size.Builder> internal__static_BaseStruct_Size__FieldAccessorTable;
    internal static pbd::MessageDescriptor internal__static_BaseStruct_Rect__Descriptor;
    internal static pb::FieldAccess.FieldAccessorTable<global::BaseStruct.Rect, global::BaseStruct.Rect.Builder> internal__static_BaseStruct_Rect__FieldAccessorTable;
    internal static pbd::MessageDescriptor internal__static_BaseStruct_Color__Descriptor;
    internal static pb::FieldAccess.FieldAccessorTable<global::BaseStruct.Color, global::BaseStruct.Color.Builder> internal__static_BaseStruct_Color__FieldAccessorTable;
    #endregion
    #region Descriptor
    public static pbd::FileDescriptor Descriptor {
      get { return descriptor; }
    }
    private static pbd::FileDescriptor descriptor;

    static Base() {
      byte[] descriptorData = global::System.Convert.FromBase64String(
        string.Concat(
          "CgpCYXNlLnByb3RvEgpCYXNlU3RydWN0Ih0KBVBvaW50EgkKAXgYASABKAUSCQoBeRgCIAEo",
          "BSIlCgRTaXplEg0KBXdpZHRoGAEgASgFEg4KBmhlaWdodBgCIAEoBSJJCgRSZWN0EiEKBm9y",
          "aWdpbhgBIAEoCzIRLkJhc2VTdHJ1Y3QuUG9pbnQSHgoEc2l6ZRgCIAEoCzIQLkJhc2VTdHJ1",
          "Y3QuU2l6ZSIHCgVDb2xvcg=="));
      pbd::FileDescriptor.InternalDescriptorAssigner assigner = delegate(pbd::FileDescriptor root) {
        descriptor = root;
        internal__static_BaseStruct_Point__Descriptor = Descriptor.MessageTypes[0];
        internal__static_BaseStruct_Point__FieldAccessorTable =
            new pb::FieldAccess.FieldAccessorTable<global::BaseStruct.Point, global::BaseStruct.Point.Builder>(internal__static_BaseStruct_Point__Descriptor,
                new string[] { "X", "Y", });
        internal__static_BaseStruct_Size__Descriptor = Descriptor.MessageTypes[1];
        internal__static_BaseStruct_Size__FieldAccessorTable =
            new pb::FieldAccess.FieldAccessorTable<global::BaseStruct.Size, global::BaseStruct.Size.Builder>(internal__static_BaseStruct_Size__Descriptor,
                new string[] { "Width", "Height", });
        internal__static_BaseStruct_Rect__Descriptor = Descriptor.MessageTypes[2];
        internal__static_BaseStruct_Rect__FieldAccessorTable =
            new pb::FieldAccess.FieldAccessorTable<global::BaseStruct.Rect, global::BaseStruct.Rect.Builder>(internal__static_BaseStruct_Rect__Descriptor,
                new string[] { "Origin", "Size", });
        internal__static_BaseStruct_Color__Descriptor = Descriptor.MessageTypes[3];
        internal__static_BaseStruct_Color__FieldAccessorTable =
            new pb::FieldAccess.FieldAccessorTable<global::BaseStruct.Color, global::BaseStruct.Color.Builder>(internal__static_BaseStruct_Color__Descriptor,
                new string[] { });
        return null;
      };
      pbd::FileDescriptor.InternalBuildGeneratedFileFrom(descriptorData,
        new pbd::FileDescriptor[] {
        }, assigner);
    }
    #endregion
  }

  #region Messages
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public sealed partial class Point : pb::GeneratedMessage<Point, Point.Builder> {
    static Point() {
      object.ReferenceEquals(global::BaseStruct.Base.Descriptor, null);
    }
    private bool hasX;
    private int x_ = 0;
    public int X { get { return x_; } }
    private bool hasY;
    private int y_ = 0;
    public int Y { get { return y_; } }
    public override void WriteTo(pb::CodedOutputStream output) {
      if (hasX) output.WriteInt32(1, x_);
      if (hasY) output.WriteInt32(2, y_);
    }
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public sealed partial class Builder : pb::GeneratedBuilder<Point, Builder> {
      public Builder SetX(int value) {
        Result.hasX = true;
        Result.x_ = value;
        return this;
      }
      public Builder SetY(int value) {
        Result.hasY = true;
        Result.y_ = value;
        return this;
      }
      public override Builder MergeFrom(pb::CodedInputStream input) {
        Point result = Result;
        uint tag;
        while ((tag = input.ReadTag()) != 0) {
          switch (tag) {
            case 8: result.hasX = true; result.x_ = input.ReadInt32(); break;
            case 16: result.hasY = true; result.y_ = input.ReadInt32(); break;
            default: input.SkipLastField(); break;
          }
        }
        return this;
      }
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public sealed partial class Size : pb::GeneratedMessage<Size, Size.Builder> {
    static Size() {
      object.ReferenceEquals(global::BaseStruct.Base.Descriptor, null);
    }
    private bool hasWidth;
    private int width_ = 0;
    public int Width { get { return width_; } }
    private bool hasHeight;
    private int height_ = 0;
    public int Height { get { return height_; } }
    public override void WriteTo(pb::CodedOutputStream output) {
      if (hasWidth) output.WriteInt32(1, width_);
      if (hasHeight) output.WriteInt32(2, height_);
    }
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public sealed partial class Builder : pb::GeneratedBuilder<Size, Builder> {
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
        Size result = Result;
        uint tag;
        while ((tag = input.ReadTag()) != 0) {
          switch (tag) {
            case 8: result.hasWidth = true; result.width_ = input.ReadInt32(); break;
            case 16: result.hasHeight = true; result.height_ = input.ReadInt32(); break;
            default: input.SkipLastField(); break;
          }
        }
        return this;
      }
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public sealed partial class Rect : pb::GeneratedMessage<Rect, Rect.Builder> {
    static Rect() {
      object.ReferenceEquals(global::BaseStruct.Base.Descriptor, null);
    }
    private bool hasOrigin;
    private global::BaseStruct.Point origin_;
    public bool HasOrigin { get { return hasOrigin; } }
    public global::BaseStruct.Point Origin { get { return origin_ ?? global::BaseStruct.Point.DefaultInstance; } }
    private bool hasSize;
    private global::BaseStruct.Size size_;
    public bool HasSize { get { return hasSize; } }
    public global::BaseStruct.Size Size { get { return size_ ?? global::BaseStruct.Size.DefaultInstance; } }
    public override void WriteTo(pb::CodedOutputStream output) {
      if (hasOrigin) output.WriteMessage(1, origin_);
      if (hasSize) output.WriteMessage(2, size_);
    }
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public sealed partial class Builder : pb::GeneratedBuilder<Rect, Builder> {
      public Builder SetOrigin(global::BaseStruct.Point.Builder builderForValue) {
        pb::ThrowHelper.ThrowIfNull(builderForValue, "builderForValue");
        Result.hasOrigin = true;
        Result.origin_ = builderForValue.Build();
        return this;
      }
      public Builder SetSize(global::BaseStruct.Size.Builder builderForValue) {
        pb::ThrowHelper.ThrowIfNull(builderForValue, "builderForValue");
        Result.hasSize = true;
        Result.size_ = builderForValue.Build();
        return this;
      }
      public override Builder MergeFrom(pb::CodedInputStream input) {
        Rect result = Result;
        uint tag;
        while ((tag = input.ReadTag()) != 0) {
          switch (tag) {
            case 10: result.hasOrigin = true; result.origin_ = global::BaseStruct.Point.ReadMessage(input, result.origin_); break;
            case 18: result.hasSize = true; result.size_ = global::BaseStruct.Size.ReadMessage(input, result.size_); break;
            default: input.SkipLastField(); break;
          }
        }
        return this;
      }
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public sealed partial class Color : pb::GeneratedMessage<Color, Color.Builder> {
    static Color() {
      object.ReferenceEquals(global::BaseStruct.Base.Descriptor, null);
    }
    public override void WriteTo(pb::CodedOutputStream output) {
    }
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public sealed partial class Builder : pb::GeneratedBuilder<Color, Builder> {
      public override Builder MergeFrom(pb::CodedInputStream input) {
        Color result = Result;
        uint tag;
        while ((tag = input.ReadTag()) != 0) {
          switch (tag) {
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
