/*
 * Holds one provider entry as five values that are set once by the constructor and then only read,
 * with ToString giving its display text.
 */
using System.Windows.Forms;


using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using acApp = Autodesk.AutoCAD.ApplicationServices.Application;
using Microsoft.Win32;

namespace lantara.datamngr
{
    internal class cbItemProvider
    {
        private string m_sText;
        private string m_sTabText;
        private string m_sProvider;
        private string m_sDescription;
        private dbConnectForm.ProviderType m_iProviderType;
        
        /// <summary>
        /// Stores each argument exactly as passed, with no checks, so a null string stays null and
        /// is returned unchanged by its property.
        /// </summary>
        public cbItemProvider(string sText, dbConnectForm.ProviderType iProviderType,
                             string sTabText, string sProvider, string sDescription)
        {
            m_sText = sText;
            m_iProviderType = iProviderType;
            m_sTabText = sTabText;
            m_sProvider = sProvider;
            m_sDescription = sDescription;
        }


        public string Text
        {
            get { return m_sText; }
        }

        /// <summary>
        /// WinForms list controls such as ComboBox show an object item through ToString, so an item
        /// of this class displays its Text value.
        /// </summary>
        public override string ToString()
        {
            return m_sText;
        }
        
        public string TabText
        {
            get { return m_sTabText; }
        }
        
        public string Provider
        {
            get { return m_sProvider; }
        }
        
        public string Description
        {
            get { return m_sDescription; }
        }
        
        public dbConnectForm.ProviderType ProviderType
        {
            get { return m_iProviderType; }
        }
        
    }
}
