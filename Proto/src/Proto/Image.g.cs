#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.ProtocolBuffers;
using pbd = global::Google.ProtocolBuffers.Descriptors;

namespace Proto {
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public static class Image {
    #region Static variables
    internal static pbd::MessageDescriptor internal__static_Image__Descriptor;
    internal static pb::FieldAccess.FieldAccessorTable<global::Image, global::Image.Builder> internal__static_Image__FieldAccessorTable;
    #endregion
    #region Extension registration
    public static void RegisterAllExtensions(pb::ExtensionRegistry registry) {
    }
    #endregion
    #region Descriptor
    public static pbd::FileDescriptor Descriptor {
      get { return descriptor; }
    }
    private static pbd::FileDescriptor descriptor;

    static Image() {
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
            "CgtJbWFnZS5wcm90bxoKQmFzZS5wcm90byJrCgVJbWFnZRIeCgRyZWN0GAEgASgLMhAuQmFz",
            "ZVN0cnVjdC5SZWN0EhIKCmlkZW50aWZpZXIYAiABKAkSDgoGZGVncmVlGAMgASgCEg0KBW9y",
            "ZGVyGAQgASgFEg8KB3Jhd0RhdGEYBSABKAw="));
      pbd::FileDescriptor.InternalDescriptorAssigner assigner = delegate(pbd::FileDescriptor root) {
        descriptor = root;
        internal__static_Image__Descriptor = Descriptor.MessageTypes[0];
        internal__static_Image__FieldAccessorTable =
            new pb::FieldAccess.FieldAccessorTable<global::Image, global::Image.Builder>(internal__static_Image__Descriptor,
                new string[] { "Rect", "Identifier", "Degree", "Order", "RawData", });
        return null;
      };
      pbd::FileDescriptor.InternalBuildGeneratedFileFrom(descriptorData,
          new pbd::FileDescriptor[] {
          global::BaseStruct.Base.Descriptor,
          }, assigner);
    }
    #endregion
  }
}
#endregion Designer generated code
