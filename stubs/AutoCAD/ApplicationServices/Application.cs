// Stand-in for AutoCAD's Application classes: the document manager, the host version, system variables and modeless dialogs.
using System;
using System.Windows.Forms;

namespace Autodesk.AutoCAD.ApplicationServices
{
    public static class Application
    {
        /// <summary>Shows the form without blocking; the host's message loop keeps it live.</summary>
        public static void ShowModelessDialog(Form formToShow)
        {
            formToShow.Show();
        }
    }
}

namespace Autodesk.AutoCAD.ApplicationServices.Core
{
    public static class Application
    {
        private static readonly DocumentCollection s_documents = new DocumentCollection();

        public static DocumentCollection DocumentManager
        {
            get { return s_documents; }
        }

        /// <summary>The version of this stand-in (the acad assembly).</summary>
        public static Version Version
        {
            get { return typeof(Application).Assembly.GetName().Version; }
        }

        /// <summary>Only PLATFORM is known: the operating system and the process's bitness.</summary>
        public static object GetSystemVariable(string name)
        {
            if (string.Equals(name, "PLATFORM", StringComparison.OrdinalIgnoreCase))
                return Environment.OSVersion.VersionString + (Environment.Is64BitProcess ? " (x64)" : " (x86)");
            throw new ArgumentException("Unknown system variable: " + name, "name");
        }
    }
}
