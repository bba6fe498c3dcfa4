/*
 * Builds, once per process, the protocol buffer file descriptor for the Page message and the
 * accessor table that lets reflection-based code read and set Page fields through that descriptor.
 * The static constructor parses embedded serialized descriptor bytes and links them to the
 * descriptors of six other generated files. A callback then stores the results in static fields
 * that the generated Page code reads afterward.
 */
namespace Proto {
    using System.Diagnostics;
    using Google.ProtocolBuffers;

    [DebuggerNonUserCodeAttribute()]
    public static class Page {
        internal static Google.ProtocolBuffers.Descriptors.MessageDescriptor internal__static_Page__Descriptor;
        internal static Google.ProtocolBuffers.FieldAccess.FieldAccessorTable<global::Page, global::Page.Builder> internal__static_Page__FieldAccessorTable;
        private static Google.ProtocolBuffers.Descriptors.FileDescriptor descriptor;
        private static Google.ProtocolBuffers.Descriptors.FileDescriptor.InternalDescriptorAssigner descriptorAssigner;

        /// <summary>
        /// Left empty because this file declares no extensions, so callers can still pass a
        /// registry in the same way as for other files.
        /// </summary>
        public static void RegisterAllExtensions(Google.ProtocolBuffers.ExtensionRegistry registry) {
        }

        public static Google.ProtocolBuffers.Descriptors.FileDescriptor Descriptor {
            get { return descriptor;}
        }

        /// <summary>
        /// Reading Descriptor on each dependency runs that class's static initializer first, so
        /// each dependency is built before this file links to it.
        /// </summary>
        static Page() {
            byte[] descriptorData = System.Convert.FromBase64String("CgpQYWdlLnByb3RvGgpCYXNlLnByb3RvGglJbmsucHJvdG8aClRleHQucHJvdG8aC1JlY29nLnByb3RvGgtJbWFnZS5wcm90bxoNU3RpY2tlci5wcm90byKoAgoEUGFnZRIPCgd2ZXJzaW9uGAEgAigFEhIKCmlkZW50aWZpZXIYAiACKAkSFAoMbW9kaWZpZWRUaW1lGAMgASgBEjQKD2JhY2tncm91bmRTdHlsZRgEIAEoDjIVLlBhZ2UuQmFja2dyb3VuZFN0eWxlOgROb25lEhIKBGlua3MYBSADKAsyBC5JbmsSFAoFdGV4dHMYBiADKAsyBS5UZXh0EhYKBmltYWdlcxgHIAMoCzIGLkltYWdlEhoKCHN0aWNrZXJzGAggAygLMgguU3RpY2tlchIlCg5yZWNvZ25pemF0aW9ucxgJIAMoCzINLlJlY29nSGlzdG9yeRINCgVvcmRlchgKIAEoBSIbCg9CYWNrZ3JvdW5kU3R5bGUSCAoETm9uZRAA");
            Google.ProtocolBuffers.Descriptors.FileDescriptor.InternalDescriptorAssigner assigner = new Google.ProtocolBuffers.Descriptors.FileDescriptor.InternalDescriptorAssigner(
                    (Google.ProtocolBuffers.Descriptors.FileDescriptor root) => {
                        descriptor = root;
                        // The Descriptor property returns the descriptor field set on the line
                        // above, so that assignment has to come first.
                        internal__static_Page__Descriptor = Descriptor.MessageTypes[0];
                        // Property names are matched by position to the message's fields.
                        internal__static_Page__FieldAccessorTable = new Google.ProtocolBuffers.FieldAccess.FieldAccessorTable<global::Page, global::Page.Builder>(internal__static_Page__Descriptor,
                                new string[] { "Version", "Identifier", "ModifiedTime", "BackgroundStyle", "Inks", "Texts", "Images", "Stickers", "Recognizations", "Order", });
                        // Returning null tells the builder there is no extension registry to
                        // re-parse options with.
                        return null;
                    });
            Google.ProtocolBuffers.Descriptors.FileDescriptor.InternalBuildGeneratedFileFrom(descriptorData,
                    new Google.ProtocolBuffers.Descriptors.FileDescriptor[] { BaseStruct.Base.Descriptor, Ink.Descriptor, Text.Descriptor, Recog.Descriptor, Image.Descriptor, Sticker.Descriptor }, assigner);
        }
    }

}
