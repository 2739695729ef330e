using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[assembly: AssemblyTitle("VbNet231")]
[assembly: AssemblyDescription("")]
[assembly: AssemblyCompany("Exemplo Sistemas")]
[assembly: AssemblyProduct("VbNet231")]
[assembly: AssemblyTrademark("")]
[assembly: ComVisible(false)]
[assembly: AssemblyVersion("1.0.0.0")]
