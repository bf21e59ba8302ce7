// ===============================================================================
namespace SYTAREX.Application
{
    public class SystemConstants
    {
        // --- FieldUnit Network ranges    
        public const int FUMinAddr = 2;
        public const int FUMaxAddr = 65287;

        // --- SRC-4000 ranges 
        public const int ImpactMinAddr = 8001;
        public const int ImpactMaxAddr = 524287;
        /// <summary>
        /// The Scorpio bounds are derived from ImpactMinAddr: with it at 8001 they come to 1 and
        /// 8000, so the Scorpio range ends just below the start of the Impact range.
        /// </summary>
        public const int ScorpioMinAddr =  1 + ImpactMinAddr - 8001;
        public const int ScorpioMaxAddr = 8000 + ImpactMinAddr - 8001;

        // --- SRC-6000 ranges 
        public const int PiccoloMinAddr = 0;
        /// <summary>
        /// 1024 * 1024 - 1 gives 1048575, the largest value that fits in 20 bits.
        /// </summary>
        public const int PiccoloMaxAddr = 1024 * 1024 - 1;

        // --- PIU94000 ranges 
        public const int PIUMinAddr = 0;
        public const int PIUMaxAddr = 1024 * 1024 - 1;


        public const uint SrcDecMinAddr = 0;
        /// <summary>
        /// Both uint maxima equal uint.MaxValue, so these ranges span the whole unsigned 32-bit
        /// type.
        /// </summary>
        public const uint SrcDecMaxAddr = 4294967295U;
        public const uint SrcDecAdapterMinAddr = 0;
        public const uint SrcDecAdapterMaxAddr = 4294967295U;
    }
}
