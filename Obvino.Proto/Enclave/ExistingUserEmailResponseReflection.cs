/*
 * Builds the protobuf file descriptor for the ExistingUserEmailResponse message once, at type
 * initialization, and exposes it through a read-only static property. The static constructor
 * decodes an embedded serialized descriptor, links it to the descriptors of the files it imports,
 * and binds the message to its generated CLR type, parser and property names.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code
using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Obvino.Proto.Enclave
{
    /// <summary>Holder for reflection information generated from ExistingUserEmailResponse.proto</summary>
    public static class ExistingUserEmailResponseReflection
    {
        #region Descriptor
        /// <summary>File descriptor for ExistingUserEmailResponse.proto</summary>
        public static pbr::FileDescriptor Descriptor
        {
            // The static constructor finishes before this getter first runs, so callers see the
            // field already assigned.
            get { return descriptor; }
        }

        /// <summary>
        /// Assigned only by the static constructor below.
        /// </summary>
        private static pbr::FileDescriptor descriptor;

        static ExistingUserEmailResponseReflection()
        {
            // The string pieces are joined into one base64 text before decoding, so the split
            // points carry no meaning.
            byte[] descriptorData = global::System.Convert.FromBase64String(
              string.Concat(
                "Cj1RcmlkLlByb3RvL1Byb3RvRmlsZXMvRW5jbGF2ZS9FeGlzdGluZ1VzZXJF",
                "bWFpbFJlc3BvbnNlLnByb3RvEglxcmlkcHJvdG8aH2dvb2dsZS9wcm90b2J1",
                "Zi90aW1lc3RhbXAucHJvdG8aPFFyaWQuQ29tbW9uLlByb3RvL1Byb3RvRmls",
                "ZXMvQ3J5cHRvL0FzeW1FbmNyeXB0ZWRCeXRlcy5wcm90bxo7UXJpZC5Db21t",
                "b24uUHJvdG8vUHJvdG9GaWxlcy9DcnlwdG8vU3ltRW5jcnlwdGVkQnl0ZXMu",
                "cHJvdG8aMVFyaWQuUHJvdG8vUHJvdG9GaWxlcy9FbmNsYXZlL0VuY2xhdmVT",
                "dGF0dXMucHJvdG8i7gEKGUV4aXN0aW5nVXNlckVtYWlsUmVzcG9uc2USMAoO",
                "ZW5jbGF2ZV9zdGF0dXMYASABKAsyGC5xcmlkcHJvdG8uRW5jbGF2ZVN0YXR1",
                "cxI/ChhlbmNyeXB0ZWRfbWFpbGVyX3JlcXVlc3QYAiABKAsyHS5xcmlkcHJv",
                "dG8uQXN5bUVuY3J5cHRlZEJ5dGVzEj4KGG1haWxfZW5jcnlwdGVkX3VzZXJf",
                "ZGF0YRgDIAEoCzIcLnFyaWRwcm90by5TeW1FbmNyeXB0ZWRCeXRlcxIQCgh1",
                "c2VybmFtZRgEIAEoCRIMCgRoaW50GAUgASgJQhWqAhJRcmlkLlByb3RvLkVu",
                "Y2xhdmViBnByb3RvMw=="));
            // The dependency descriptors are read here, which initializes their holder classes
            // first. The two leading nulls mean no top-level enums or extensions. The property
            // names bind in order to the message's fields.
            descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
                new pbr::FileDescriptor[] { global::Google.Protobuf.WellKnownTypes.TimestampReflection.Descriptor, global::Obvino.Common.Proto.Crypto.AsymEncryptedBytesReflection.Descriptor, global::Obvino.Common.Proto.Crypto.SymEncryptedBytesReflection.Descriptor, global::Obvino.Proto.Enclave.EnclaveStatusReflection.Descriptor, },
                new pbr::GeneratedClrTypeInfo(null, null, new pbr::GeneratedClrTypeInfo[] {
                    new pbr::GeneratedClrTypeInfo(typeof(global::Obvino.Proto.Enclave.ExistingUserEmailResponse), global::Obvino.Proto.Enclave.ExistingUserEmailResponse.Parser, new[]{ "EnclaveStatus", "EncryptedMailerRequest", "MailEncryptedUserData", "Username", "Hint" }, null, null, null, null)
                }));
        }
        #endregion
    }
}

#endregion Designer generated code
