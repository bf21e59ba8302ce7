/*
 * Checks that the running assembly is strong-name signed and, when a Base64 key string is set,
 * that its public key token begins with the decoded bytes. Any failure ends in one exception whose
 * message names the assembly and the cause. VerifyAssembly picks the path by runtime major
 * version. Version 4 and above go through ClrStrongNameVerifier, which gets a verifier through COM
 * interfaces obtained from mscoree.dll; older runtimes call the mscoree.dll export directly. Both
 * paths run the same steps in the same order: token comparison, then the signature check on the
 * assembly's location, then a combined exception if valid was never set.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;

namespace App.Integrity
{
    internal sealed class AssemblyVerifier
    {
        /// <summary>
        /// Direct import used only by the legacy path. Both flags marshal as one byte, and
        /// pfWasVerified reports whether a check actually ran, separately from the returned result.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("mscoree.dll", EntryPoint = "StrongNameSignatureVerificationEx", CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
        internal static extern bool StrongNameSignatureVerificationEx(string wszFilePath, [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)] bool fForceVerification, [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)] ref bool pfWasVerified);

        /// <summary>
        /// Throws on any failed check and returns normally otherwise, so callers treat a plain
        /// return as success.
        /// </summary>
        internal static void VerifyAssembly()
        {
            string thisPublicKey = "YOU_MUST_FIND_A_RIGHT_WAY_TO_BE_REPLACED_AS_PUBLIC_KEY";
            // Environment.Version is the running CLR's version, so a major of 4 or more selects
            // the COM-based verifier and anything lower selects the direct export.
            if (System.Environment.Version.Major >= 4)
            {
                ClrStrongNameVerifier.VerifyWithClr(thisPublicKey);
            }
            else
            {
                VerifyAssemblyLegacy(thisPublicKey);
            }
        }

        /// <summary>
        /// Path for runtimes below version 4. It takes the same steps as VerifyWithClr but calls
        /// the mscoree.dll export directly.
        /// </summary>
        internal static void VerifyAssemblyLegacy(string thisPublicKey)
        {
            // Holds the exception from the checks so its message can be appended to the final
            // error.
            Exception assemblyVerifyException = null;
            bool valid = false;
            try
            {
                // A null or empty key skips the token comparison and goes straight to the
                // signature check.
                if (thisPublicKey != null && thisPublicKey.Length > 0)
                {
                    // Invalid Base64 throws FormatException here; the catch below records it, and
                    // the final message carries its text.
                    byte[] publicKeyToken = System.Convert.FromBase64String(thisPublicKey);
                    if (publicKeyToken != null)
                    {
                        byte[] tok = Assembly.GetExecutingAssembly().GetName().GetPublicKeyToken();
                        // Compares only as many bytes as the decoded key holds. An 8-byte decoded
                        // key checks token bytes 0 through 7, and an empty decoded key checks
                        // none.
                        for (int i = 0; i < publicKeyToken.Length; i++)
                        {
                            if (publicKeyToken[i] != tok[i])
                            {
                                throw new Exception("StrongName for Cryptoki_Fips dll does not match"
                                    + " the string specified thru XElement NetIvesServices.Sha256SN ");
                            }
                        }
                    }
                }

                bool wasVerified = false;
                // Location is an empty string for an assembly loaded from a byte array, which is
                // the case the next test handles.
                string assemblyPath = Assembly.GetExecutingAssembly().Location;
                if (assemblyPath == null || assemblyPath.Length == 0)
                {
                    // With no path there is no file to verify, so this case is accepted as valid.
                    valid = true;
                }
                else
                {
                    // Passing true forces the check to run even where the runtime could skip it.
                    // wasVerified comes back through the ref argument.
                    bool ret = StrongNameSignatureVerificationEx(assemblyPath, true, ref wasVerified);
                    // Both flags must be true, so a true result with wasVerified false still
                    // fails.
                    valid = (wasVerified == true) && (ret == true);
                    if (valid == false)
                    {
                        throw new Exception(string.Format("Call to StrongNameSignatureVerificationEx() failed:Verified={0},Result={1}.path={2}", wasVerified, ret, assemblyPath));
                    }
                }
            }
            catch (Exception e)
            {
                assemblyVerifyException = e;
            }

            // Reached both after an exception and after normal completion. valid is only set true
            // on success branches, so any caught exception leaves it false here.
            if (valid == false)
            {
                // The message is the fixed text with the assembly's simple name, followed directly
                // by the recorded exception's message. The inner exception object itself is not
                // attached.
                string errMsg = "Strong Name verification failed for SecClient dll [" + Assembly.GetExecutingAssembly().GetName().Name + "].";
                if (assemblyVerifyException != null)
                {
                    errMsg = errMsg + assemblyVerifyException.Message;
                }
                throw new Exception(errMsg);
            }
        }

        /// <summary>
        /// Path for runtime 4 and later. It obtains a strong-name verifier through
        /// CLRCreateInstance and chained COM interfaces, then repeats the legacy method's token and
        /// signature steps.
        /// </summary>
        private sealed class ClrStrongNameVerifier
        {
            [DllImport("mscoree.dll", EntryPoint = "CLRCreateInstance")]
            private static extern int CLRCreateInstance(ref Guid clsid, ref Guid riid, ref IntPtr ppInterface);

            /// <summary>
            /// Identifiers handed to CLRCreateInstance, GetRuntime and GetInterface. They are
            /// passed by ref, which needs a variable, so they live in static fields.
            /// </summary>
            private static Guid CLSID_CLRStrongName = new Guid(3080391373u, 62925, 16539, 181, 165, 161, 98, 68, 97, 11, 146);
            private static Guid IID_ICLRStrongName = new Guid(2681814223u, 12928, 17297, 179, 169, 150, 225, 205, 231, 124, 141);
            private static Guid CLSID_CLRMetaHost = new Guid(2457868429u, 3726, 18535, 179, 12, 127, 168, 56, 132, 232, 222);
            private static Guid IID_ICLRMetaHost = new Guid(3543325598u, 47539, 16677, 130, 7, 161, 72, 132, 245, 50, 22);
            private static Guid IID_ICLRRuntimeInfo = new Guid(3174683090u, 47663, 18538, 137, 176, 180, 176, 203, 70, 104, 145);

            /// <summary>
            /// Same contract as VerifyAssemblyLegacy: it returns on success and throws one combined
            /// exception otherwise.
            /// </summary>
            internal static void VerifyWithClr(string thisPublicKey)
            {
                bool valid = false;

                Exception assemblyVerifyException = null;
                try
                {
                    if (thisPublicKey != null && thisPublicKey.Length > 0) 
                    {
                        byte[] publicKeyToken = System.Convert.FromBase64String(thisPublicKey);
                        if (publicKeyToken != null)
                        {
                            byte[] tok = Assembly.GetExecutingAssembly().GetName().GetPublicKeyToken();
                            for (int i = 0; i < publicKeyToken.Length; i++)
                            {
                                if (publicKeyToken[i] != tok[i])
                                {
                                    throw new Exception("Strong name for SecClient dll does not match"
                                        + " the string specified thru XElement NetIvesServices.Sha256SN ");
                                }
                            }
                        }
                    }

                    string assemblyPath = Assembly.GetExecutingAssembly().Location;
                    if (assemblyPath == null || assemblyPath.Length == 0)
                    {
                        valid = true;
                    }
                    else
                    {
                        // Calls the private COM-based helper below, which returns false rather
                        // than throwing on failure, so the throw that follows supplies the failure
                        // text.
                        valid = StrongNameSignatureVerificationEx(assemblyPath);
                        if (valid == false)
                        {
                            throw new Exception("StrongNameSignatureVerificationEx() failed");
                        }
                    }
                }
                catch (Exception e)
                {
                    assemblyVerifyException = e;
                }

                if (valid == false)
                {
                    string errMsg = "Strong Name verification failed for SecClient dll ["+Assembly.GetExecutingAssembly().GetName().Name+"].";
                    if (assemblyVerifyException != null)
                    {
                        errMsg = errMsg + assemblyVerifyException.Message;
                    }
                    throw new Exception(errMsg);
                }
            }

            /// <summary>
            /// Walks three COM objects in order: the host, the runtime for the version string
            /// reported for the file, and the verifier obtained from that runtime. Each step needs
            /// a zero HRESULT and a non-null pointer. Any miss falls through to return false.
            /// </summary>
            private static bool StrongNameSignatureVerificationEx(string strAssemblyPath)
            {
                // Declared outside the try so the finally can release whichever objects were
                // created, whether the method returns early or after an exception.
                IRuntimeHost host = null;
                IRuntimeFactory runtime = null;
                IStrongNameVerifier verifier = null;
                try
                {
                    IntPtr ptr = IntPtr.Zero;
                    if (CLRCreateInstance(ref CLSID_CLRMetaHost, ref IID_ICLRMetaHost, ref ptr) == 0)
                    {
                        if (ptr != IntPtr.Zero)
                        {
                            // The runtime callable wrapper holds its own reference, so releasing
                            // the raw pointer right away balances the reference CLRCreateInstance
                            // handed back.
                            host = Marshal.GetObjectForIUnknown(ptr) as IRuntimeHost;
                            Marshal.Release(ptr);
                            // The buffer holds 200 characters. length goes in as that capacity in
                            // characters and comes back updated, and GetRuntime then receives the
                            // buffer's contents.
                            StringBuilder builder = new StringBuilder(200);
                            uint length = (uint)builder.Capacity;
                            host.GetVersionString(strAssemblyPath, builder, ref length);
                            ptr = IntPtr.Zero;
                            if (host.GetRuntime(builder.ToString(), ref IID_ICLRRuntimeInfo, out ptr) == 0)
                            {
                                if (ptr != IntPtr.Zero)
                                {
                                    runtime = Marshal.GetObjectForIUnknown(ptr) as IRuntimeFactory;
                                    Marshal.Release(ptr);
                                    // Cleared before it is reused as the ref out-parameter,
                                    // because the pointer it held has already been released.
                                    ptr = IntPtr.Zero;
                                    if (runtime.GetInterface(ref CLSID_CLRStrongName, ref IID_ICLRStrongName, ref ptr) == 0)
                                    {
                                        if (ptr != IntPtr.Zero)
                                        {
                                            verifier = Marshal.GetObjectForIUnknown(ptr) as IStrongNameVerifier;
                                            Marshal.Release(ptr);
                                            byte pfWasVerified = 0;
                                            // The argument 1 forces verification. The signature
                                            // counts as good only when the HRESULT is zero and the
                                            // out byte is non-zero.
                                            int retCode = verifier.VerifySignature(strAssemblyPath, 1, ref pfWasVerified);

                                            return (retCode == 0) && pfWasVerified != 0;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                catch { } //eat all the exceptions on that call, and return false
                finally
                {
                    // Releases the wrappers in reverse order of creation, each at most once. The
                    // returned reference counts are not used.
                    if (verifier != null)
                    {
                        int refCount = Marshal.ReleaseComObject(verifier);
                        verifier = null;
                    }
                    if (runtime != null)
                    {
                        int refCount = Marshal.ReleaseComObject(runtime);
                        runtime = null;
                    }
                    if (host != null)
                    {
                        int refCount = Marshal.ReleaseComObject(host);
                        host = null;
                    }

                }

                return false;
            }

            /// <summary>
            /// COM vtable slots follow declaration order, so the Reserved methods hold the places
            /// of unused methods. They must stay so that VerifySignature remains the 21st slot
            /// after IUnknown's three.
            /// </summary>
            [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("9FD93CCF-3280-4391-B3A9-96E1CDE77C8D")]
            private interface IStrongNameVerifier
            {
                [PreserveSig]
                int Reserved01();
                [PreserveSig]
                int Reserved02();
                [PreserveSig]
                int Reserved03();
                [PreserveSig]
                int Reserved04();
                [PreserveSig]
                int Reserved05();
                [PreserveSig]
                int Reserved06();
                [PreserveSig]
                int Reserved07();
                [PreserveSig]
                int Reserved08();
                [PreserveSig]
                int Reserved09();
                [PreserveSig]
                int Reserved10();
                [PreserveSig]
                int Reserved11();
                [PreserveSig]
                int Reserved12();
                [PreserveSig]
                int Reserved13();
                [PreserveSig]
                int Reserved14();
                [PreserveSig]
                int Reserved15();
                [PreserveSig]
                int Reserved16();
                [PreserveSig]
                int Reserved17();
                [PreserveSig]
                int Reserved18();
                [PreserveSig]
                int Reserved19();
                [PreserveSig]
                int Reserved20();
                [PreserveSig]
                int VerifySignature(string wszFilePath, byte fForceVerification, ref byte pfWasVerified);
                [PreserveSig]
                int Reserved22();
                [PreserveSig]
                int Reserved23();
                [PreserveSig]
                int Reserved24();
                [PreserveSig]
                int Reserved25();
            }

            /// <summary>
            /// Only the first two slots are called. The Reserved entries keep the vtable shape
            /// intact.
            /// </summary>
            [ComImport, Guid("D332DB9E-B9B3-4125-8207-A14884F53216"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
            private interface IRuntimeHost
            {
                [PreserveSig]
                int GetRuntime(string pwzVersion, ref Guid riid, out IntPtr ppRuntime);
                [PreserveSig]
                int GetVersionString(string pwzFilePath, StringBuilder pwzBuffer, ref uint pcchBuffer);
                [PreserveSig]
                int Reserved03();
                [PreserveSig]
                int Reserved04();
                [PreserveSig]
                int Reserved05();
                [PreserveSig]
                int Reserved06();
                [PreserveSig]
                int Reserved07();
            }

            /// <summary>
            /// GetInterface is the seventh declared slot, after six placeholders. Changing their
            /// count would call a different native method.
            /// </summary>
            [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("BD39D1D2-BA2F-486a-89B0-B4B0CB466891")]
            private interface IRuntimeFactory
            {
                [PreserveSig]
                int Reserved01();
                [PreserveSig]
                int Reserved02();
                [PreserveSig]
                int Reserved03();
                [PreserveSig]
                int Reserved04();
                [PreserveSig]
                int Reserved05();
                [PreserveSig]
                int Reserved06();
                [PreserveSig]
                int GetInterface(ref Guid rclsid, ref Guid riid, ref IntPtr ppUnk);
                [PreserveSig]
                int Reserved08();
                [PreserveSig]
                int Reserved09();
                [PreserveSig]
                int Reserved10();
                [PreserveSig]
                int Reserved11();
                [PreserveSig]
                int Reserved12();
            }
       }
    }
}
