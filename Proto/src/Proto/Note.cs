/*
 * Builds the protocol buffer file descriptor for the Note message and its nested BookMark type
 * once, in the static constructor, and exposes it through Descriptor. The constructor decodes an
 * embedded serialized descriptor and passes it, with the descriptors of three dependency files, to
 * the library's build call. The library then calls the assigner delegate with the finished root.
 * The assigner stores that root and fills the static message descriptors and field-accessor
 * tables, which Note and BookMark use for reflection-style field access.
 */
using pb = global::Google.ProtocolBuffers;
using pbc = global::Google.ProtocolBuffers.Collections;
using pbd = global::Google.ProtocolBuffers.Descriptors;
using scg = global::System.Collections.Generic;
namespace Proto {
  #region Messages
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public static class Note {
    #region Static variables
    /// <summary>
    /// Stays null until the assigner runs.
    /// </summary>
    internal static pbd::MessageDescriptor internal__static_Note__Descriptor;
    internal static pb::FieldAccess.FieldAccessorTable<global::Note, global::Note.Builder> internal__static_Note__FieldAccessorTable;
    internal static pbd::MessageDescriptor internal__static_Note_BookMark__Descriptor;
    internal static pb::FieldAccess.FieldAccessorTable<global::Note.Types.BookMark, global::Note.Types.BookMark.Builder> internal__static_Note_BookMark__FieldAccessorTable;
    #endregion
    #region Descriptor
    /// <summary>
    /// Reading this property triggers the static constructor, so the root is assigned before it is
    /// returned.
    /// </summary>
    public static pbd::FileDescriptor Descriptor {
      get { return descriptor; }
    }
    private static pbd::FileDescriptor descriptor;

    /// <summary>
    /// Nothing is added to the registry.
    /// </summary>
    public static void RegisterAllExtensions(pb::ExtensionRegistry registry) {
    }
    
    static Note() {
      // Any failure in decoding or building throws from the static constructor, which leaves the
      // class unusable for the rest of the process.
      byte[] descriptorData = global::System.Convert.FromBase64String(
          "CgpOb3RlLnByb3RvGgpCYXNlLnByb3RvGgpQYWdlLnByb3RvGgtJbWFnZS5w" +
          "cm90byLrAwoETm90ZRIPCgd2ZXJzaW9uGAEgAigFEhIKCmlkZW50aWZpZXIY" +
          "AiACKAkSFAoMbW9kaWZpZWRUaW1lGAMgASgBEhMKC2NyZWF0ZWRUaW1lGAQg" +
          "ASgBEhIKCmNhdGVnb3JpZXMYBSADKAkSDwoHa2V5d29yZBgGIAEoCRIMCgRu" +
          "YW1lGAcgASgJEiQKBXN0eWxlGAggASgOMg8uTm90ZS5Ob3RlU3R5bGU6BE5v" +
          "bmUSIgoIcGFnZVNpemUYCSABKAsyEC5CYXNlU3RydWN0LlNpemUSEQoJcGFn" +
          "ZUNvdW50GAogASgFEiEKCWJvb2ttYXJrcxgLIAMoCzIOLk5vdGUuQm9va01h" +
          "cmsSGwoTc3luY1BhZ2VJZGVudGlmaWVycxgMIAMoCRIMCgRkZXNjGA0gASgJ" +
          "GlIKCEJvb2tNYXJrEhYKDnBhZ2VJZGVudGlmaWVyGAEgAigJEhMKC2Rlc2Ny" +
          "aXB0aW9uGAIgASgJEhkKCXRodW1ibmFpbBgDIAEoCzIGLkltYWdlImEKCU5v" +
          "dGVTdHlsZRIICgROb25lEAASDgoKQXBwbGVHcmVlbhABEg0KCU9jZWFuQmx1" +
          "ZRACEgoKBk9yYW5nZRADEhIKDlJvbWFudGljUHVycGxlEAQSCwoHUnVieVJl" +
          "ZBAF");
      // The library invokes this delegate after it has built and linked the root descriptor.
      pbd::FileDescriptor.InternalDescriptorAssigner assigner = delegate(pbd::FileDescriptor root) {
        descriptor = root;
        internal__static_Note__Descriptor = Descriptor.MessageTypes[0];
        // The library pairs these thirteen names with the message's fields by index, so their
        // order must follow the field order.
        internal__static_Note__FieldAccessorTable = 
            new pb::FieldAccess.FieldAccessorTable<global::Note, global::Note.Builder>(internal__static_Note__Descriptor,
                new string[] { "Version", "Identifier", "ModifiedTime", "CreatedTime", "Categories", "Keyword", "Name", "Style", "PageSize", "PageCount", "Bookmarks", "SyncPageIdentifiers", "Desc", });
        // BookMark is nested inside Note, so it is taken from Note's nested types rather than the
        // file's top-level list.
        internal__static_Note_BookMark__Descriptor = internal__static_Note__Descriptor.NestedTypes[0];
        internal__static_Note_BookMark__FieldAccessorTable = 
            new pb::FieldAccess.FieldAccessorTable<global::Note.Types.BookMark, global::Note.Types.BookMark.Builder>(internal__static_Note_BookMark__Descriptor,
                new string[] { "PageIdentifier", "Description", "Thumbnail", });
        // Returning null supplies no extension registry, which matches RegisterAllExtensions
        // adding nothing.
        return null;
      };
      // Reading each dependency's Descriptor property initializes that file first, so field types
      // it defines can be resolved here.
      pbd::FileDescriptor.InternalBuildGeneratedFileFrom(descriptorData,
          new pbd::FileDescriptor[] {
          global::BaseStruct.Base.Descriptor, 
          global::Proto.Page.Descriptor, 
          global::Proto.Image.Descriptor, 
          }, assigner);
    }
    #endregion
    
  }
  #endregion
}
