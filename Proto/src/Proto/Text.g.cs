#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.ProtocolBuffers;
using pbd = global::Google.ProtocolBuffers.Descriptors;

namespace Proto {
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public static class Text {
    #region Static variables
    internal static pbd::MessageDescriptor internal__static_Text__Descriptor;
    internal static pb::FieldAccess.FieldAccessorTable<global::Text, global::Text.Builder> internal__static_Text__FieldAccessorTable;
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

    static Text() {
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
            "CgpUZXh0LnByb3RvGgpCYXNlLnByb3RvIqABCgRUZXh0Eh4KBHJlY3QYASABKAsyEC5CYXNl",
            "U3RydWN0LlJlY3QSEgoKaWRlbnRpZmllchgCIAEoCRIOCgZkZWdyZWUYAyABKAISDQoFb3Jk",
            "ZXIYBCABKAUSEAoIZm9udFNpemUYBSABKAkSIAoFY29sb3IYBiABKAsyES5CYXNlU3RydWN0",
            "LkNvbG9yEhEKCXRleHRWYWx1ZRgHIAEoCQ=="));
      pbd::FileDescriptor.InternalDescriptorAssigner assigner = delegate(pbd::FileDescriptor root) {
        descriptor = root;
        internal__static_Text__Descriptor = Descriptor.MessageTypes[0];
        internal__static_Text__FieldAccessorTable =
            new pb::FieldAccess.FieldAccessorTable<global::Text, global::Text.Builder>(internal__static_Text__Descriptor,
                new string[] { "Rect", "Identifier", "Degree", "Order", "FontSize", "Color", "TextValue", });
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
