namespace SYTAREX.Application
{
    /// <summary>
    /// I/O module type ids (IOModuleType.Id) of the Piccolo units. D41 to D8 are the catalogue's
    /// 1DI/1DO, 2DI/2DO, 4DI/4DO, 7DI/1DO and 8DI types (2001 to 2005); the larger units, whose
    /// first module has four inputs and four outputs, take the ids that follow (2006 to 2010).
    /// </summary>
    public static class PiccoloModuleType
    {
        public const int D41 = 2001;
        public const int D42 = 2002;
        public const int D44 = 2003;
        public const int D71 = 2004;
        public const int D8 = 2005;
        public const int D4 = 2006;
        public const int D7B = 2007;
        public const int D6 = 2008;
        public const int H4B = 2009;
        public const int H4 = 2010;
    }
}
