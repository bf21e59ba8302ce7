/*
 * Holds security helpers. StsPermissionSet keeps permissions in a BitArray indexed by
 * StsPermissions values and tests containment one whole int at a time. Set, Clear(perm) and the
 * bitwise methods return new sets, while OrFlags and Clear() change the set in place.
 * ProtectedString keeps a string encrypted in memory with ProtectedMemory and decrypts it only
 * briefly, to hand out a byte copy with an optional salt prefix.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Runtime.InteropServices;
using System.Security.Cryptography;

namespace Pritatro.Brivenex.TboxCommon.Security
{
    [Serializable]
    public class StsPermissionSet 
    {
        /// <summary>
        /// GetInts and the AreAll loops handle exactly three ints, 96 bits, so
        /// StsPermissions.TotalCount must not exceed 96 or CopyTo throws.
        /// </summary>
        public const int IntCount = 3;
        public StsPermissionSet(byte[] arr)
        {
            // Bit i of the set is bit i%8 of arr[i/8]; setting Length then drops extra bits or
            // pads with false up to the permission count.
            m_bitArray = new BitArray(arr);
            m_bitArray.Length = (int)StsPermissions.TotalCount;
        }
        public StsPermissionSet(int[] arr)
        {
            // Bit i comes from bit i%32 of arr[i/32]; for example {0x5} turns on permissions 0 and
            // 2.
            m_bitArray = new BitArray(arr);
            m_bitArray.Length = (int)StsPermissions.TotalCount;
        }

        public bool this[StsPermissions index]
        {
            get
            {
                return m_bitArray[(int)index];
            }
            protected set
            {
                m_bitArray[(int)index] = value;
            }
        }

        protected BitArray m_bitArray = new BitArray((int)StsPermissions.TotalCount);
 
        public StsPermissionSet()
        {
        }

        protected StsPermissionSet(BitArray bitArray)
        {
            m_bitArray = bitArray;
        }

        public bool AreAllSet(StsPermissionSet perms)
        {
            int[] arr, wanted;
            int i;
            int mask;
            arr = GetInts();
            wanted = perms.GetInts();

            for(i = 0; i < StsPermissionSet.IntCount; ++i)
            {
                // Every bit in the mask must be set here. With arr 0110 and mask 0100 the AND is
                // 0100 and the loop goes on; with mask 1001 it is 0000 and the method returns
                // false.
                mask = wanted[i];
                if ((arr[i] & mask) != mask)
                    return false;
            }
            return true;
        }

        [return: MarshalAs(UnmanagedType.U1)] //-V3120
       public bool AreAllSet(params StsPermissions[] perms)
        {
            int i;
            for (i = 0; i < perms.Length; ++i)
            {
                StsPermissions perm = perms[i];
                if (!m_bitArray[(int)perm])
                    return false;
            }
            return true;
        }

        [return: MarshalAs(UnmanagedType.U1)] //-V3120
       public bool AreAllClear(StsPermissionSet perms)
        {
            int[] arr, wanted;
            int i;
            int mask;
            arr = GetInts();
            wanted = perms.GetInts();

            for (i = 0; i < StsPermissionSet.IntCount; ++i)
            {
                mask = wanted[i];
                // Complementing arr keeps only the bits clear here, so the test passes when none
                // of the wanted bits is set; arr 0110 and mask 1001 give 1001, equal to the mask.
                if ((~arr[i] & mask) != mask)
                    return false;
            }
            return true;
        }

        public int Length
        {
            get
            {
                return m_bitArray.Length;
            }
        }

        public StsPermissionSet Clear(StsPermissions perm)
        {
            // Works on a copy and returns it, leaving this set unchanged, unlike the parameterless
            // Clear.
            BitArray arr = new BitArray(m_bitArray);
            arr[(int)perm] = false;
            return new StsPermissionSet(arr);
        }

        public void Clear()
        {
            m_bitArray.SetAll(false);
        }

        public void CopyTo(int[] arr)
        {
            m_bitArray.CopyTo(arr, 0);
        }

        public int[] GetInts()
        {
            int[] arr = new int[StsPermissionSet.IntCount];
            m_bitArray.CopyTo(arr, 0);
            return arr;
        }

        public void OrFlags(StsPermissionSet other)
        {
            // BitArray.Or changes the array it is called on, so this set changes in place; both
            // arrays must have the same length or Or throws.
            m_bitArray = m_bitArray.Or(other.m_bitArray);
        }

        public StsPermissionSet op_BitwiseAnd(StsPermissionSet other)
        {
            return new StsPermissionSet(new BitArray(m_bitArray).And(other.m_bitArray));
        }

        public StsPermissionSet op_BitwiseOr(StsPermissionSet other)
        {
            return new StsPermissionSet(new BitArray(m_bitArray).Or(other.m_bitArray));
        }

        public StsPermissionSet Set(StsPermissions perm)
        {
            BitArray arr = new BitArray(m_bitArray);
            arr[(int)perm] = true;
            return new StsPermissionSet(arr);
        }
    }

    [Serializable]
    public sealed class ProtectedString
    {
        byte[] m_array;
        int m_byteCount;
        MemoryProtectionScope m_scope;

        private void Init(string source, MemoryProtectionScope scope)
        {
            // Need to reserve 4 bytes in order to prepend length.
            int unencrBytes = (source.Length * sizeof(char)) + 4;
            // encrypted buffer should be multiple of block size.
            m_array = new byte[(( unencrBytes + 16 - 1) / 16) * 16];
            // For "abc" the prefix holds 6, 10 bytes are used and the buffer is 16;
            // ProtectedMemory.Protect requires a length that is a multiple of 16.
            System.Buffer.BlockCopy(new int[] { source.Length * sizeof(char) }, 0, m_array, 0, 4);
            System.Buffer.BlockCopy(source.ToCharArray(), 0, m_array, 4, source.Length * sizeof(char));
            ProtectedMemory.Protect(m_array, scope);
            m_scope = scope;
            // Keep track of actual number of unencrypted bytes for later use.
            m_byteCount = unencrBytes;
        }

        public ProtectedString(string source, MemoryProtectionScope scope)
        {
            Init(source, scope);
        }

        public ProtectedString(string source)
        {
            Init(source, MemoryProtectionScope.SameLogon);
        }
        /// <summary>
        /// Returns the array with salt prepended.
        /// </summary>
        /// <param name="salt"></param>
        /// <returns></returns>
        public byte[] GetBytes(byte[] salt)
        {
            byte[] retVal;
            int saltLen;
            if (salt == null)
                saltLen = 0;
            else saltLen = salt.Length;

            // The result holds the salt, then the length prefix and characters, without padding;
            // an 8-byte salt with "abc" gives 8 + 10 = 18 bytes. A null salt adds no prefix.
            retVal = new byte[m_byteCount + saltLen];
            if(salt != null)
                Buffer.BlockCopy(salt, 0, retVal, 0, salt.Length);

            // The buffer is decrypted in place for the copy and encrypted again right after, with
            // the scope given at construction.
            ProtectedMemory.Unprotect(m_array, m_scope);
            Buffer.BlockCopy(m_array, 0, retVal, saltLen, m_byteCount);
            ProtectedMemory.Protect(m_array, m_scope);


            return retVal;
        }
    }
}
