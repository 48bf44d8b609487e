using System;
using System.CodeDom.Compiler;
using System.IO;

namespace Next.Shell.Tests
{
    /// <summary>
    /// Mono has no WPF. Classes the tests load keep WPF types in fields or signatures
    /// (LanguageManager a ResourceDictionary and its languages a BitmapImage, the view service a
    /// Window), so Mono can't load them, although the members the tests reach touch no WPF type.
    /// Empty classes of those names go into the test folder before the first test; no test reaches
    /// a WPF member. (Linked into the test projects that need it.)
    /// </summary>
    internal static class MonoWpf
    {
        public static void Placeholders()
        {
            if (Type.GetType("Mono.Runtime") != null)
            {
                Placeholder("PresentationFramework", "namespace System.Windows { public class ResourceDictionary { } public class Window { } } namespace System.Windows.Controls { public class TabItem { } }");
                Placeholder("PresentationCore", "namespace System.Windows.Media.Imaging { public class BitmapImage { } }");
            }
        }

        private static void Placeholder(string assembly, string source)
        {
            string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, assembly + ".dll");
            if (!File.Exists(file))
            {
                new Microsoft.CSharp.CSharpCodeProvider().CompileAssemblyFromSource(new CompilerParameters { OutputAssembly = file },
                    "[assembly: System.Reflection.AssemblyVersion(\"4.0.0.0\")] " + source);
            }
        }
    }
}
