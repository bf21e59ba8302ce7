/*
 * Small array and status-bit helpers plus HRESULT constants.
 */
namespace QuaveTo {
    using System;
    using System.Collections.Generic;

    public class Util {
        // HRESULTs the plug-in hands back to the OPC server.
        public const int S_OK = 0;
        public const int S_FALSE = 1;
        public const int E_INVALIDARG = unchecked((int)0x80070057);

        /// <summary>
        /// Copies from startIndex to the end, so [a,b,c] with 1 gives [b,c]. A null array or a
        /// startIndex at or beyond Length gives null.
        /// </summary>
        public static T[] GetSubArray<T>(T[] array,int startIndex) {
            if (array == null || array.Length <= startIndex)
                return null;
            int length = array.Length - startIndex;
            T[] res = new T[length];
            Array.Copy(array, startIndex, res, 0, length);
            return res;
        }

        /// <summary>
        /// bit is a mask, not a position, so CheckBit(6, 2) is true; null counts as 0.
        /// </summary>
        public static bool CheckBit(Nullable<int> value,int bit) {
            if ((value.GetValueOrDefault() & bit) != 0) {
                return true;
            }
            return false;
        }
    }

}
