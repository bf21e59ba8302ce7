using System;
using System.Reflection;
using System.Runtime.InteropServices;

[assembly: System.CLSCompliant( true )]
[assembly: System.Runtime.InteropServices.ComVisible( true )]
[assembly: ComCompatibleVersion( 1, 0, 3300, 0 )]
[assembly: AssemblyVersion( "23.1.22.0" )]

#if DESKTOP
[assembly: AssemblyCopyright( "Copyright © Pritatro" )]
[assembly: AssemblyProduct( "SecClient" )]
[assembly: AssemblyCompany( "Pritatro Inc." )]
[assembly: AssemblyTrademark( "Pritatro" )]
[assembly: System.Reflection.AssemblyFileVersion( "23.1.22.0" )]
[assembly: System.Reflection.AssemblyConfiguration( "Debug" )]

#endif
