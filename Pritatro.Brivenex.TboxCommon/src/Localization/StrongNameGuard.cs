/*
 * Checks at run time that the executing assembly has an expected public key token and a valid
 * strong-name signature, and throws an Exception when either check fails. VerifyCurrentAssembly
 * reads a Base64 token from StringTable and chooses a path by CLR major version. From version 4 it
 * goes through the nested ClrHost, which reaches the native verifier through a chain of COM
 * interfaces. Below 4 it calls the mscoree export directly. Both paths do the same steps: an
 * optional token comparison, then signature verification of the file at Assembly.Location, with
 * every error caught and rethrown as one composed message.
 */
using System;
using Pritatro.Brivenex.TboxCommon;
using System.Runtime.InteropServices; // must for COM interface

namespace Localization
{
    /// <summary>
    /// Has no fields of its own, so each call repeats the whole check from scratch.
    /// </summary>
    internal sealed class StrongNameGuard
    {
        // Used for v2.0 or above
        [DllImport("mscoree.dll", CharSet = CharSet.Unicode)]
        internal extern static bool StrongNameSignatureVerificationEx(string wszFilePath,[MarshalAs(UnmanagedType.U1)]bool fForceVerification, [MarshalAs(UnmanagedType.U1)]ref bool pfWasVerified);

        /// <summary>
        /// Returns normally only when verification passes; otherwise the Exception from either path
        /// reaches the caller.
        /// </summary>
        internal static void VerifyCurrentAssembly()
        {
            // The string-table entry is passed on as a Base64 public key token; a null or empty
            // value skips the token comparison in both paths and leaves only the signature check.
            string keys = StringTable.GetString(7305);
            // Environment.Version reports the running CLR, so on 4.0.30319 Major is 4 and the COM
            // path is used, while on 2.0 the mscoree export is used.
            if (Environment.Version.Major >= 4)
            {
                ClrHost.VerifyAssembly(keys);
                return;
            }
            VerifyAssemblyFallback(keys);
        }

        /// <summary>
        /// Any exception inside the try, whether from Base64 decoding, an index past the end of the
        /// assembly's token or the explicit throws, is stored in ex, and only its message survives
        /// in the final exception.
        /// </summary>
        internal static void VerifyAssemblyFallback(string publicKeyToken)
        {
            // ex and wasVerified carry the outcome past the catch, so success and failure both
            // leave through the single test below.
            Exception ex = null;
            bool wasVerified = false;
            try
            {
                if (publicKeyToken != null && publicKeyToken.Length > 0)
                {
                    // Invalid Base64 raises FormatException, which lands in the catch and ends as
                    // a failure.
                    byte[] keys = Convert.FromBase64String(publicKeyToken);
                    if (keys != null)
                    {
                        var snkey = System.Reflection.Assembly.GetExecutingAssembly().GetName().GetPublicKeyToken();
                        // Only the first keys.Length bytes are compared, so a 4-byte expected
                        // token passes when it equals the first 4 bytes of the assembly's 8-byte
                        // token; if the assembly has no token, reading snkey[i] throws and the
                        // check fails.
                        for (int i = 0; i < keys.Length; i++)
                        {
                            if (keys[i] != snkey[i])
                            {
                                throw new Exception(StringTable.GetString(7330));
                            }
                        }
                    }
                }

                bool verified = false;
                // Location is empty when the assembly was loaded without a file, for example from
                // a byte array, and that case counts as verified without any native call.
                var location = System.Reflection.Assembly.GetExecutingAssembly().Location;
                if (location == null || location.Length == 0)
                {
                    wasVerified = true;
                }
                else
                {
                    // Passes true to force verification, and the U1 marshalling on the declaration
                    // sends each bool as a single byte. Success needs both the return value and
                    // the out flag, so a true return with verified false still fails.
                    var succ = StrongNameSignatureVerificationEx(location, true, ref verified);
                    wasVerified = verified && succ;
                    // The format string receives verified, succ and location as arguments 0, 1 and
                    // 2.
                    if (!wasVerified)
                        throw new Exception(string.Format(StringTable.GetString(7371), verified, succ, location));
                }
            }
            catch (Exception e)
            {
                // Catching every exception type folds decoding, index and interop errors into the
                // one failure path below.
                ex = e;
            }
            if (!wasVerified)
            {
                // Builds the message from two string-table entries placed around the assembly's
                // simple name, then appends the caught exception's message when there is one.
                string msgStr = StringTable.GetString(7511) + System.Reflection.Assembly.GetExecutingAssembly().GetName().Name +
                    StringTable.GetString(7594);
                if (ex != null)
                {
                    msgStr += ex.Message;
                }
                // A plain Exception is thrown, so callers can tell failure causes apart only by
                // message, not by type.
                throw new Exception(msgStr);
            }
        }

        // Used for v4.0 or above
        private sealed class ClrHost
        {
            /// <summary>
            /// Returns an HRESULT where 0 means success; ptrObject then holds an interface pointer
            /// that the caller must release.
            /// </summary>
            [DllImport("mscoree.dll")]
            static extern int CLRCreateInstance(ref Guid clsid, ref Guid iid, ref IntPtr ptrObject);

            /// <summary>
            /// Each IID equals the Guid attribute of a nested interface: IidClrStrongName matches
            /// IStrongNameVerifier, IidClrMetaHost matches IRuntimeLocator and IidClrRuntimeInfo
            /// matches IClrRuntimeProvider. The returned pointers can therefore be cast to those
            /// types. The fields are passed by ref, which a readonly field would not allow outside
            /// a static constructor.
            /// </summary>
            static System.Guid ClsidClrStrongName = new Guid(0xB79B0ACD, 0xF5CD, 0x409B, 0xB5, 0xA5, 0xA1, 0x62, 0x44, 0x61, 0x0B, 0x92);
            static System.Guid IidClrStrongName = new Guid(0x9FD93CCF, 0x3280, 0x4391, 0xB3, 0xA9, 0x96, 0xE1, 0xCD, 0xE7, 0x7C, 0x8D);
            static System.Guid ClsidClrMetaHost = new Guid(0x9280188D, 0x0E8E, 0x4867, 0xB3, 0x0C, 0x7F, 0xA8, 0x38, 0x84, 0xE8, 0xDE);
            static System.Guid IidClrMetaHost = new Guid(0xD332DB9E, 0xB9B3, 0x4125, 0x82, 0x07, 0xA1, 0x48, 0x84, 0xF5, 0x32, 0x16);
            static System.Guid IidClrRuntimeInfo = new Guid(0xBD39D1D2, 0xBA2F, 0x486A, 0x89, 0xB0, 0xB4, 0xB0, 0xCB, 0x46, 0x68, 0x91);

            /// <summary>
            /// Uses the same token and location steps as VerifyAssemblyFallback, but the COM chain
            /// returns only a bool, so the failure message carries no HRESULT or flag values.
            /// </summary>
            internal static void VerifyAssembly(string publicKeyToken)
            {
                bool wasVerified = false;
                Exception ex = null;
                try
                {
                    if (publicKeyToken != null && publicKeyToken.Length > 0)
                    {
                        byte[] keys = Convert.FromBase64String(publicKeyToken);
                        if (keys != null)
                        {
                            var snkey = System.Reflection.Assembly.GetExecutingAssembly().GetName().GetPublicKeyToken();
                            for (int i = 0; i < keys.Length; i++)
                            {
                                if (keys[i] != snkey[i])
                                {
                                    throw new Exception(StringTable.GetString(7701));
                                }
                            }
                        }
                    }

                    var location = System.Reflection.Assembly.GetExecutingAssembly().Location;
                    if (location == null || location.Length == 0)
                    {
                        wasVerified = true;
                    }
                    else
                    {
                        wasVerified = StrongNameSignatureVerificationEx(location);
                        if (!wasVerified)
                            throw new Exception(StringTable.GetString(7742));
                    }
                }
                catch (Exception e)
                {
                    ex = e;
                }
                if (!wasVerified)
                {
                    string msgStr = StringTable.GetString(7511) + System.Reflection.Assembly.GetExecutingAssembly().GetName().Name +
                        StringTable.GetString(7594);
                    if (ex != null)
                    {
                        msgStr += ex.Message;
                    }
                    throw new Exception(msgStr);
                }
            }

            /// <summary>
            /// Walks from the meta host to the runtime info and then to the strong-name verifier,
            /// and each step needs hr 0 and a non-null pointer. Any other result falls through to
            /// the final return false. Any exception, including one from a null left by an as cast,
            /// returns false from the inner catch.
            /// </summary>
            static bool StrongNameSignatureVerificationEx(string assemblyFilePath)
            {
                // Declared outside the try so that finally can release whichever wrappers were
                // created before an early return or a failure.
                IRuntimeLocator runtimeLocator = null;
                IClrRuntimeProvider clrRuntimeInfo = null;
                IStrongNameVerifier nativeVerification = null;
                try
                {
                    try
                    {
                        IntPtr ptr = IntPtr.Zero;
                        int hr = CLRCreateInstance(ref ClsidClrMetaHost, ref IidClrMetaHost, ref ptr);
                        if (hr == 0) // hr == 0 is HResult.S_OK
                        {
                            if (ptr != IntPtr.Zero)
                            {
                                // COM wrapped object.
                                runtimeLocator = Marshal.GetObjectForIUnknown(ptr) as IRuntimeLocator;
                                // GetObjectForIUnknown keeps its own reference for the wrapper, so
                                // the raw pointer's reference is dropped at once; the wrapper
                                // itself is released in finally.
                                Marshal.Release(ptr);

                                // The buffer holds 200 characters and cchBuffer passes that size
                                // in. GetVersionFromFile's HRESULT is not checked, so whatever
                                // text it leaves is used as the version.
                                var runtimeVersion = new System.Text.StringBuilder(200);
                                uint cchBuffer = (uint)runtimeVersion.Capacity;
                                runtimeLocator.GetVersionFromFile(assemblyFilePath, runtimeVersion, ref cchBuffer);

                                ptr = IntPtr.Zero;
                                // Requests the runtime named by the version read from the file,
                                // which is not necessarily the runtime executing this code.
                                hr = runtimeLocator.GetRuntimeInterface(runtimeVersion.ToString(), ref IidClrRuntimeInfo, out ptr);
                                if (hr == 0) // hr == 0 is HResult.S_OK
                                {
                                    if (ptr != IntPtr.Zero)
                                    {
                                        clrRuntimeInfo = Marshal.GetObjectForIUnknown(ptr) as IClrRuntimeProvider;
                                        Marshal.Release(ptr);

                                        ptr = IntPtr.Zero;
                                        // Requests the strong-name interface from that runtime
                                        // using the CLSID and IID fields.
                                        hr = clrRuntimeInfo.GetInterface(ref ClsidClrStrongName, ref IidClrStrongName, ref ptr);

                                        if (hr == 0)    // hr == 0 is HResult.S_OK
                                        {
                                            if (ptr != IntPtr.Zero)
                                            {
                                                nativeVerification = Marshal.GetObjectForIUnknown(ptr) as IStrongNameVerifier;
                                                Marshal.Release(ptr);

                                                // Out flag held as a byte; any nonzero value means
                                                // the signature was verified.
                                                byte wasVerified = 0;

                                                // hr returns 0 if succeeded (e.g. verification given assembly succeeded) 
                                                hr = nativeVerification.VerifySignature(assemblyFilePath, 1, ref wasVerified);

                                                // hr == 0 is strong name verify succeeded
                                                return (hr == 0 && wasVerified != 0);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    catch
                    {
                        // Swallows every exception, so a COM or cast failure reads as unverified
                        // instead of propagating.
                        return false;
                    }
                }
                finally
                {
                    // Releases in reverse order of creation: first the verifier, then the runtime
                    // info, then the meta host wrapper.
                    if (nativeVerification != null)
                    {
                        System.Runtime.InteropServices.Marshal.ReleaseComObject(nativeVerification);
                        nativeVerification = null;
                    }
                    if (clrRuntimeInfo != null)
                    {
                        System.Runtime.InteropServices.Marshal.ReleaseComObject(clrRuntimeInfo);
                        clrRuntimeInfo = null;
                    }
                    if (runtimeLocator != null)
                    {
                        System.Runtime.InteropServices.Marshal.ReleaseComObject(runtimeLocator);
                        runtimeLocator = null;
                    }
                }
                // Reached when any hr is nonzero or any returned pointer is zero.
                return false;
            }

            /// <summary>
            /// Methods of an IUnknown-based interface map to vtable slots in declaration order
            /// after IUnknown's three. The twenty placeholders put VerifySignature in the
            /// twenty-first slot, and removing or reordering any placeholder would send calls to a
            /// different native method.
            /// </summary>
            [ComImport, Guid("9FD93CCF-3280-4391-B3A9-96E1CDE77C8D"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
            private interface IStrongNameVerifier
            {
                /// <summary>
                /// PreserveSig returns the raw HRESULT as an int instead of turning failures into
                /// exceptions, and the hr == 0 tests depend on this.
                /// </summary>
                [PreserveSig]
                int ReservedMethod01();
                [PreserveSig]
                int ReservedMethod02();
                [PreserveSig]
                int ReservedMethod03();
                [PreserveSig]
                int ReservedMethod04();
                [PreserveSig]
                int ReservedMethod05();
                [PreserveSig]
                int ReservedMethod06();
                [PreserveSig]
                int ReservedMethod07();
                [PreserveSig]
                int ReservedMethod08();
                [PreserveSig]
                int ReservedMethod09();
                [PreserveSig]
                int ReservedMethod10();
                [PreserveSig]
                int ReservedMethod11();
                [PreserveSig]
                int ReservedMethod12();
                [PreserveSig]
                int ReservedMethod13();
                [PreserveSig]
                int ReservedMethod14();
                [PreserveSig]
                int ReservedMethod15();
                [PreserveSig]
                int ReservedMethod16();
                [PreserveSig]
                int ReservedMethod17();
                [PreserveSig]
                int ReservedMethod18();
                [PreserveSig]
                int ReservedMethod19();
                [PreserveSig]
                int ReservedMethod20();

                /// <summary>
                /// Takes the force flag and the out flag as single bytes; the caller passes 1 to
                /// force verification.
                /// </summary>
                [PreserveSig]
                int VerifySignature(
                   string pwzFilePath,
                   byte fForceVerification,
                   ref byte pfWasVerified);

                [PreserveSig]
                int ReservedMethod22();
                [PreserveSig]
                int ReservedMethod23();
                [PreserveSig]
                int ReservedMethod24();
                [PreserveSig]
                int ReservedMethod25();
            }

            /// <summary>
            /// GetRuntimeInterface and GetVersionFromFile fill the first two slots; the
            /// placeholders after them are never called.
            /// </summary>
            [ComImport, Guid("D332DB9E-B9B3-4125-8207-A14884F53216"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
            private interface IRuntimeLocator
            {
                [PreserveSig]
                int GetRuntimeInterface(
                   string pwzVersion,
                   ref System.Guid riid,
                   out IntPtr ppRuntime);

                /// <summary>
                /// pcchBuffer passes the buffer size in characters on input.
                /// </summary>
                [PreserveSig]
                int GetVersionFromFile(
                   string pwzFilePath,
                   System.Text.StringBuilder pwzBuffer,
                   ref uint pcchBuffer);

                [PreserveSig]
                int ReservedMethod03();
                [PreserveSig]
                int ReservedMethod04();
                [PreserveSig]
                int ReservedMethod05();
                [PreserveSig]
                int ReservedMethod06();
                [PreserveSig]
                int ReservedMethod07();
            }

            /// <summary>
            /// Six placeholders put GetInterface in the seventh slot.
            /// </summary>
            [ComImport, Guid("BD39D1D2-BA2F-486a-89B0-B4B0CB466891"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
            private interface IClrRuntimeProvider
            {
                [PreserveSig]
                int ReservedMethod01();
                [PreserveSig]
                int ReservedMethod02();
                [PreserveSig]
                int ReservedMethod03();
                [PreserveSig]
                int ReservedMethod04();
                [PreserveSig]
                int ReservedMethod05();
                [PreserveSig]
                int ReservedMethod06();

                [PreserveSig]
                int GetInterface(
                   ref System.Guid rclsid,
                   ref System.Guid riid,
                   ref IntPtr ppUnk);

                [PreserveSig]
                int ReservedMethod08();
                [PreserveSig]
                int ReservedMethod09();
                [PreserveSig]
                int ReservedMethod10();
                [PreserveSig]
                int ReservedMethod11();
                [PreserveSig]
                int ReservedMethod12();
            }
        }
    }
}
